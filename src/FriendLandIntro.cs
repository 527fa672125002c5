/*
 * Runs the scripted opening with the small Sally. While a cutscene is showing, it pins either the
 * player or the camera. Sally reacts to the player getting the head at the death tree, or, without
 * a tree, to newly collected runes. Shoot or reload presses make the player answer with speech
 * bubbles. Sally, her sound bank and the head are found lazily, one step per frame, because
 * Update's chain only moves on once the earlier reference is set.
 */
using UnityEngine;

public class FriendLandIntro : MonoBehaviour {
	SallySmallBehaviour sally;
	Player p;
	PlayerHead skull;
	bool pickedUpHead;
	
	/// <summary>
	/// Seconds until Sally next hints about the head. It starts at 3 and counts down only while the
	/// camera is held at the tree.
	/// </summary>
	float talkAboutHeadTimer;
	
	SoundEffectsBank sallysfx;
	
	DeathTreeBase tree;
	
	int runecount;

	bool hadhead;
	bool atTree;
	
	CameraBrain cambrain;
	
	public bool carryPlayer=true;
	
	bool pickedUpPlayer;
	
	public Vector2 cameraStartpos;
	
	Vector2 playerstartpos;
	
	void Start () {
		p = GameControls.player;
		
		talkAboutHeadTimer = 3;
		tree = FindObjectOfType<DeathTreeBase>();
		StemHandler.Ambience(true);
		DPrtcls.NoSpawnDelay();
		
		cambrain = FindObjectOfType<CameraBrain>();
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if(carryPlayer)
		{
			if(!CutsceneManager.HIDDEN)
			{
				Player player = GameControls.player;
				// The player's position is captured on the first frame the cutscene shows and
				// restored on every frame after, with velocity zeroed, so the player stays in
				// place.
				if(!pickedUpPlayer)
				{
					playerstartpos = player.POSITION;
				}
				player.POSITION = playerstartpos;
				player.plat.VELOCITY = Vector2.zero;
				pickedUpPlayer = true;
			}			
			cambrain.activated = !GameControls.player.WRECKED;
			CAM.inst.activated = cambrain.activated;
			// While the player is wrecked, the camera scripts are off and the camera sits fixed at
			// (-10, 5, -10).
			if(!cambrain.activated)
			{
				Vector3 pos = new Vector3(-10,5,-10);
				Camera.main.transform.position = pos;
				CAM.SET(pos);
			}
		}
		else
		{
			cambrain.activated = CutsceneManager.HIDDEN;
			CAM.inst.activated = cambrain.activated;
			if(!CutsceneManager.HIDDEN)
			{
				Vector3 pos = new Vector3(-10,3,-10);
				Camera.main.transform.position = pos;
				CAM.SET(pos);
				GameControls.player.scon.LoadAnimation("idle");
			}
		}

		// Only one branch runs per frame. First Sally is found, then the head if a tree exists,
		// then the head dialogue. Without a tree, Sally reacts to each rise in the saved rune
		// count.
		if(sally == null)
		{
			sally = FindObjectOfType<SallySmallBehaviour>();			
			sallysfx = sally.gameObject.AddComponent<SoundEffectsBank>();
		}
		else if(skull == null && tree != null)
		{
			skull = FindObjectOfType<PlayerHead>();		
		}
		else if(tree != null)
		{
			if(!pickedUpHead)
			{					
				if(p.HASHEAD)
				{					
					pickedUpHead = true;	
					
					ParticleBank.SPAWN.SpeechBubble(sally.scon,SpeechSubjectBubble.SpeechBubbleType.happy);
					sallysfx.SallySpeak(2);
				}
				else if(atTree)
				{
					if(!DebugControls.controllingSally)
					{
						talkAboutHeadTimer-= Time.deltaTime;
					}
					
					if(talkAboutHeadTimer < 0)
					{
						// After each hint, the next one waits a random 3 to 6 seconds.
						talkAboutHeadTimer = Random.Range(3f,6f);
					
						ParticleBank.SPAWN.SpeechBubble(sally.scon,skull.scon,true);
						sallysfx.SallySpeak(1.5f);	
					}
				}
			}
		}
		else if(StateSaver.inst != null && StateSaver.inst.runecount > runecount)
		{
			runecount = StateSaver.inst.runecount;
			if(Random.Range(0,100) < 50)
			{
				ParticleBank.SPAWN.SpeechBubble(sally.scon,SpeechSubjectBubble.SpeechBubbleType.dface);
			}
			else
			{
				ParticleBank.SPAWN.SpeechBubble(sally.scon,SpeechSubjectBubble.SpeechBubbleType.pface);
			}
			sallysfx.SallySpeak(1.5f);
		}
		
		if(!DebugControls.controllingSally)
		{
			if(PlayerControls.ShootOnDown() || PlayerControls.ReloadOnDown())
			{
				PlayerTalking();	
			}
		}
		
		if(tree != null )
		{
			if( !GameControls.player.HASHEAD)
			{
				// Until the player first has the head, the camera is held left of and above the
				// tree whenever the tree is on screen. hadhead latches once the head is obtained,
				// so the hold never resumes.
				if(!hadhead && CAM.ONSCREEN(tree.transform.position))
				{	
					if(cambrain == null)
					{
						cambrain = FindObjectOfType<CameraBrain>();
					}
					
					cambrain.HighjackCamera(tree.POSITION + Vector2.up*5 + Vector2.left*4);
					
					atTree = true;
				}
			}
			else
			{
				hadhead = true;
				atTree = false;
			}
		}
	}
	
	void PlayerTalking()
	{
		p.sfx.PlayerTalk(1);
		if(!pickedUpHead)
		{
			ParticleBank.SPAWN.SpeechBubble(p.scon,SpeechSubjectBubble.SpeechBubbleType.question);
		}
		else
		{
			
			ParticleBank.SPAWN.SpeechBubble(p.scon,SpeechSubjectBubble.SpeechBubbleType.happy);
		}
	}
	
}
