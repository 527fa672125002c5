/*
 * Shows a looping six-frame wall animation from startframe, sets its sorting layer and rotation
 * from the transform, and recolours it every frame from the parent's IndependentFlickerColor.
 */
using UnityEngine;

public class FriendHouseWall : MonoBehaviour {
	
	SCON scon;
	IndependentFlickerColor flicker;
	
	public int startframe;
	public int sortinglayer = 0;
	int index;
	void Start()
	{
		scon = GetComponentInChildren<SCON>();
		flicker = GetComponentInParent<IndependentFlickerColor>();
		
		index = transform.GetSiblingIndex();
		
		scon.AddAnimation("idle", startframe, 6, true);
		scon.SetSortingLayers(sortinglayer);

		// Converts the z angle from degrees to radians (0.017453 per degree) and adds 1.57
		// radians.
		float z = 1.57f + transform.localRotation.eulerAngles.z * 0.017453f;
		scon.SetRotation(z);
		scon.SetRotationTarget(z, 0.2f);
	}
	
	void Update(){
		scon.SetColors(flicker.COLOR);
	}

}
