using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A rune made of stacked sprite containers: index 0 is the flickering background with eye and
/// flare, 1 to 5 are dark faces drawn on top.
/// </summary>
public class Glyph : MonoBehaviour {
	public int n;//number of possible markings
	public SCON SCON{get{return dots[0];}}//short for SpriteContainer
	private List<SCON> dots = new List<SCON>();

	public bool playedSound = true;//player the runetrigger sound
	public int pickupIndex;//what # is this to be scooped up?
	private bool justGotHere;//for when it's scooped up and moved to the corner it needs a flip to know what to do

	LightCreator lights;
	public Loot loot;

	private FlickeringColor flicker;

	float changetimer = 0.25f;
	
	private float[] rots;//different rotations of the gobs
	private float sine;//the one thing that actually moves through time
	private Merchant merch;
	public bool showLevelIndex;
	public bool isShowingIndex;
	private Vector2 storedscale;

	void Awake () {
		n = 6;//glyphs sprite file is 6 glyphs

		CreatePart("sprites", 0);
		// Five face layers plus the background; Update and RandomGlyph assume dots index 0 is the
		// background.
		for(int i = 1; i < 6; i++){
			CreatePart("glyphs", i);
		}
		// Must run after the parts exist, since it indexes dots and sizes rots from dots.Count.
		RandomGlyph();

		loot = GetComponent<Loot>();
		if(loot != null){
			loot.OnPickup += OnPickup;
			lights = GetComponent<LightCreator>();
		}
		// Same null check as above, so both handlers are only hooked up when a Loot is present.
		if(loot != null){
			loot.OnTrigger += OnTrigger;
		}
	}
	
	void OnTrigger(){
		loot.sfx.TriggerRune();
	}

	void CreatePart(string sprites, int index){
		GameObject sgb = new GameObject("glyphpart");
		sgb.transform.parent = transform;
		sgb.transform.localPosition = Vector2.zero;
		AnimationBrain ab = sgb.AddComponent<AnimationBrain>();
		if(index == 0){
			// Only the background part flickers; faces are tinted with the background colour each
			// frame instead.
			flicker = ab.CreateFlicker();
			flicker.myColor = FlickeringColor.GameColors.COLLECTIBLE;
			flicker.UpdateColors();
			flicker.coloredalways = true;
		}
		
		dots.Add(sgb.GetComponentInChildren<SCON>());
		dots[index].LoadSprites(sprites);
		if(index != 0){
			for(int i = 0; i < n; i++){
				// Face i uses frames i*6 to i*6+5, so the sheet needs n*6 frames.
				dots[index].AddAnimation(i+"", i*6, 6, true);
			}
		}else{
			dots[index].AddAnimation("bg", 12, 6, true);//this has eye and flare
		}
		// Higher index sorts above, so faces draw over the background.
		dots[index].SetSortingLayers(8000+index, 1);
	}
	
	// Update is called once per frame
	void Update () {
		// playedSound starts true, so this only fires once someone sets it to false.
		if(!playedSound && loot != null && loot.sfx != null){
			loot.sfx.TriggerRune();
			playedSound = true;
		}
		if(loot != null && loot.pickedup){
			// lights is only assigned when loot exists, which this check also requires.
			lights.Dim();
		}
		//each glyph has the same face as the bottom moving glyph but does its own rotation so they stagger
		Color Blackground = Camera.main.backgroundColor;//get background color
		Blackground.a = 1f;

		for(int i = 1; i < dots.Count; i++){
			// Faces follow the background's current rotation plus their own fixed offset, so they
			// turn together but stay staggered.
			dots[i].SetRotationFully(rots[i]+dots[0].ROTATIONANGLE);
			dots[i].SetScaleFully(dots[0].Scale.x, dots[0].Scale.y);
			dots[i].SetColors(Blackground);
		}
		if(loot != null && !loot.pickedup){
			// While lying in the world the face reshuffles: first after 0.25 s, then every 0.5 s.
			changetimer -= Time.deltaTime;
			if(changetimer < 0f){
				RandomGlyph();
				changetimer = 0.5f;
			}
		}
	}
	
	//glyph has been picked up and is being displayed inside the hud
	bool CORNERED{get{return loot != null && loot.pickedup;}}
	
	void LateUpdate(){
		if(CORNERED){
			// Near-zero playtime is taken as a fresh run, and carried-over runes are dropped.
			if(StateSaver.inst.playtime < 0.1f){
				Destroy(gameObject);
			}
			// Pinned upright every frame so the HUD row stays aligned.
			dots[0].SetRotationFully(Mathf.PI*0.5f);
			loot.phys.Deactivate();
			CornerPosition();
		}
	}

