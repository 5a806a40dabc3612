using UnityEngine;

public class MoveCamera : MonoBehaviour
{
	public int currentFon;//background theme 1-5, picks the pit sound
	public Transform trapFon;//the scene's trap or null
	public int trapFonNum;//12 - the trap closes from both sides
	public float trapFonDisY;//how far below the top of the trap's sprite its edge lies
	public PersControll pers;
	private float persDisY;//where the pers stands relative to the camera

	void Start()
	{
		persDisY = pers.transform.position.y - transform.position.y;
	}

	void Update()
	{
		//follow the pers down
		transform.position = new Vector3(transform.position.x, pers.transform.position.y - pers.persPosYFix - persDisY, transform.position.z);
		//the trap snaps shut while the pers's bottom is between its edge and the bottom of its sprite
		pers.targetMaxPosX = Vector2.zero;
		if (trapFon != null) {
			Bounds trapBounds = trapFon.GetComponent<SpriteRenderer>().sprite.bounds;
			float persBottom = pers.persCenterObject.position.y - pers.persRadius;
			if (persBottom <= trapFon.position.y + trapBounds.size.y / 2 - trapFonDisY && persBottom >= trapFon.position.y - trapBounds.size.y / 2) {
				pers.targetMaxPosX = new Vector2(trapBounds.size.x, trapFonNum == 12 ? trapBounds.size.x : 0);
			}
		}
	}
}
