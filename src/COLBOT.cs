/*
 * Builds colors from a hue in 0–1 with saturation and exposure, and offers luminance and blending
 * helpers; the global factors set by SetColorBase scale every generated color.
 */
using UnityEngine;

public class COLBOT : MonoBehaviour {
	public static float SATURATIONBASE = 1;
	public static float EXPOSUREBASE = 1;
	public static void SetColorBase(float sat=1, float exp=1){
		SATURATIONBASE = sat;
		EXPOSUREBASE = exp;
	}

	public static Color GENCOLOR(float color, float saturation=1, float exposure=1, float alpha=1){
		// && binds tighter than ||, so either the player's head type or the tile set triggers the
		// fixed dim hue, unless the level is black and white.
		if(GameControls.player!=null&&GameControls.player.HASHEAD&&GameControls.player.head.mType==PlayerHead.HeadType.shit||LevelSettings.SETTINGS!=null&&LevelSettings.SETTINGS.tileSet==LevelSettings.TileSet.Poop){
			if(LevelSettings.SETTINGS==null||!LevelSettings.SETTINGS.blackAndWhite){
				color = 0.075f;
				saturation*=0.72f;
				exposure*=0.43f;
			}
		}
		// A brighter camera background dims colors by up to 10%.
		exposure*=1-(ColorIntensity(Camera.main.backgroundColor)*0.1f);
		color = Mathf.Abs(color%1);
		Color col = new Color(1, 1, 1, alpha);
		// The empty loop reduces this to the position within the current fifth of the hue range;
		// e.g. hue 0.5 gives 2.5, then 0.5, so r=0, g=0.5, b=0.5.
		float sgs = color*5;
		for(;sgs>1;sgs--){

		}
		if(color<(1/5f)){
			col.r = 1;
			col.g = sgs;
			col.b = 0;
		}else
		if(color<(2/5f)){
			col.r = 1-sgs;
			col.g = 1;
			col.b = 0;
		}else
		if(color<(3/5f)){
			col.r = 0;
			col.g = 1-sgs;
			col.b = sgs;
		}else
		if(color<(4/5f)){
			col.r = sgs;
			col.g = 0;
			col.b = 1;
		}else{
			col.r = 1;
			col.g = 0;
			col.b = 1-sgs;
		}
		saturation*=SATURATIONBASE;
		exposure*=EXPOSUREBASE;
		// Saturation 0 gives white and 1 the pure hue; exposure then scales the result.
		col.r = (col.r*saturation+(1-saturation))*exposure;
		col.g = (col.g*saturation+(1-saturation))*exposure;
		col.b = (col.b*saturation+(1-saturation))*exposure;
		return col;
	}

	public static float ColorIntensity(Color c){
		// Uses the Rec. 601 luma weights.
		return c.r*0.299f+c.g*0.587f+c.b*0.114f;
	}

	//https://stackoverflow.com/questions/2605254/blend-two-colours-together
	public static Color BlendColors(Color a, Color b, float blendmodifier=0.5f, float original=1){
		if(blendmodifier<=0){
			return a;
		}else
		if(blendmodifier>=1){
			return b;
		}
		float b2 = (1-blendmodifier)*original;
		return new Color(a.r*b2+b.r*blendmodifier, a.g*b2+b.g*blendmodifier, a.b*b2+b.b*blendmodifier, a.a*b2+b.a*blendmodifier);
	}

	public static Color BlendColorsBalanced(Color a, Color b, float blendmodifier=0.5f){
		float b3 = ColorIntensity(b);
		// A brighter b takes up to 30% more of a's share; e.g. a white b at 0.5 leaves a weighted
		// 0.35. Alpha comes from the three-argument constructor.
		float b2 = (1-blendmodifier)*(1-b3*0.3f);
		return new Color(a.r*b2+b.r*blendmodifier, a.g*b2+b.g*blendmodifier, a.b*b2+b.b*blendmodifier);
	}
}
