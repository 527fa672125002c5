using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Decorative rune like Glyph, but with random faces and rotation driven from ROTATION and SCALE.
/// </summary>
public class GlyphFace : MonoBehaviour {

	private List<SCON> dots = new List<SCON>();//sprites are created by spriteconstruct but referenced here

	private int n;							//number of possible markings
	
	public int spriteLayer = -2000;
	
	private int pickupIndex;		//what # is this to be scooped up?
	
	private Vector2 scale;
	private float rotation;
	public float ROTATION{
		get{return rotation;}
		set{rotation = value;}
	}
	public Vector2 SCALE{
		get{return scale;}
		set{scale = value;}
	}
	
	// Use this for initialization
	void Start () {
		// n must be set before CreatePart, which loops over it to add animations.
		n = 5;
		for(int i = 0; i < n; i++){
			CreatePart("glyphs", i);
		}
		RandomGlyph();
	}
	
	void Update () {
		Color Blackground = Camera.main.backgroundColor;//get background color
		Blackground.a = 1f;
		for(int i = 1; i < dots.Count; i++){
			// Starts at 1, so part 0 is not driven here and keeps its random setup.
			dots[i].SetRotationTarget(rots[i]+rotation, 0.2f);
			dots[i].SetScaleFully(scale.x, scale.y);
			dots[i].SetColors(Blackground);
		}
	}
	
	float[] rots;
	
	private void RandomGlyph(){
		rots = new float[dots.Count];
		//bg should always be separate (contains the glow and the eye)
		float scale = Random.Range(0f, 1f);
		// The random draw above is overwritten; scale is always 0.65 and is not used below.
		scale = 0.65f;
		
		float r = Random.Range(0, 4)*Mathf.PI*0.5f;
		Color Blackground = Camera.main.backgroundColor;//get background color
		Blackground.a = 1f;
		for(int i = 0; i < dots.Count; i++){			

			r = Random.Range(0, 4)*Mathf.PI*0.5f;
			rots[i] = r;
			// Random.Range with ints excludes n, so faces 0 to 4.
			dots[i].LoadAnimation(""+Random.Range(0, n), true);//faces
			dots[i].SetRotationTarget(r, 0.2f);
			dots[i].SetRotation(r);
			dots[i].SetColors(Blackground);
			if(Random.Range(0, 100) < 50){
				dots[i].SetScale(-1f, 1f);
			}
			if(Random.Range(0, 100) < 50){
				dots[i].SetScale(dots[i].Scale.x, -1f);
			}
		}
	}
	
	private void CreatePart(string sprites, int index){
		GameObject sgb = new GameObject("glyphpart");
		sgb.transform.parent = transform;
		sgb.transform.localPosition = Vector2.zero;

		// The container attaches to sgb, the "glyphpart" child.
		dots.Add(AnimationBrain.CreateScon(sgb, "glyphs", true));
		dots[index].LoadSprites(sprites);
		if(index != 0){
			for(int i = 0; i < n; i++){
				dots[index].AddAnimation(i+"", i*6, 6, true);
			}
		}else{
			// Part 0 only has "bg": the face RandomGlyph asks it for is not found, so "bg" keeps
			// playing.
			dots[index].AddAnimation("bg", 12, 6, true);//this has eye and flare
		}
		dots[index].SetSortingLayers(spriteLayer+index, 1);
	}
}