	void CornerPosition(){
		if(!GameSettings.SHOWHUD){
			SCON.SetScaleTarget(0f, 0f, -1f);
			return;
		}
		// Only the first min(RUNECOUNT, RUNEMAX) pickups get a HUD slot; the rest go to the
		// merchant or explode.
		if(pickupIndex < Mathf.Min(StateSaver.RUNECOUNT, StateSaver.RUNEMAX)){
			float hpad = Screen.width*0.04f;
			int rowsize = 6;
			// Rows of 6: for index 7 the x offset pulls back by 6 slots and y drops 0.75 pad, so
			// it sits under slot 1.
			Vector2 offset = new Vector2(-hpad*Mathf.FloorToInt((float)pickupIndex/(float)rowsize)*rowsize, -hpad*(pickupIndex/rowsize)*0.75f);
			Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(hpad+hpad*pickupIndex+hpad*GameSettings.HUDPUSH+offset.x, Screen.height-hpad-hpad*GameSettings.HUDPUSH+offset.y));
			target.z = 0f;
			// Small slow wobble; the unrelated frequencies keep x and y out of step.
			target.x += Mathf.Sin(sine*0.491412f)*0.08f;
			target.y += Mathf.Cos(sine*0.391412f)*0.05f;
			transform.position = target;
			// Unscaled so the wobble keeps going while the game is paused.
			sine += Time.unscaledDeltaTime;
			transform.rotation = Quaternion.identity;
			
			if(justGotHere){
				Vector2 dp = (Vector2)transform.position;
				DPrtcls.Spawn(3, DPrtcls.Type.sweat, dp, dots[0], Vector2.down+Vector2.right);
				DPrtcls.Spawn(3, DPrtcls.Type.blood, dp, dots[0], Vector2.down+Vector2.right);
				Sparkle(dp);
				Sparkle(GameControls.player.POSITION);
				DPrtcls.Spawn(3, DPrtcls.Type.flare, GameControls.player.POSITION, dots[0], Vector2.up*2f);
			}
			// Cleared after the first cornered frame so the burst only plays once.
			justGotHere = false;
		}else{//if you have too many toys
			if(pickupIndex >= StateSaver.RUNEMAX){//your prize for collecting them all
				SteamHandler.SetAchievement("rune_max");
			}
			if(merch == null){//if you don't have the merchant yet you still have hope
				merch = GameObject.FindObjectOfType<Merchant>();
				// Only reached when no Merchant was cached; a failed search destroys the rune.
				if(merch == null){//the toy does not survive the blender
					Explode(transform.position);
					Destroy(gameObject);
				}else{
					Explode(transform.position);
					loot.phys.Activate();
				}
			}else{//you have the merch, cool. you can put your toys away now
				//target the merchant for exchange
				Vector2 pull = (Vector2)merch.transform.position-(Vector2)transform.position;
				float targetdistance = pull.magnitude;
				pull.Normalize();
				// Velocity eases toward 20 units/s at the merchant, independent of time scale.
				loot.phys.VELOCITY = Vector2.Lerp(loot.phys.VELOCITY, pull.normalized*20f, 12f*Time.unscaledDeltaTime);
				// Within 0.5 units the rune is handed over and destroyed.
				if(targetdistance < 0.5f){
					Vector2 dp = (Vector2)transform.position;
					DPrtcls.Spawn(1, DPrtcls.Type.sweat, dp, dots[0], -pull);
					DPrtcls.Spawn(2, DPrtcls.Type.blood, dp, dots[0], -pull);
					Sparkle(dp);
					merch.GetRune();
					Destroy(gameObject);
				}
			}
		}
				
