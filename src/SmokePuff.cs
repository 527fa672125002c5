/*
 * Drives a smoke puff that Setup parents, styles and launches; Update then drifts it upward while
 * its target speed decays, shrinking it and destroying it with a pop once that speed falls under a
 * random floor. Setup must run before the first Update, which uses scon.
 */
using System;
using UnityEngine;


public class SmokePuff : MonoBehaviour {
	static private Transform container;
	private SoundEffectsBank sfx;
	private SCON scon;
	private Vector2 vel;
	private Vector2 pos;

	private float targetspeed;
	private float minspeed;
	private float scalemax;

	private float speedlerpz;

	void Awake () {
		sfx=gameObject.AddComponent<SoundEffectsBank>();
		minspeed=UnityEngine.Random.Range(0.1f,0.5f);
	}
	

	void Update () {
		// The first step damps the velocity and the second pulls it toward straight up at
		// targetspeed, so the launch velocity fades into a rise.
		vel=Vector2.Lerp(vel, Vector2.zero, 0.5f*Time.deltaTime);
		vel=Vector2.Lerp(vel, new Vector2(0,targetspeed), 3*Time.deltaTime);
			pos=transform.position;
		pos+=vel*Time.deltaTime;

		transform.position= pos ;

		targetspeed=Mathf.Lerp(targetspeed,0,speedlerpz*Time.deltaTime);

		// Scale stays at scalemax until targetspeed decays below it; e.g. scalemax 0.6 holds scale
		// 0.6 until speed drops past 0.6, then scale shrinks with the speed down to minspeed.
		float ts=Mathf.Min(targetspeed,scalemax);

		scon.SetScaleTarget(ts,ts);

		if (targetspeed<minspeed)Die();
	}

	public void Setup(SCON subject , Vector2 vel){
		Setup(subject,vel,Vector2.zero);
	}
	public void Setup(SCON subject , Vector2 vel, Vector2 offset){
		if (container==null){
			GameObject go=new GameObject("smokeContainer");
			container=go.transform;
		}
		transform.parent=container;
		transform.localPosition=subject.transform.position+new Vector3(offset.x,offset.y,0);

		FlickeringColor f=gameObject.AddComponent<FlickeringColor>();
		gameObject.AddComponent<AnimationBrain>();
		scon=GetComponentInChildren<SCON>();
 			f.SetLike(subject.FLICKER,1,1);
		f.SetBackgroundBlend(0.8f,0.5f);

		if (CheatBrain.PAJJAMMAMODE){
			scon.SetupScon("s_64_64", -1000, 1, 16, 1, 1);
			scon.AddAnimation("idle",69,4,true);
		}else {
			scon.SetupScon("bigsprites", -1000, 1, 16, 1, 1);
			scon.AddAnimation("idle",50,6,true);
		}

			scon.SetScaleTarget(1,1);

		// Random order from -5000 to -5999 puts puffs far back and staggers overlapping ones.
		scon.SetSortingLayers(-5000-UnityEngine.Random.Range(0,1000));

		scalemax=UnityEngine.Random.Range(0.4f,0.9f);
		speedlerpz=UnityEngine.Random.Range(0.25f,0.75f);


		// Keeps 10-50% of the given velocity plus a random push up to 10% of its size.
		this.vel=vel*UnityEngine.Random.Range(0.1f,0.5f)+(UnityEngine.Random.insideUnitCircle*vel.magnitude*0.1f);
		pos=scon.transform.position;
		transform.position=pos;
		targetspeed=UnityEngine.Random.Range(2f,4f);
		Vector2 angle=UnityEngine.Random.insideUnitCircle;
		scon.SetRotation (angle,180);
		scon.SetRotationTarget(angle,0.2f);

		Color c=scon.GetColor(0);
		c.a=0.5f;
		scon.SetColors(c);
	}



	private void Die(){
		ParticleBank.SPAWN.BubblePop(scon);
			Destroy(gameObject);
	}

}
