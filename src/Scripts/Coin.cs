/*
 * Plays the coin fly animation and reports its end to GameControll; StartCoinFly must run before
 * EndFly, which uses the stored game.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public bool fly;
	GameControll game;
	public Animator anim;

	public void StartCoinFly(GameControll g){
		if (anim == null) {
			anim = GetComponent<Animator> ();
		}
		game = g;
		fly = true;
		print ("startAnim");
		anim.Play ("flyAnim", -1, 0);
	}

	public void EndFly(){
		fly = false;
		game.CoinFlyEnd ();
	}

}
