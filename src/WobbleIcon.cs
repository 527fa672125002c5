/*
 * Lets keys 1 to 4 set an icon's flicker color. Every 5 to 10 unscaled seconds, and first after
 * 30, it draws a random color and squashes the sprite's scale.
 */
using UnityEngine;

class WobbleIcon : MonoBehaviour {

	FlickeringColor flicker;
	SCON scon;
	float speed;
	float switchTimer;
	public int index;

	void Start () {
		scon = GetComponentInChildren<SCON>();
		flicker = GetComponent<FlickeringColor>();
		switchTimer = 30f;
	}

	void Update () {
		for(int i = 1; i < 5; i++){
			if(Input.GetKeyDown(""+i)){
				flicker.myColor = (FlickeringColor.GameColors)i;
			}
		}
		switchTimer -= Time.unscaledDeltaTime;
		if(switchTimer < 0f){
			flicker.myColor = (FlickeringColor.GameColors)Random.Range(1, 5);
			scon.SetScale(scon.Scale.x*0.8f, 1.2f);
			switchTimer = Random.Range(5f, 10f);
		}
	}
}
