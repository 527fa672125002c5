/*
 * A doorway creature that swallows the player, then loads leveltoload or starts a new game. Start
 * builds its sprite and tail, or an upside-down variant when isbutt is set. Update pins it in
 * place and, for the normal door, runs three steps: idle until the player touches it, eating while
 * time is frozen and the player is pulled into the mouth, then chilling for one unscaled second
 * before LoadLevel.
 */
using UnityEngine;

public class Doorway : MonoBehaviour {
	public string leveltoload;
	public bool startNewGame;

	public bool isbutt = false;//flip back over
	SCON scon;
	PlatformerBrain plat;
	SoundEffectsBank sfx;
	Player player;

	DoorState doorstate;
	TailBodyPart tail;

	enum DoorState {
		idle,
		eating,
		chilling
	}
	float walkthroughtimer;

	bool onscreen;

    public delegate void DoorEvents ();
    public event DoorEvents OnEnter;
    public event DoorEvents OnLoadingNextLevel;

	void Start () {
		plat = GetComponent<PlatformerBrain>();
        scon = GetComponentInChildren<SCON>();
		scon.SetupScon("bigsprites2", -1000, 1, 16, 1, 1f);
        scon.AddAnimation("opening", 5, 14, true);

        scon.SetSpritePositions(new Vector2(0f, 0.64f));

        sfx = gameObject.AddComponent<SoundEffectsBank>();

		doorstate = DoorState.idle;
		player = GameControls.player;

		plat.weight = 0;

		// The tail starts 50 units right of the door, or 50 units left for the upside-down
		// variant.
		Vector2 offset = new Vector2(transform.position.x + 50, transform.position.y);//default

		if (isbutt) {//up the bottom

			offset = new Vector2(transform.position.x - 50, transform.position.y);

			scon.SetRotationTarget(new Vector2(0, -1), 0.2f);
			scon.SetRotation(new Vector2(0, -1), 180);
			GetComponent<GetCollisionRotation>().isactive = false;
			plat.VELOCITY = Vector2.zero;

			scon.AddAnimation("idle", 44, 6, true);

            scon.SetSpritePositions(new Vector2(0f, 0.48f));
            gameObject.AddComponent<ButtHoleEntry>();
        } else {//into the world
			scon.AddAnimation("idle", 0, 6, true);
		}

		tail = TailBodyPart.CreateBody(gameObject, offset, TailBodyPart.BodyPartTypes.DoorSnake, 50, 1f);
		tail.SetUnscaledAnimations();
		tail.SetSortingLayer(scon.SortingLayer);

		GetComponent<LifeShit>().OnDeath += OnDeath;

		onscreen = true;
	}

	void Update() {
		plat.weight = 0;
		plat.VELOCITY = Vector2.zero;

        if (!GameControls.god.gameispaused && onscreen) {
			if (!isbutt) {
                EatingPlayerBehaviour();
			} else {
                scon.SetScaleTarget(0.75f, 1, -1);
			}

		}
	}

	void LateUpdate () {

		if (onscreen) {
			// Uses the onscreen result from the previous frame; onscreen starts true, so the first
			// frame always updates the tail.
			tail.UpdateBody(plat.POSITION + scon.ROTATION * 0.25f, -scon.ROTATION, scon.GetColor(0));
		}

		onscreen = CAM.ONSCREEN(plat.POSITION, Vector2.one * 2f);
	}

	void OnDeath () {
		tail.Kill();
	}

	public void TurnIntoButt () {
		// Only sets the flag; Update reads it every frame, so from then on the door stops eating
		// the player and only sets its scale target.
		isbutt = true;
	}


	void EatingPlayerBehaviour () {
		//check for eating
		if (doorstate == DoorState.idle)
		if (GameControls.OnPlayer(gameObject, 0.25f)) {
            if (OnEnter != null)
                { OnEnter(); }

            doorstate = DoorState.eating;
			scon.LoadAnimation("opening", false);
		}

		//eating time
        if (doorstate == DoorState.eating) {


            // The first eating frame freezes time and starts the cinematic, and later frames, with
            // time frozen, take the else branch. If timeScale is already 0.1 or less, the freeze
            // step is skipped.
            if (Time.timeScale > 0.1f) {//start cinematic time, playback for a sec
                GameControls.StartCinematic();
                Time.timeScale = 0f;
                sfx.DoorwayEnter();
            }
            else {
                EatPlayer();
                //once mouth is closed
                if (!GameControls.god.gameispaused && scon.ONLASTFRAME) {
                    player.transform.localScale = Vector2.zero;
                    tail.Gulp();
                    scon.LoadAnimation("idle", true);
                    doorstate = DoorState.chilling;
                }
            }
        }
        if (doorstate == DoorState.chilling) {
            //hang out while anim
            EatPlayer();
            // Uses unscaled time, since timeScale is zero here.
            walkthroughtimer += Time.unscaledDeltaTime;
            if (walkthroughtimer > 1f)
                { LoadLevel(); }
        }
    }
	void EatPlayer () {
        //chomp down on that ass cheek of a player
        player.scon.SetSortingLayers(scon.SortingLayer - 10);//send player to back when eated
        // A trigger collider can overlap the door without physical pushback.
        player.plat.circ.isTrigger = true;
        //shrink down
        player.scon.SetScale(1f, 0.6f);
        player.scon.SetScaleTarget(1f, 0.6f, -1);
        player.controllable = false;
        Vector2 mouthpos = transform.position + new Vector3(0, -0.16f, 0);
        // Each frame closes 12 × unscaledDeltaTime of the gap to a point 0.16 below the door,
        // about 20% per frame at 60 fps.
        player.transform.position = Vector3.Lerp(player.transform.position, mouthpos, 12f * Time.unscaledDeltaTime);
    }

	void LoadLevel () {
        if (OnLoadingNextLevel != null)
            { OnLoadingNextLevel(); }

        if (startNewGame)
			{GameControls.god.NewGame();}
		else
			{GameControls.god.LoadLevel(leveltoload);}
	}
}
