/*
 * Each frame, while isactive is set and the platformer brain's circle collider is not a trigger,
 * eases the child sprite container toward the brain's collision rotation, scaled by k and offset
 * by a quarter turn.
 */
using UnityEngine;

public class GetCollisionRotation : MonoBehaviour {

	SCON scon;
	PlatformerBrain plat;
	public bool isactive = true;
	public bool setSpritePosition = true;

	float k;
	
	// Use this for initialization
	void Start () {
		scon = GetComponentInChildren<SCON>();
		plat = GetComponent<PlatformerBrain>();
		k = 0.017453292f;
		if(setSpritePosition){
			scon.SetSpritePositions(new Vector2(0f, 0.12f));
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isactive && !plat.circ.isTrigger){
			float rot = plat.collisionrotation;
			rot *= k;
			scon.SetRotationTarget(rot+Mathf.PI*0.5f, 0.2f);
		}
	}
}
