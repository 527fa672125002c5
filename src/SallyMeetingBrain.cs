/*
 * Runs the encounter with a WhaleFace character at a fixed position. Within 11 units it takes over
 * the camera, reacts once on first meeting, runs the talk timers, and checks for hugs (walking
 * past her) and for handing over a ball backpack. Shoot presses make the player emote. Rewards are
 * hearts for missing health on a hug, ammo on a first hug when none is missing, and extra max
 * health on the third empty-handed emote; gotheart and gotammo make these one-time.
 */
using UnityEngine;

public class SallyMeetingBrain : MonoBehaviour {

    float zoomlevel = 15;
	FriendLand levelscript;
	CameraBrain cam;
	WhaleFace face;
	Vector2 pos;
	/// <summary>
	/// talkdelay counts down before face.Talk starts; talktimer then counts down how long the
	/// talking lasts.
	/// </summary>
	float talktimer;
	float talkdelay;
	bool talking;
	bool reacted;
	/// <summary>
	/// hugged re-arms when the player moves back left, but washugged stays true after the first
	/// hug.
	/// </summary>
	bool hugged;
	bool washugged;
	float bstimer;
	Vector2 campos;
	DressingSpawner dress;

	/// <summary>
	/// Counts in-range emotes made with empty hands.
	/// </summary>
	int talkCounter;
    bool gotheart;
    bool gotammo;

	void Start()
    {
        levelscript = FindObjectOfType<FriendLand>();
        dress = FindObjectOfType<DressingSpawner>();
        face = GetComponentInParent<WhaleFace>();
        pos = transform.position;
        talktimer = 2;
        face.RandomEmotion();
        cam = FindObjectOfType<CameraBrain>();
    }

	void Update()
    {
        Vector2 gp = GameControls.player.POSITION;
        float dis = (gp - pos).magnitude;
        // Distance is measured from the position captured in Start.
        bool inRange = dis < 11;
		if(inRange)
        {
			WithPlayer();
			Hugging();
			CAM.LERP(GameControls.player.POSITION + Vector2.up*5, 0.1f);
			CAM.SETZOOM(20);
            // The CameraBrain's own Update is paused while in range, so the CAM calls above
            // control the view.
            cam.enabled = false;
        }else
        {
            cam.enabled = true;
            CAM.SETZOOM(12);
        }
        // This runs out of range too, so presses there still show a bubble.
        PlayerEmoting(inRange);
    }

