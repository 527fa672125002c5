/*
 * Builds a side-scrolling level out of unit ground segments, then places characters, props and the
 * player according to the chosen LevelType, and runs per-frame camera, talk and scene-change
 * behaviour for that type. Start caches the LevelBuilder and DressingSpawner and then calls
 * GenLevel. GenLevel lays the ground through Walk, Hill and Slope, which all feed into Line, and
 * then hands off to LevelSpecifics. Line records twinkle segments in groundpositions and moves
 * endofworld, and Bump sets topofthehill. LevelSpecifics reads these values, so it must run after
 * the whole path is laid, and it fills in the deathsally and slopeposition that Update uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendLand : MonoBehaviour {
	public enum LevelType {Cave,Robot,Down,Death,Intro,Meeting,Space,Skull}
	public LevelType levelType;
	
	public int LevelLength = 50;
	LevelBuilder lb;
	DressingSpawner dress;
	
	public GameObject sally;
	public GameObject sallyhurt;
	public GameObject sallyLittle;
	public GameObject death;
	
	/// <summary>
	/// Holds the midpoints, raised one unit, of twinkle segments only, in build order. For Cave and
	/// Robot, index 19 is the 20th segment of the first rightward walk, which starts at (-31,-1),
	/// so the end door lands at (-11.5, 0).
	/// </summary>
	List<Vector2> groundpositions = new List<Vector2>();
	
	Vector2 topofthehill;
	Vector2 endofworld;
	Vector2 startpos;
	
	public float wonkiness;
	public float maxdist;
	
	/// <summary>
	/// Line adds to this on every call, and only Overlay reads it, turning each point into a
	/// triangulator point at twice its coordinates.
	/// </summary>
	List<Vector2> overlayPoints = new List<Vector2>();
	
	GameObject starContainer;
	
	CameraBrain cambrain;
	DeadSallyDeath deathsally;
	
	bool hadhead;
	
	bool loadedDeadlands;
	
	Vector2 slopeposition;
	
	void Start () {
		lb = FindObjectOfType<LevelBuilder>();
		dress = FindObjectOfType<DressingSpawner>();
		
		// GenLevel must come after the lookups above, since Line and LevelSpecifics use lb and
		// dress.
		GenLevel();
		
		StemHandler.Nothing(-1);
		StemHandler.Ambience(true);
		StemHandler.AdjustToPlayer(false);
		
		// Music stem 2 plays for Down, Intro and Meeting, and stem 1 plays for Robot; other types
		// keep only the ambience.
		if(levelType == LevelType.Down || levelType == LevelType.Intro || levelType == LevelType.Meeting)
		{
			StemHandler.Activate(2);		
		}
		else if(levelType == LevelType.Robot)
		{
			StemHandler.Activate(1);		
		}

		// Achievements are granted on entering the level, and the Space type sets the beat_death
		// achievement.
		if(levelType == LevelType.Cave) { SteamHandler.SetAchievement("beat_cave"); }
		if(levelType == LevelType.Robot) { SteamHandler.SetAchievement("beat_robot"); }
		if(levelType == LevelType.Down) { SteamHandler.SetAchievement("beat_down"); }
		if(levelType == LevelType.Space) { SteamHandler.SetAchievement("beat_death"); }
	}
	
	
	void Update()
	{
		// The gun cooldown is set to half a second on every frame, so any other value set
		// elsewhere is replaced here.
		if(GameControls.player.HASGUN)
		{
			GameControls.player.gun.SetCooldown(.5f);
		}

		if(levelType == LevelType.Down && deathsally != null)
		{
			// While the dead Sally is on screen, the camera is held at the midpoint between her
			// and the player, two units higher. For example, her at (10,4) and the player at (0,0)
			// give (5,4).
			if(CAM.ONSCREEN(deathsally.transform.position))
			{
				Vector2 halfway = deathsally.transform.position;
				halfway += GameControls.player.POSITION;
				halfway *= .5f;
				halfway += Vector2.up*2;
								
				if(cambrain == null)
				{
					cambrain = FindObjectOfType<CameraBrain>();
				}
				
				cambrain.HighjackCamera(halfway);
			}
            else if (PlayerControls.ShootOnDown())
			{
				SpeechSubjectBubble.SpeechBubbleType bub = SpeechSubjectBubble.SpeechBubbleType.maybelove;

				// The integer overload of Random.Range excludes its upper bound, so random is 0 or
				// 1 and the bubble ends as sad or question with equal odds.
				int random = Random.Range(0,2);

				if(random == 0)
				{
					bub = SpeechSubjectBubble.SpeechBubbleType.sad;
				}

				if(random == 1)
				{
					bub = SpeechSubjectBubble.SpeechBubbleType.question;
				}

				ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon,bub);
				GameControls.player.sfx.PlayerTalk(1);
			}
		}
		
		if(levelType == LevelType.Intro || levelType == LevelType.Meeting)
		{
			// Crossing the x of slopeposition, or showcasing, loads the next special scene: Intro
			// leads to MeetingSally and Meeting leads to DeadLand. loadedDeadlands stops the
			// position test from firing again.
			if( GameSettings.SHOWCASING || 
				( loadedDeadlands == false && GameControls.player.POSITION.x > slopeposition.x))
			{
				loadedDeadlands = true;
				if(levelType == LevelType.Intro)
				{
					CurrentLevelCounter.LoadSpecialLevel("MeetingSally");
				}
				else
				{
					CurrentLevelCounter.LoadSpecialLevel("DeadLand");
				}
			}
		}
	}
	
	/// <summary>
	/// Places the type-specific content on the finished ground. slopepos is where GenLevel stood
	/// just before its last rightward walk, and Intro and Meeting keep it as the scene-change
	/// trigger.
	/// </summary>
	void LevelSpecifics(Vector2 slopepos)
	{
		if(levelType == LevelType.Cave)
		{
			dress.Spawn(sally,topofthehill,true);
			dress.SpawnEndDoor(groundpositions[19],"none",0,5);
			dress.SpawnButthole(startpos + Vector2.up*21.5f,0,5);
		}
		
		if(levelType == LevelType.Robot)
		{
			dress.Spawn(sallyhurt,topofthehill,true);
			dress.SpawnEndDoor(groundpositions[19],"none",0,5);
			dress.SpawnButthole(startpos + Vector2.up*21.5f,0,5);
		}
		
		if(levelType == LevelType.Down)
		{
			// Down drops the player high at (-14,30) and snaps the camera 10 units above them. The
			// death figure spawns at the gravestone position plus (2,2) and gets the
			// DeadSallyDeath component that Update watches.
			GameControls.DropPlayer(new Vector2(-14,30),true);
			CAM.SET(GameControls.player.POSITION + Vector2.up*10);
			Vector2 spawnpos = topofthehill + Vector2.right*10;
			dress.Spawn(dress.gravestone,spawnpos,true);
			deathsally = dress.Spawn(death,spawnpos + Vector2.one*2,true).AddComponent<DeadSallyDeath>();
		}
		
		if(levelType == LevelType.Intro)
		{
			dress.Spawn(sallyLittle,new Vector2(-20,10),true);
			GameControls.DropPlayer(new Vector2(-14,30),true,true);
			
			slopeposition = slopepos;
			Vector2 spawnpos = topofthehill + Vector2.up*3;
			
			int n = 25;
			// Columns i = 4..14 sit at x = 24, 30, ... 84 on y = 0. Each column gets 3 to 5
			// flowerballs within 2 units of height 10, plus one rune 4 to 9 units up that is
			// marked to stay in place.
			for(int i = 4; i < 15; i++)
			{
				spawnpos = Vector2.right*6*i;
				n = Random.Range(3,6);
				for(int j=0; j < n; j++)
				{
					dress.Spawn(dress.flowerball,spawnpos + Random.insideUnitCircle*2 + Vector2.up*10,true);
				}
				
				Glyph gl = DressingSpawner.PLEASE.Spawn(DressingSpawner.PLEASE.rune, spawnpos + Random.insideUnitCircle + Vector2.up*Random.Range(4f,9f),true).GetComponent<Glyph>();
				gl.loot.staysInPlace = true;
				
			}

		}
		
		if(levelType == LevelType.Meeting)
		{
			dress.Spawn(sallyLittle,new Vector2(-20,10),true);
			GameControls.MovePlayer(new Vector2(-14,0));
			slopeposition = slopepos;
		}
		
		if(levelType == LevelType.Space)
		{			
			GameControls.DropPlayer(new Vector2(-14,30),true);
			CAM.SET(GameControls.player.POSITION + Vector2.up*10);
			Vector2 spawnpos = topofthehill + Vector2.up*3;
			dress.Spawn(dress.gravestone,topofthehill + Vector2.right*10,true);
			int n = 666;
			
			// Twenty columns run from x = -48 to x = 66, each with 3 to 8 flowerballs moving at a
			// random speed between 1 and 3.
			for(int i = -8; i < 12; i++)
			{
				spawnpos = Vector2.right*6*i;
				n = Random.Range(3,9);
				for(int j=0; j < n; j++)
				{
					dress.Spawn(dress.flowerball,spawnpos + Random.insideUnitCircle*2 + Vector2.up*10,true).GetComponent<FlowerBall>().movementspeed = Random.Range(1f,3f);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns (x, y) moved by a random offset of length up to 0.2 times wonkiness.
	/// </summary>
	Vector2 Wonky(float x, float y)
	{
		return new Vector2(x,y) + Random.insideUnitCircle*.2f*wonkiness;
	}
	
	void GenLevel()
	{
		CameraBrain cambrain = FindObjectOfType<CameraBrain>();
		// The path starts at (-1,-21). It runs 30 segments left to x = -31, with the camera's left
		// border 10 units in at -21, then 20 up, then 30 right back to (-1,-1). Intro then runs 55
		// more flat segments. Other types raise a 30-segment hill with an 8-unit plateau, walk 30,
		// and descend a 20-segment slope. After 20 more segments right and 20 down, unit steps
		// head back toward the first start point to close the outline.
		Vector2 startpos = new Vector2(-1,-1);

		startpos.y -= 20;
		this.startpos = startpos;
		//Intro
		Walk(ref startpos,30,-1,0,false);
		cambrain.leftBorder = startpos.x + 10.0f;
		Walk(ref startpos,20,0,1,false);
		
		//Meeting
		Walk(ref startpos,30,1,0,true);
		
		if(levelType == LevelType.Intro)
		{
			Walk(ref startpos,55,1,0,true);
		}
		else
		{
			Bump(ref startpos,15,8);
			Walk(ref startpos,30,1,0,true);
			Slope(ref startpos,20);
		}
		
		Vector2 slopePosition = startpos;
		// The right camera border is fixed at the slope's end, so the final 20 right and 20 down
		// segments lie past it.
		cambrain.rightBorder = startpos.x;		
		Walk(ref startpos,20,1,0,true);
		Walk(ref startpos,20,0,-1,false);	

		// linestart points from the current end back to the first start. The loop lays unit
		// segments along that direction, one per pass, while the counter is below its length.
		Vector2 linestart = (this.startpos) - startpos;
		Vector2 linedir = linestart.normalized;
		
		for(int i = 0; i < linestart.magnitude; i++)
		{
			Line(startpos,linedir,false);
			startpos+=linedir;
		}
		
		LevelSpecifics(slopePosition);
	}
	
	void Overlay()
	{
		// Overlay wraps each overlay point in a TriangulatorPoint object under one holder, then
		// asks CreateMesh to build the mesh and sets its colour a quarter of the way from the
		// background colour toward black.
		GameObject holder = new GameObject("tripoints");
		holder.transform.parent = transform;

		foreach(Vector2 pos in overlayPoints)
		{
			GameObject go = new GameObject("tripoint");
			go.transform.parent = holder.transform;
			go.AddComponent<TriangulatorPoint>();
			go.transform.position = pos*2;
		}

		CreateMesh cm = FindObjectOfType<CreateMesh>();
		
		cm.GenMesh();
		cm.color = COLBOT.BlendColors(Camera.main.backgroundColor, Color.black,.25f,1);

	}
	
	
	
	/// <summary>
	/// end is used as a step direction: ground runs from start to start+end, and position is the
	/// segment midpoint lifted one unit. Only twinkle segments are stored in groundpositions and
	/// get stars. Each of three stars appears with a 50% chance in its own height range above the
	/// segment, and all are parented under one container created on first need.
	/// </summary>
	void Line(Vector2 start,Vector2 end,bool twinkle = true)
	{	
		lb.CreateGround(end+start,start,true);

		
		Vector2 position = start + end*.5f + new Vector2(0,1);
		
		if(twinkle)
		{
			groundpositions.Add(position);
		}
		
		// endofworld follows every segment, so after GenLevel it holds the midpoint of the last
		// closing segment.
		endofworld = position;
		
		if(twinkle)
		{
			if(starContainer == null)
			{
				starContainer = new GameObject("stars");
			}
			if(Random.Range(0,100) < 50)
			{
				dress.Spawn(dress.twinklestar,position + new Vector2(0,Random.Range(10f,25f)),true).transform.parent = starContainer.transform;
			}
			
			if(Random.Range(0,100) < 50)
			{
				dress.Spawn(dress.twinklestar,position + new Vector2(0,Random.Range(1f,15f)),true).transform.parent = starContainer.transform;
			}
			
			if(Random.Range(0,100) < 50)
			{
				dress.Spawn(dress.twinklestar,position + new Vector2(0,Random.Range(1f,25f)),true).transform.parent = starContainer.transform;
			}
		}
		
		overlayPoints.Add(start + (end-start)*.5f);
	}
	
	/// <summary>
	/// Lays n unit segments in direction (x, y) and leaves start at the end of the last one through
	/// the ref parameter, so consecutive calls chain.
	/// </summary>
	void Walk(ref Vector2 start,int n,int x = 1,int y = 0,bool twinkle = true)
	{
		for(int i=0; i<n;i++)
		{
			Vector2 dir = new Vector2(x,y);
			
			Line(start,dir,twinkle);
			start += dir;
		}
	}
	
	void Bump(ref Vector2 start,int height,int width)
	{
		Hill(ref start,height*2);
		Walk(ref start,width,1,0,true);
		
		// The hilltop marker sits 30% of the plateau width back from the plateau's end and one
		// unit up; with width 8 that is 2.4 units left.
		topofthehill = start + new Vector2(-width*.3f,1);
	}
	
	/// <summary>
	/// The climb angle q rises by PI/(2n) per segment up to PI/4 at the midpoint, then falls back,
	/// giving a rounded hump. The vertical part is scaled by 0.8, so each segment is shorter than
	/// one unit. With n = 30, segment 15 climbs at 45 degrees.
	/// </summary>
	void Hill(ref Vector2 start,int n)
	{
		float q = 0;
	
		for(int i=0; i < n; i++)
		{
			if(i < n*.5f)
			{
				q = i * (Mathf.PI/2/n);
			}
			else
			{
				q = (n - i) * (Mathf.PI/2/n);
			}
			
			Vector2 dir = new Vector2(Mathf.Cos(q),Mathf.Sin(q)*.8f);
			
			Line(start,dir);
			start += dir;
		}
	}
	
	/// <summary>
	/// Uses the same angle profile as Hill but negates the vertical part, so the ground curves
	/// downward.
	/// </summary>
	void Slope(ref Vector2 start,int n)
	{
		float q = 0;
		
		for(int i=0; i < n; i++)
		{
			if(i < n*.5f)
			{
				q = i * (Mathf.PI/2/n);
			}
			else
			{
				q = (n - i) * (Mathf.PI/2/n);
			}
			
			Vector2 dir = new Vector2(Mathf.Cos(q),-Mathf.Sin(q)*.8f);
			
			Line(start,dir);
			start += dir;
		}
	}
}
