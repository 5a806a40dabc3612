using UnityEngine;

public class Audio : MonoBehaviour
{
	public AudioSource[] sounds;//the game's sounds by number

	public void PlaySnd(int num, bool loop)
	{
		if (GD.sndOff == 1) {
			return;
		}
		sounds[num].loop = loop;
		sounds[num].Play();
	}
}