    void PlayerEmoting(bool inRange)
    {
        if (PlayerControls.ShootOnDown(true))
        {
            bool talkBubble = true;
            SpeechSubjectBubble.SpeechBubbleType bubble = SpeechSubjectBubble.SpeechBubbleType.maybelove;
            if (inRange)
            {
                // A held gun is dropped first, then a backpack; only with empty hands does the
                // player talk.
                if (GameControls.player.HASGUN)
                {
                    GameControls.player.gun.item.Drop();
                    talkBubble = false;
                }
                else if (GameControls.player.HASBACKPACK)
                {
                    GameControls.player.backpack.item.Drop();
                    talkBubble = false;
                }
                else
                {
                    int rand = Random.Range(0, 3);
                    if (rand == 0)
                    {
                        bubble = SpeechSubjectBubble.SpeechBubbleType.love;
                    }
                    if (rand == 1)
                    {
                        bubble = SpeechSubjectBubble.SpeechBubbleType.happy;
                    }
                    if (rand == 2)
                    {
                        bubble = SpeechSubjectBubble.SpeechBubbleType.question;
                    }
                    this.talkCounter++;
                    // This fires only on the exact third press, and RaiseHealth is also guarded by
                    // gotheart.
                    if(talkCounter == 3)
                    {
                        RaiseHealth();
                    }
                }
                face.RandomEmotion();
                if (levelscript.levelType == FriendLand.LevelType.Robot)
                {
                    int rand = Random.Range(0, 4);
                    if (rand == 0)
                    {
                        face.emotions = WhaleFace.SallyEmotions.tiredNeutral;
                    }
                    if (rand == 1)
                    {
                        face.emotions = WhaleFace.SallyEmotions.tiredSurprised;
                    }
                    if (rand == 2)
                    {
                        face.emotions = WhaleFace.SallyEmotions.tiredSad;
                    }
                    if (rand == 3)
                    {
                        face.emotions = WhaleFace.SallyEmotions.EMOTION_LIMIT;
                    }
                }
                face.LoadEmotion();
                TalkAfter(0.5f);
            }else if(reacted)
            {
                if (washugged)
                {
                    bubble = SpeechSubjectBubble.SpeechBubbleType.love;
                }else
                {
                    bubble = SpeechSubjectBubble.SpeechBubbleType.happy;
                }
            }
            else
            {
                bubble = SpeechSubjectBubble.SpeechBubbleType.maybelove;
            }
            if (talkBubble)
            {
                ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, bubble);
                GameControls.player.sfx.PlayerTalk();
            }
        }
    }

    void RaiseHealth()
    {
        if (!gotheart)
        {
            if(GameControls.player.HASHEAD && GameControls.player.head.mType != PlayerHead.HeadType.shit)
            {
                // Sets health to one above the maximum, resets the HUD, then heals fully.
                GameControls.player.head.life.SetHealth(Mathf.CeilToInt(GameControls.player.head.life.MAXHEALTH + 1));
                GameControls.player.head.hud.ResetHUD();
                GameControls.player.head.life.Heal(999);
                gotheart = true;
            }
        }
    }

    void RaiseAmmo()
    {
        if (!gotammo)
        {
            if(GameControls.player.HASGUN)
            {
                // Ammo becomes ceil(MAXAMMO × 1.5), so 10 gives 15.
                GameControls.player.gun.SetAmmo(Mathf.CeilToInt(GameControls.player.gun.MAXAMMO * 1.5f));
                GameControls.player.gun.hud.ResetHUD();
                gotammo = true;
            }
        }
    }

	void WithPlayer()
    {
		if(reacted == false)
		{
			reacted = true;
			face.emotions = MeetReaction();
			face.LoadEmotion();
			TalkAfter(1);

            if(levelscript.levelType == FriendLand.LevelType.Cave)
            {
                StemHandler.RewindMusic(-1);
                StemHandler.Activate(1);
            }
		}

		CheckIfBall();

		if(talking)
        {
			if(talkdelay >= 0)
            {
				talkdelay -= Time.deltaTime;
				// Talking starts when the delay crosses below zero; later frames count down
				// talktimer instead.
				if(talkdelay < 0)
                {
					face.Talk();
				}
			}else
            {
				talktimer -= Time.deltaTime;
				if(talktimer < 0)
                {
					face.StopTalking();
					talking = false;
				}
			}
		}
	}

	void SpawnBall()
    {
        Player p = GameControls.player;
        Backpack b = p.backpack;

        p.LoseBackpack();

        // The ball spawns where the backpack was, and the particles take colours from the ball's
        // FlickeringColor.
        GameObject o = dress.Spawn(dress.sallyball, b.transform.position, true);
        for(int i = 0; i < 4;i++)
        {
			DPrtcls.Spawn(DPrtcls.Type.blood, b.transform.position, o.GetComponent<FlickeringColor>().GenColor(), Random.insideUnitCircle);
			DPrtcls.Spawn(DPrtcls.Type.bigblood, b.transform.position, o.GetComponent<FlickeringColor>().GenColor(), Random.insideUnitCircle);
        }

        Destroy(b);
	}

	void CheckIfBall()
    {
		Player p = GameControls.player;
		if(p.HASBACKPACK && p.backpack.mType == Backpack.Type.ball)
        {
			GameControls.ShowInputPromptReload(p.POSITION);
			if(PlayerControls.allowInput)
            {
				// The prompt shows each frame, but the ball is spawned only when input is allowed
				// and reload is pressed.
				if(PlayerControls.ReloadOnDown(false))
                {
					SpawnBall();
                }
            }
        }
	}

	public void TalkAfter(float delay)
    {
		talkdelay = delay ;

		// A negative delay starts talking at once and skips the delay phase in WithPlayer.
		if(talkdelay < 0)
        {
			face.Talk();
		}

		talktimer = Random.Range(1.0f,2.5f);
		talking = true;
	}

	void Hugging()
    {
		Vector2 p = p = GameControls.player.POSITION;
		// Moving right of pos.x - 2 arms the hug, which fires past pos.x + 0.25. For pos.x 10 it
		// fires at 10.3, and dropping below 8 re-arms it.
		if(p.x > pos.x - 2)
        {
			if(hugged == false)
            {
				if(p.x > pos.x + 0.25f)
                {
					ParticleBank.SPAWN.SpeechBubbleIndependent
                        (pos, face.flicker.COLOR, -1, SpeechSubjectBubble.SpeechBubbleType.love);
					int amount = 0;
                    // One heart per missing health point; with max 5 and health 3, two hearts
                    // spawn. Without a head none spawn.
                    if (GameControls.player.HASHEAD)
                        amount = GameControls.player.head.life.MAXHEALTH - GameControls.player.head.life.health;

                    for (int i = 0; i < amount; i++ )
                    {
                        GameObject o = dress.Spawn(dress.heart, pos + new Vector2(-1.4f, 1.6f), true);
                        o.GetComponent<Loot>().staysInPlace = true;
                    }

                    // Ammo is given only when nothing was missing and this is the first hug.
                    if(amount <= 0 && !washugged)
                    {
                        RaiseAmmo();
                    }

					hugged = true;
					washugged = true;
					face.emotions = HugReaction();
					face.LoadEmotion();
					TalkAfter(0.5f);
				}
			}

		}else
        {
			hugged = false;
		}
	}

	/// <summary>
	/// Cave and Robot levels each pick from three fixed emotions; other levels use the face's
	/// random emotion.
	/// </summary>
	WhaleFace.SallyEmotions MeetReaction()
    {
        int rand = 0;

		if(levelscript.levelType == FriendLand.LevelType.Cave)
		{
            rand = Random.Range(0, 3);
            if (rand == 0)
            {
                return WhaleFace.SallyEmotions.surprised;
            }
            if (rand == 1)
            {
                return WhaleFace.SallyEmotions.idle;
            }
            return WhaleFace.SallyEmotions.lipBiting;
		}
		if(levelscript.levelType == FriendLand.LevelType.Robot)
		{
            rand = Random.Range(0, 3);
            if (rand == 0)
            {
                return WhaleFace.SallyEmotions.tiredSad;
            }
            if (rand == 1)
            {
                return WhaleFace.SallyEmotions.tiredNeutral;
            }
            return WhaleFace.SallyEmotions.tiredSurprised;
		}

		face.RandomEmotion();
		return face.emotions;
	}

	/// <summary>
	/// The Cave level picks from four emotions and Robot from three; other levels fall back to a
	/// random emotion.
	/// </summary>
	WhaleFace.SallyEmotions HugReaction()
    {
        int rand = 0;

		if(levelscript.levelType == FriendLand.LevelType.Cave)
		{
            rand = Random.Range(0, 4);
            if (rand == 0)
            {
                return WhaleFace.SallyEmotions.idle;
            }
            if (rand == 1)
            {
                return WhaleFace.SallyEmotions.surprised;
            }
            if (rand == 2)
            {
                return WhaleFace.SallyEmotions.happySurprised;
            }
            return WhaleFace.SallyEmotions.happy;
		}
		if(levelscript.levelType == FriendLand.LevelType.Robot)
		{
            rand = Random.Range(0, 3);
            if (rand == 0)
            {
                return WhaleFace.SallyEmotions.tiredNeutral;
            }
            if (rand == 1)
            {
                return WhaleFace.SallyEmotions.EMOTION_LIMIT;
            }
            return WhaleFace.SallyEmotions.tiredSurprised;
		}

		face.RandomEmotion();
		return face.emotions;
	}
}
