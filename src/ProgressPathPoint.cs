/*
 * Draws one marker in a centred row of progress points near the bottom of the screen. Awake builds
 * its animated sprite, flicker and light and lets it animate with unscaled time while paused.
 * Setup must follow Awake, because it sets the marker's size and colour from its value. Each
 * frame, Update grows the marker only during cinematics or pause, with the HUD shown.
 */
using UnityEngine;

public class ProgressPathPoint : MonoBehaviour {
	private float index; //index from left
	private int value;

	AnimationBrain ab;
	FlickeringColor flicker;

	float scale;
	float n = 3;
	
	void Awake() {
		print("showing progress!");
		
		ab = gameObject.AddComponent<AnimationBrain>();

			ab.scon.SetupScon("bigsprites6",1000,1,16,1, 1);
			ab.scon.AddAnimation("idle", 150, 6, true);
			ab.scon.SetScaleTarget(0.5f,0.5f);
			ab.scon.SetScale(0,0);
			
		flicker = ab.CreateFlicker();
		
			gameObject.AddComponent<LightCreator>();
			
			ab.scon.UpdateWhenPaused(true);
			ab.scon.SetDeltaTimeUnscaled(true);
	}
	
	void Update() {
	
		float targetScale = scale;
		
		if(!GameControls.CINEMATIC) {
			targetScale = 0;
		}
		if(GameControls.PAUSED) {
			
			targetScale = scale;
		}
		
		if(!GameSettings.SHOWHUD) {
			targetScale = 0;
		} 
		
		ab.scon.SetScaleTarget(targetScale, targetScale);
		
		float s = Screen.width *0.04f;
		// m is the number of screen pixels per world unit. Points sit m apart and centred, so with
		// n = 3, index 0 lies 1.5m left of screen centre.
		float m = Camera.main.WorldToScreenPoint(Vector3.right).x - Camera.main.WorldToScreenPoint(Vector3.zero).x;
		Vector2 p = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f - m*n*0.5f +m*index, s*3f + s*GameSettings.HUDPUSH, 0));
	
		transform.position = new Vector3(p.x,p.y,0);
	}
	
	public void Setup(int index, int n, int value) {
		this.index = index;
		this.n = n;
		this.value = value;
		
		scale = 0.5f;
		
		// Later checks override earlier ones. For example, 305 ends as FRIEND, while 215 becomes
		// BULLET and then ENEMYBULLET.
		if(value%100 < 10 && value >=100) {
			flicker.myColor = FlickeringColor.GameColors.ENEMY;
		}
		if(value>=200) {
			flicker.myColor = FlickeringColor.GameColors.BULLET;
		}
		if(value>=300) {
			flicker.myColor = FlickeringColor.GameColors.FRIEND;
		}
		if(value>=400) {
			flicker.myColor = FlickeringColor.GameColors.COLLECTIBLE;
		}
		
		
		
		// With c the remainder mod 100, c below 10 shrinks the marker to 0.375 and c of 20 or more
		// grows it to 0.625.
		int c = value%100;
		if(c <10) {
			scale *= 0.75f;
		} if(c>=20) {
			scale *= 1.25f;
		}
		if(c>=10) {
			flicker.myColor = FlickeringColor.GameColors.ENEMYBULLET;
		} 
		
		flicker.sat = 0.3f;
		
		
	}
}
