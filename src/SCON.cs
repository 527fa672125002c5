/*
 * Wraps an ANIMHANDLER with a set of child sprite renderers: SetupScon creates the renderers,
 * loads the sheet, assigns sorting orders and snaps rotation and scale. Afterwards callers set
 * targets, and once initialized is true Update eases every renderer's local scale and the object's
 * rotation toward them. Methods that index renderers assume setup has run; generated colors come
 * from COLBOT.
 */
using UnityEngine;

[RequireComponent(typeof(ANIMHANDLER))]
public class SCON : MonoBehaviour {

	public FlickeringColor flicker;

	SpriteRenderer[] rends;
	public Vector2 scale;
	ANIMHANDLER anim;
	string spritesheet = "none";
	public Vector2 rotation;
	public Vector2 rotationtarget;
	public bool initialized=false;
	float rotz = 0;
	float scaz = 0;
	float rotationangle;
	int sortinglayer=0;
	int lookdir;
	public Vector2 Scale{
		get{
			// Reads the first renderer, or gives (0, 5) before renderers exist.
			if(rends!=null){
				return rends[0].transform.localScale;
			}
			return new Vector2(0, 5);
		}
	}
	public FlickeringColor FLICKER{
		get{
			return flicker;
		}
		set{
			flicker = value;
		}
	}

	public SpriteRenderer[] Renderers{
		get{
			return rends;
		}
	}

	public Vector2 ROTATION{
		get{
			return rotation;
		}
	}

	public Vector2 scalebase = Vector2.one;

	public bool ONLASTFRAME{
		get{
			return anim.OnLastFrame;
		}
	}

	public bool LOOPING{
		get{
			return anim.curanim.shouldloop;
		}
		set{
			anim.curanim.shouldloop = value;
		}
	}

	public int FRAMEINDEX{
		get{
			return anim.curanim.Frame;
		}
	}

	public int SortingLayer{
		get{
			return sortinglayer;
		}
	}

	public int Lookdir{
		get{
			return lookdir;
		}
	}

	public float Exposure{
		get{
			return anim.exposure;
		}set{
			anim.exposure = value;
		}
	}

	public float ROTATIONANGLE{
		get{
			return rotationangle;
		}
	}

	private float anglemod = 180;

	public string SPRITESHEET{
		get{
			return spritesheet;
		}
	}

	private bool unscaledTime;

	public Color GetColor(int index=0){
		// Alpha is forced to 1; an index past the end gives white.
		if(rends.Length>0&&rends.Length>index){
			Color col = rends[index].color;
			col.a = 1;
			return col;
		}
		return Color.white;
	}

	void Awake () {
		anim = GetComponent<ANIMHANDLER>();
		rotation = new Vector2(0,1);
		rotz = scaz = 0.1f;
		lookdir = 1;
	}
	
	void Update () {
		if(initialized){
			// Lerp factors are per 60 fps frame, scaled by elapsed time; e.g. scaz 0.1 closes
			// about 10% of the gap each 60 fps frame.
			float spd = Time.deltaTime*60;
			if(unscaledTime){
				spd = Time.unscaledDeltaTime*60;
			}
			for(int i = 0; i<rends.Length; i++){
				Vector3 scl = rends[i].transform.localScale;
		        // A lookdir of -1 mirrors the sprite horizontally.
		        scl = Vector3.Lerp(scl, new Vector3(scale.x*lookdir, scale.y, 1), scaz*spd);
		        rends[i].transform.localScale = scl;
			}
	        rotation = Vector2.Lerp(rotation, rotationtarget, rotz*spd);
			ApplyRotation();
		}
	}

	/// <summary>
	/// Switches both this easing and the animation handler to unscaled time.
	/// </summary>
	public void SetDeltaTimeUnscaled(bool unscaled){
		unscaledTime = unscaled;
		anim.unscaled = unscaledTime;
	}

	public void UpdateWhenPaused(bool value = true){
		anim.updateWhenPaused = value;
	}

