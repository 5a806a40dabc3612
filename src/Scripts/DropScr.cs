/*
 * Pickup that heals the character when the character's circle, treated as a square, overlaps the
 * sprite's bounds.
 */
using UnityEngine;

public class DropScr : MonoBehaviour {
	public bool taked;
	public float addHp;

	public void CheackCollision(PersControll persScr)
	{
		// Four axis checks compare the square of half-side persRadius around persCenterObject with
		// the sprite bounds centered on transform.position; e.g. radius 0.5 at y=1 reaches y=0.5,
		// touching a sprite of height 1 at y=0.
		if(persScr.persCenterObject.position.y - persScr.persRadius <= transform.position.y + transform.GetComponent<SpriteRenderer>().bounds.size.y/2)
			if(persScr.persCenterObject.position.y + persScr.persRadius >= transform.position.y - transform.GetComponent<SpriteRenderer>().bounds.size.y/2)
				if(persScr.persCenterObject.position.x - persScr.persRadius <= transform.position.x + transform.GetComponent<SpriteRenderer>().bounds.size.x/2)
					if(persScr.persCenterObject.position.x + persScr.persRadius >= transform.position.x - transform.GetComponent<SpriteRenderer>().bounds.size.x/2)
					{
						taked = true;
						// addHp is scaled by 100, e.g. 0.3 gives PersChangeHP(30).
						persScr.PersChangeHP(100 * addHp, string.Empty);
						Camera.main.GetComponent<Audio>().PlaySnd(30, false);
					}
	}
}
