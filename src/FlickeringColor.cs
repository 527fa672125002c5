/*
 * Colours an SCON's renderers from a hue chosen by role. SetHue takes the hue from
 * ColorSchemeManager, or at random for RANDOM. GenColor adjusts saturation and exposure, and
 * StatGenColor makes each renderer index darker. Update repaints at random 0.07–0.12 s intervals
 * with a fresh hue jitter of up to ±0.025, which makes the colour flicker. Optional steps blend
 * the result toward the background or toward a modifier colour.
 */
using UnityEngine;

public class FlickeringColor : MonoBehaviour
{
	public bool active = true;
	
	public GameColors myColor;
	public enum GameColors {RANDOM, FRIEND, ENEMY, COLLECTIBLE, BULLET, ENEMYBULLET, poop, BLACK}
	
	public float hue, hueoffset;
	public float alpha = 1, exp = 1, sat = 0.7f;
	/// <summary>
	/// -1 means not yet captured; the first UpdateColors with sat above -0.1 records the starting
	/// sat and exp here.
	/// </summary>
	float startSat = -1, startExp = -1;
	/// <summary>
	/// A value below 0 turns off background blending in SetColor.
	/// </summary>
	public float backgroundblend = -1, backgroundblendoriginal;
	
	Color blendColor;
	float blendColorMod;
	
	public bool coloredalways, nocoinworth;
	
	float flickerRan;
	
	public bool unscaledbytime, unscaledbypause;
	
	SCON scon;
	bool setscon;
	
	float updateTimer;

	//COLORMIXING
	public void GetModifierColorFrom(FlickeringColor f)
	{
		blendColor = f.blendColor;
		blendColorMod = f.blendColorMod;
	}
	public void SetModifierColor(Color c, float m)
	{
		blendColor = 	c;
		blendColorMod = m;
	}
	
	/// <summary>
	/// Once this is called, Start no longer searches the children for an SCON.
	/// </summary>
	public void SetSCON(SCON scon)
	{
		this.scon = scon;
		setscon = true;
	}
	
	void Start()
	{
		if(!setscon)
			scon = GetComponentInChildren<SCON>();
		
		if (scon != null)
		UpdateColors();
	}
	
	void Update()
	{
		if ((scon != null))
		{
			if (updateTimer < 0)
			{
				UpdateColors();
				updateTimer = Random.Range(0.07f, 0.12f);
				flickerRan = Random.Range(-0.025f, 0.025f);
			}
			else
			{
			// Unscaled time is used only when unscaledbytime is set and either unscaledbypause is
			// set or the game is not paused. Otherwise scaled deltaTime is used.
			if (unscaledbytime && (unscaledbypause || !GameControls.PAUSED))
			updateTimer -= Time.unscaledDeltaTime;
			else
			updateTimer -= Time.deltaTime;
			}
		}
	}
	
	public void UpdateColors()
	{
		if (startSat < 0 && sat > -0.1f) {
			startExp = exp;
			startSat = sat;
		}
		
		if (active)
		{
			SetHue();
			SetColor();
			
			if (blendColorMod > 0f)
			{
				// The modifier blend starts from renderer 0's colour and applies the result
				// through SetColors.
				scon.SetColors(COLBOT.BlendColors(scon.GetColor(0),
				                                  blendColor, blendColorMod, 1));
			}
		}
	}
	
	void SetColor()
	{
		if (scon == null){return;}
		if (scon.Renderers == null){return;}
		
		// Renderers are painted from the last index to the first; GenColor(i) darkens each higher
		// index.
		for(int i = scon.Renderers.Length - 1; i >= 0; i --){
		if (backgroundblend < 0 || GameControls.god == null)
			scon.SetColors(GenColor(i), i);
		else
		{
			Color c = GenColor(i);
			scon.SetColors(GameControls.god.BlendWithBackgroundBalanced(c, backgroundblend));
		}}
	}
	
	void SetHue()
	{
		if (myColor == GameColors.RANDOM)
			hue = Random.Range(0f, 1f);
		
		// With no scheme manager, every role gets hue 0, RANDOM included.
		if (ColorSchemeManager.inst == null)
			hue = 0;//make sure when the game first loads it doesnt cycle through like a ho
		else
		{
			// Scheme slots: FRIEND 0, ENEMY 1, COLLECTIBLE 2, BULLET 3, ENEMYBULLET 4, BLACK 6.
			// poop has no branch and keeps its current hue.
			if (myColor == GameColors.FRIEND)
				hue = ColorSchemeManager.inst.colors[0];
			
			if (myColor == GameColors.ENEMY)
				hue = ColorSchemeManager.inst.colors[1];
			
			if (myColor == GameColors.COLLECTIBLE)
				hue = ColorSchemeManager.inst.colors[2];
			
			if (myColor == GameColors.BULLET)
				hue = ColorSchemeManager.inst.colors[3];
			
			if (myColor == GameColors.ENEMYBULLET)
				hue = ColorSchemeManager.inst.colors[4];
			
			if (myColor == GameColors.BLACK)
				hue = ColorSchemeManager.inst.colors[6];
		}
		
		// For poop, whose hue is not reassigned above, hueoffset is added again on every call.
		hue += hueoffset;
	}
	
	public Color GenColor(int index = 0)
	{
		float s = sat, e = exp, a = alpha;
		
		if (myColor == GameColors.BLACK)
		{
			// Exposure drops by 70% of the background's intensity; with intensity 1, e becomes 0.3
			// × exp.
			e *= 1 - (COLBOT.ColorIntensity(Camera.main.backgroundColor) * 0.7f);
			s *= 0.5f;//dont go too dark or whatever
		}
		
		if (nocoinworth)
		{
			// nocoinworth dims both saturation and exposure to 70%.
			s *= 0.7f;
			e *= 0.7f;
		}
		
		return StatGenColor(hue + flickerRan, s, e, index, a, coloredalways);
	}
	
	public void SetAlpha(float alpha)
	{
		this.alpha = alpha;
		SetColor();
	}
	
	public void SetLike(FlickeringColor subject, float sat = 1, float exp = 1)
	{
		myColor = subject.myColor;
		hue = subject.hue;
		this.sat = subject.sat * sat;
		this.exp = subject.exp * exp;
	}
	
	public void SetBackgroundBlend(float bgblend, float original = 1)
	{
		backgroundblend = bgblend;
		backgroundblendoriginal = original;
	}
	
	public static Color StatGenColor(float hue, float sat = 0.7f, float exp = 1, int index = 0, float alpha = 1, bool coloredalways = false)
	{
		float f = 0.025f * (1 - 0.5f * index);
		// Exposure falls by 0.2 per renderer index and never goes below 0. With exp 1, index 2
		// gives 0.6.
		float e = Mathf.Max(0, exp - index * 0.2f);
		float r = Random.Range(-f, f);
		r = 0;//i hate hue shifting but i want the colors to be alive
		
		// Full colour is used when coloredalways is set or the level is not black-and-white. With
		// no LevelSettings, the grey branch is used.
		if (coloredalways || LevelSettings.SETTINGS != null && !LevelSettings.SETTINGS.blackAndWhite)
			return COLBOT.GENCOLOR(hue + r, sat, e, alpha);
		else
			return  COLBOT.GENCOLOR(hue + r,
				                    sat * 0.1f,
				                    COLBOT.ColorIntensity(COLBOT.GENCOLOR(hue + r, sat, e)) * (1 - COLBOT.ColorIntensity(Camera.main.backgroundColor)) * 1.5f,
				                    alpha);
	}
}
