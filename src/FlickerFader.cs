/*
 * Eases a FlickeringColor's backgroundblend toward a target with SmoothDamp after an optional
 * delay, and snaps to the target once it is within 0.1.
 */
using UnityEngine;

public class FlickerFader : MonoBehaviour {
	
	float target, delay, fadetime, vel;
	
	FlickeringColor flicker;
	
	bool fading;
	
	void Start()
	{
		flicker = GetComponent<FlickeringColor>();
		fadetime = 0.25f;
	}
	
	void Update()
	{
		if (fading){
		if (delay > 0)
			delay -= Time.deltaTime;
		else
		{
			if (Mathf.Abs(target - flicker.backgroundblend) > 0.1f)
			{
				flicker.backgroundblend = Mathf.SmoothDamp(flicker.backgroundblend, target, ref vel, fadetime);
				flicker.UpdateColors();
			}
			else
			{
				flicker.backgroundblend = target;
				fading = false;
			}
		}}
	}
	
	public void FadeTo(float bgBlend, float delay = 0)
	{
		this.delay = delay;
		target = bgBlend;
		fading = true;
		// Zeroing vel stops the speed left over from an earlier fade from carrying into this one.
		vel = 0;
	}
	
	public void SetFadeTime(float time)
	{
		fadetime = time;
	}
	
}
