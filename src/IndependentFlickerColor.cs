/*
 * Keeps a flickering color in COLOR without applying it anywhere itself. Update counts down a
 * random delay between updateDelayMin and updateDelayMax, in scaled or unscaled time, and when it
 * runs out it rereads the hue for myColor and rebuilds the color. SetPaused stops these refreshes,
 * but the last color can still be read.
 */
using UnityEngine;
using System.Collections;

public class IndependentFlickerColor : MonoBehaviour {
	public FlickeringColor.GameColors myColor;
	public float updateDelayMin = 0.05f;
	public float updateDelayMax = 0.1f;
	public float alpha = 1f;
	public float exp = 1f;
	public float sat = 0.7f;
	public float flickerintensity = 0.025f;
	
	public bool accountForBackgroundIntensity;
	public float backgroundblend;
	public bool unscaled;
	float updatedelaytimer;
	bool shouldUpdate = true;
	float hue;
	
	float backgroundblendoriginal;
	Color product;
	public Color COLOR{
		get{return product;}
		set{product = value;}
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// The timer starts at zero, so the first refresh comes on the second frame, once it has
		// dropped below zero.
		if(shouldUpdate && updatedelaytimer < 0f){
			SetHue();
			SetColor();
			updatedelaytimer = Random.Range(updateDelayMin, updateDelayMax);
		}else{
			if(unscaled){
				updatedelaytimer -= Time.unscaledDeltaTime;
			}else{
				updatedelaytimer -= Time.deltaTime;
			}
		}
	}
	
	void SetColor(){
		// The generated color is blended with the background only when backgroundblend is
		// non-negative and accountForBackgroundIntensity is set.
		if(backgroundblend < 0f){
			product = GenColor();
		}else{
			if(accountForBackgroundIntensity){
				product = GameControls.god.BlendWithBackgroundBalanced(GenColor(), backgroundblend);
			}else{
				product = GenColor();
			}
		}		
	}

	void SetHue(){
		// Value 0 draws a new random hue on every refresh; the named colors read a fixed slot of
		// the scheme list, and any other value leaves hue as it was.
		if(myColor == 0){
			hue = Random.Range(0f, 1f);	

		}
		if(myColor == FlickeringColor.GameColors.FRIEND){
			hue = ColorSchemeManager.inst.colors[0];	
		}
		if(myColor == FlickeringColor.GameColors.ENEMY){
			hue = ColorSchemeManager.inst.colors[1];
		}
		if(myColor == FlickeringColor.GameColors.COLLECTIBLE){
			hue = ColorSchemeManager.inst.colors[2];	
		}
		if(myColor == FlickeringColor.GameColors.BULLET){
			hue = ColorSchemeManager.inst.colors[3];	
		}
		if(myColor == FlickeringColor.GameColors.ENEMYBULLET){
			hue = ColorSchemeManager.inst.colors[4];	
		}
	}
	
	public Color GenColor(){
		float x = 1f-GameControls.BackgroundIntensity();
		if(!accountForBackgroundIntensity){
			x = 1f;
		}
		// The hue jitters by up to flickerintensity on each call. Brightness is exp clamped at
		// zero, times one minus the background intensity when that flag is set, so exp 1 with
		// intensity 0.3 gives 0.7.
		return COLBOT.GENCOLOR(hue +Random.Range(-flickerintensity,flickerintensity), sat, Mathf.Max(0f, exp)*x, alpha);
	}
	
	public void SetLike(IndependentFlickerColor subject, float sat = 1, float exp = 1){
		myColor = subject.myColor;
		hue = subject.hue;
		this.sat = subject.sat*sat;
		this.exp = subject.exp*exp;
	}
	
	public void SetBackgroundBlend(float bgblend, float original = 1){
		backgroundblend = bgblend;
		backgroundblendoriginal = original;
	}
	
	IEnumerator UpdateColors () {
		for (;;) {
			SetHue();
			SetColor();
			yield return new WaitForSeconds (Random.Range(0.05f, 0.1f));
		}
	}

	public void SetPaused(bool paused){
		shouldUpdate = !paused;
	}
}
