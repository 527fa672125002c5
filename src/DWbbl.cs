/*
 * Springy additive scale offset. HandleWobble, called by DAnimBrain each frame, eases scale toward
 * scaleTarget times two cosines whose amplitude curWobble decays to zero. Wobble sets that
 * amplitude, and Wiggle also restarts the cosine phase.
 */
using UnityEngine;

public class DWbbl : MonoBehaviour {

	Vector2 scaleTarget;

	public Vector2 SCALEPLUSONE
	{
		get
		{
			return scale + Vector2.one;
		}
	}
	public Vector2 SCALE
	{
		get{
			return scale;
		}
	}
	public Vector2 SCALETARGET
	{
		get
		{
			return scaleTarget;
		}
		set
		{
			scaleTarget = value;
		}
	}
	Vector2 curWobble;
	Vector2 scale;
	float timer;

	void Awake()
	{
		timer = -Random.Range(8888f,9999f);
		scaleTarget = transform.localScale;
        print(scaleTarget);
    }

	public void HandleWobble(bool instant = false)
	{

		// At 60 fps the rate is about 0.4; instant jumps straight to the target.
		float rate = 24 * Time.deltaTime;

		if(instant)
		{
			rate = 1;
		}

		Vector2 noise = new Vector2(Mathf.Cos(timer * 20.123413f) * curWobble.x, 
			Mathf.Cos(timer * 25.124413f) * curWobble.y);

		// Once curWobble has decayed, noise is zero, so scale settles back to zero.
		scale = Vector2.Lerp(scale, new Vector2(scaleTarget.x*noise.x, scaleTarget.y*noise.y), rate);

		curWobble = Vector2.Lerp(curWobble, Vector2.zero, rate * 0.5f);

		timer += Time.deltaTime;
	}

	public void Wiggle(float x, float y)
	{
		timer = 0;
		Wobble(x, y);
	}

	public void Wobble(float x, float y)
	{
		curWobble = new Vector2(x, y);
	}
}
