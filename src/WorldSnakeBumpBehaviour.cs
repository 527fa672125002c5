/*
 * Makes a bump travel along a snake's limbs. Bump swells this limb; after about 0.05 unscaled
 * seconds, Update passes the bump to one random child and eases the limb back, narrower for a
 * non-reversed tail. Bumps arriving before Start are ignored.
 */
using UnityEngine;

public class WorldSnakeBumpBehaviour : MonoBehaviour {

	WorldSnakeLimb limb;

	float growtimer;
	float scalemod;
	bool growing;
	bool stopwiggling;
	
	void Start () {
		limb = GetComponent<WorldSnakeLimb>();
	}
	
	void Update () {
		if (growing){
			if (growtimer >= 0){
				growtimer-=Time.unscaledDeltaTime;
				if (stopwiggling){
					limb.wiggle = 0;
				}
			} else {
				// Children are bumped with false, so only the first limb can stop wiggling.
				if (limb.children.Count > 0){
					int i = Random.Range(0, limb.children.Count);
					limb.children[i].Bump(false);
				}

				if (!limb.head.reversedSnake && limb.children.Count == 0){
					limb.scon.SetScaleTarget(limb.lookdir*0.75f, 1);
				} else {
					limb.scon.SetScaleTarget(limb.lookdir, 1);
				}

				growing = false;
			}
		}
	}
	public void Bump(bool stopwiggle){
		if (limb != null){
			limb.scon.SetScaleTarget(1.6f*limb.lookdir, 1.5f, 0.2f);
			growing = true;
			growtimer = 0.05f;
			stopwiggling = stopwiggle;
		}
	}
}