	void ApplyRotation(){
        Vector2 rt = rotation.normalized;
        // With the default anglemod of 180, rotation (0,1) gives 180+180 = 360, i.e. upright, and
        // (1,0) gives 270.
        float rotZ = anglemod + Mathf.Atan2(rt.x, -rt.y) * 180 / Mathf.PI;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));
	}

	void CreateRenderers(int renderers, int extraoffset){
		// Renderers are created only when the animation handler has none; they start at zero scale
		// so Update grows them in, and initialized is set only here.
		if(anim.rends ==null||anim.rends.Length==0){
			for(int i = 0; i<renderers; i++){
				GameObject o = new GameObject("spriteThing");
				o.AddComponent<SpriteRenderer>();
				o.transform.parent = transform;
				o.transform.position = transform.position;
				o.transform.rotation = transform.rotation;
				o.transform.localScale = new Vector3(0, 0, 1);
			}
			// Collects every SpriteRenderer on this object and its children, not only those just
			// made.
			rends = GetComponentsInChildren <SpriteRenderer>();
			anim.SetRenderers(rends, extraoffset);
			initialized = true;
		}
	}

	public Color SetColors(Color color, int rendindex=-1){
		if(rends==null){
			print("no rends in setcolors :(");
			return Color.white;
		}
		if(rends.Length>0){
			color.a = 1;
			for(int i = 0; i<rends.Length; i++){
				// Returns right after the matching renderer when a single index is given.
				if(rendindex==-1||rendindex==i){
					rends[i].color = color;
					if(rendindex==i){
						return color;
					}
				}
			}
			if(rendindex==-1){
				return color;
			}
		}
		return Color.white;
	}

	/// <summary>
	/// Each selected renderer gets its own color, its hue shifted from the previous one by a random
	/// amount between the two range bounds; the returned color is the first hue's, with alpha 1.
	/// </summary>
	public Color SetColors(float basecolor, float sat=1, float exp=1, float randrangemax=0.3f, float randrangemin=0.15f, float alpha=1, int specificindex=-1){
		Color setcol = COLBOT.GENCOLOR(basecolor, sat, exp, alpha);
		setcol.a = 1;
		for(int i = 0; i<rends.Length; i++){
			if(specificindex==-1||specificindex==i){
				SetColors(COLBOT.GENCOLOR(basecolor, sat, exp, alpha), i);
				basecolor+=Random.Range(randrangemin, randrangemax);
			}
		}
		return setcol;
	}

	public void SetRotationAngle(float angle){
		rotationangle = angle;
	}

	public void SetRotationTarget(Vector2 rot, float rotationlerpz = 0.2f){
		rotationtarget = rot;
		rotz = rotationlerpz;
	}

	/// <summary>
	/// angle is in radians; the lerp rate is set again after the call so the passed value wins.
	/// </summary>
	public void SetRotationTarget(float angle, float rotationlerpz = 0.2f){
		SetRotationTarget(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)), 0.2f);
		rotz = rotationlerpz;
	}

	public void SetRotation(Vector2 rot, float anglemod = 180){
		rotation = rot;
		this.anglemod = anglemod;
		ApplyRotation();
	}

	public void SetRotation(float angle){
		rotationangle = angle;
		// Also resets anglemod to 180.
		SetRotation(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)), 180);
	}

	public void SetRotationFully(float angle){
		// Setting both current value and target means no easing happens.
		SetRotation(angle);
		SetRotationTarget(angle);
	}

	public void SetRotationFully(Vector2 rot){
		SetRotation(rot);
		SetRotationTarget(rot);
	}

	public Vector2 GetScale(int index=0){
		return rends[index].transform.localScale;
	}

	public void SetScaleTarget(float x, float y = 1, float scalelerpz = -1){
		// A scalelerpz of 0 or less keeps the current rate. Unlike SetScale, this target does not
		// include scalebase.
		scale = new Vector2(x,y);
		if(scalelerpz>0){
			scaz = scalelerpz;
		}
	}

	public void SetScale(float x, float y, int index=-1){
		if(rends!=null){
			for(int i = 0; i<rends.Length; i++){
				if(index==i||index<0){
					rends[i].transform.localScale = new Vector3(x*scalebase.x, y*scalebase.y, 1);
				}
			}
		}
	}

	public void SetScaleFully(float x, float y){
		SetScale(x,y);
		SetScaleTarget(x,y);
	}

	public void SetLookdir(int dir){
		lookdir = dir;
	}

	public Vector2 SpritePosition(int index=0){
		return rends[index].transform.localPosition;
	}

	public void SetSpritePositions(Vector2 pos, int index=-1){
		for(int i = 0; i< rends.Length; i++){
			if(index==i||index<0){
				rends[i].transform.localPosition = pos;
			}
		}
	}

	public void SetSortingLayers(int baselayer, int offsetstep=1){
		if(rends==null){
			return;
		}
		if(rends.Length>0){
			sortinglayer = baselayer;
			for(int i= 0; i<rends.Length; i++){
				// E.g. base -1000, step 1 and three renderers give orders -1000, -999 and -998.
				rends[i].sortingOrder = baselayer+offsetstep*i;
			}
		}
	}

	public void SetupScon(string filename, int spritelayer=-1000, int layeroffset=1, int spriteindexoffset=16, int renderers=1, float basescale=1){
		CreateRenderers(renderers, spriteindexoffset);
		LoadSprites(filename);
		SetSortingLayers(spritelayer, layeroffset);
		// Rotation and scale are both snapped and targeted, so the sprite starts upright at
		// basescale without easing.
		SetRotation(new Vector2(0,1), 180);
		SetRotationTarget(new Vector2(0,1), 0.2f);
		SetScaleTarget(basescale, basescale);
		SetScale(basescale, basescale);
	}

	public void LoadSprites(string filename){
		spritesheet = filename;
		anim.LoadSprites(filename);
	}

	public void AddAnimation(string animname, int startframe, int animlength = 1, bool randstart=true){
		anim.AddAnimation(animname, startframe, animlength, randstart);
	}

	public void ClearAnimations(){
		// Clears the handler's animation list directly.
		anim.anims.Clear();
	}

	public bool Contains(string name){
		return anim.Contains(name);
	}

	public bool LoadAnimation(string name, bool randomstart=true){
		return anim.LoadAnimation(name, randomstart);
	}

	public string ANIMNAME{
		get{
			return anim.curanim.name;
		}
	}

	public ANIMHANDLER ANIM{
		get{
			return anim;
		}
	}
}