		float pulser = 1f;
		// pulser is fixed at 1, so this only restores the stored signed unit scale.
		dots[0].SetScaleTarget(storedscale.x*pulser, storedscale.y*pulser, -1f);
	}

	void Sparkle(Vector2 pos){
		float r = Random.Range(0f, Mathf.PI*2f);
		// 2.0944998 is roughly 2*pi/3, so the three sparkles spread evenly from a random start.
		float turn = 2.0944998f;
		for(int i = 0; i < 3; i++){
			DPrtcls.Spawn(1, DPrtcls.Type.sparkle, pos, dots[0], new Vector2(Mathf.Cos(r), Mathf.Sin(r)));
			r += turn;
		}
	}

	void Explode(Vector2 pos){
		for(int i = 0; i < 3; i++){
			DPrtcls.Spawn(DPrtcls.Type.smallexplosion, pos, dots[0]);
			DPrtcls.Spawn(DPrtcls.Type.sweat, pos, dots[0], Random.insideUnitCircle);
		}
	}

	/// <summary>
	/// Index is read before AddRune, so the first rune gets slot 0.
	/// </summary>
	void OnPickup(){
		pickupIndex = StateSaver.inst.runecount;
		StateSaver.AddRune();
		// Moved under the carry-over parent so it outlives scene changes.
		transform.SetParent(StateSaver.carryOverParent, false);
		for(int i = 0; i < dots.Count; i++){
			dots[i].SetSortingLayers(1000+i, 1);
			// Unscaled, paused-aware sprites keep the HUD rune animating while time is stopped.
			dots[i].SetDeltaTimeUnscaled(true);
			dots[i].UpdateWhenPaused(true);
		}
		justGotHere = true;
		// Random big negative start so cornered runes wobble out of phase with each other.
		sine = Random.Range(-9999f, -9640f);
		
		loot.sfx.PickupRune();
		SteamHandler.SetAchievement("glyph");
	}
	

	public void RandomGlyph(int faceIndex = -1){//i know they're called faces, just leave it
		// The incoming argument is always overwritten, so callers cannot choose the face.
		faceIndex = Random.Range(0, 100);//Colorscheme isn't really a thing anymore, so this is just arbitrary
		if(showLevelIndex){
			faceIndex = StateSaver.LEVELINDEX;
			isShowingIndex = true;
		}else{
			isShowingIndex = false;
		}
		
		rots = new float[dots.Count];
		
		
		//bg should always be separate (contains the glow and the eye)
		dots[0].LoadAnimation("bg", true);
		// faceIndex mod 4 picks one of four quarter turns.
		float r = ((float)(faceIndex%4))*Mathf.PI*0.5f;//turn it
		rots[0] = r;
		dots[0].SetRotationFully(r);
		//whether or not it will be flipped
		float scale = 1.2f;
		float scale2 = 1f;
		
		if(CORNERED){
			scale = 2.5f;
			scale2 = 2f;
		}
		// Odd index keeps positive x; even mirrors it. Index mod 5 giving 1 or 3 flips y.
		dots[0].SetScaleFully(scale, scale);
		if((float)(faceIndex%2) == 0){
			dots[0].SetScaleFully(-scale, scale);
		}
		if(faceIndex%5%2 == 1){
			dots[0].SetScaleFully(dots[0].Scale.x, -scale);
		}
		
		// Scale eases toward a signed unit, so the 1.2 or 2.5 set here shrinks back to 1 and acts
		// as a pop.
		dots[0].SetScaleTarget(Mathf.Sign(dots[0].GetScale(0).x*scale2), Mathf.Sign(dots[0].GetScale(0).y*scale2), -1f);
		storedscale = new Vector2(Mathf.Sign(dots[0].Scale.x), Mathf.Sign(dots[0].Scale.y));
		//it the background color against the background, yo
		Color Blackground = Camera.main.backgroundColor;
		Blackground.a = 1f;

		((SCON)dots[0]).transform.localRotation = Quaternion.identity;//you don't want to spin with the glyph, you need them to match
		for(int i = 1; i < dots.Count; i++){
			((SCON)dots[i]).transform.localRotation = Quaternion.identity;//you don't want to spin with the glyph, you need them to match
			// Derives each face from one index, so a level index always gives the same glyph. With
			// faceIndex 10, face 2 is 10+20/2 = 20.
			int faceIndexLocal = faceIndex + i*faceIndex/2;//fake it

			r = ((float)(faceIndexLocal%4))*Mathf.PI*0.5f;
			rots[i] = r;
			// Face animation is faceIndexLocal mod n, one of the six named animations.
			dots[i].LoadAnimation(""+faceIndexLocal%n, true);//faces
			dots[i].SetRotationFully(r);
			dots[i].SetColors(Blackground);
			dots[i].SetScale(scale, scale);//most faces are flipped
			if((float)(faceIndexLocal%2) == 0){
				dots[i].SetScale(-scale, scale);
			}
			if(faceIndexLocal%7%3 == 1){
				dots[i].SetScale(dots[i].Scale.x, -scale);
			}
			dots[i].SetScaleTarget(Mathf.Sign(dots[i].GetScale(0).x*scale2), Mathf.Sign(dots[i].GetScale(0).y*scale2), -1f);
		}
		//make sure the glyph is aligned
		transform.rotation = Quaternion.identity;
		PhysicsObject pho = GetComponent<PhysicsObject>();
		if(pho != null){
			// Keeps the physics object driving the background container.
			pho.scon = dots[0];
		}
	}
	
	public void MakeDark(){
		SCON.FLICKER.exp = 0.2f;
		SCON.FLICKER.sat = 0.15f;
	}
	
	public void MakeLight(){
		SCON.FLICKER.exp = 1f;
		SCON.FLICKER.sat = 0.7f;
	}

	public void MakeSilver(){
		// Turns off flicker so the fixed blended colour set below is not overwritten.
		SCON.flicker.active = false;
		//basically it's an inverted white, gray in the light, definitely not a "silver"
		Color col1 = Color.white;
		Color col2 = Camera.main.backgroundColor;
		SCON.SetColors(COLBOT.BlendColors(col1, col2, 0.3f, 1f), -1);
		foreach(SCON s in dots){
			s.UpdateWhenPaused(true);
			s.SetDeltaTimeUnscaled(true);
		}
	}
	
	/// <summary>
	/// Consecutive orders, so faces stay above the background.
	/// </summary>
	public void SetSortingOrders(int so){
		for(int i = 0; i < dots.Count; i++){
			dots[i].SetSortingLayers(so+i, 1);
		}
	}
}
