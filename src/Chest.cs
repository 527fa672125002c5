/*
 * A chest that stays invincible until it is hit or landed on, then opens once and leaves a heart.
 * Hits reach Pop through the invincible-hurt event, and landings reach it through UpdateStates.
 * Pop moves idle to popping, frame 8 of the popping animation triggers Drop, and the looped
 * animation after that settles the chest in popped, where Update stops running the state logic.
 */
using UnityEngine;

public class Chest : MonoBehaviour {

	private ChestStates state;

	Cooldown jumpy;
	Cooldown flare;

	SCON scon;
	PlatformerBrain plat;
	SoundEffectsBank sfx;
	Player player;
	LifeShit life;
	LightCreator lights;
	FlickerFader fade;

	enum ChestStates {
		idle,
		popping,
		dropped,
		popped,
		eating
	}

	void Start () {
		life = GetComponent<LifeShit>();
		lights = GetComponent<LightCreator>();
		scon = GetComponentInChildren<SCON>();
		plat = GetComponent<PlatformerBrain>();
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		fade = GetComponent<FlickerFader>();
		scon.SetupScon("chestsprites", -1000, 1, 16, 1, 1f);
		scon.AddAnimation("eating", 27, 13, true);
		scon.AddAnimation("popping", 8, 14, true);
		scon.AddAnimation("popped", 20, 6, true);
		scon.AddAnimation("idle", 0, 6, true);

		player = GameControls.player;
		jumpy = new Cooldown(0.75f);
		flare = new Cooldown(0.5f);

		state = ChestStates.idle;

		// Hits never damage the chest; they raise OnHurtButInvincible instead, which Pop listens
		// to.
		life.invincible = true;
		GetComponent<LifeShit>().OnHurtButInvincible += Pop;
	}

	void Update () {
		//dont bother if pretty way offscreen
		if (!CAM.ONSCREEN(plat.POSITION, Vector2.one * 4f))
			{return;}

		//inbetween popped
		if (state != ChestStates.popped)
			{UpdateStates();}

		// Lifts the sprite as its vertical scale passes 0.64: at a scale of 0.64 the offset is
		// -0.08, and at 0.8 it is 0.08.
		scon.SetSpritePositions(new Vector2(0f, -0.08f + (scon.Scale.y - 0.64f)));
	}

	void UpdateStates () {

		//always flare
		if (state == ChestStates.idle) {
			// The flare only counts while idle, so flares stop once the chest has opened.
			flare.Count();
			if (flare.DONE) {
				flare.Reset(-1);
				DPrtcls.Spawn(DPrtcls.Type.flare, transform.position, scon, Vector2.up);
			}
		}
		//player landing on top
		if (state == ChestStates.idle) {
			// Pops when the chest is below the player, the player is falling and airborne, and the
			// OnPlayer check at 0.6 passes; the player then gets an air jump with the jump count
			// reset.
			if (transform.position.y < player.POSITION.y
				&& player.plat.VELOCITY.y < 0 && !player.plat.GROUNDED
				&& GameControls.OnPlayer(transform.position, 0.6f)) {
				Pop();
				player.plat.AirJump(1, true);//gives us the jump
                player.plat.currentjumpcount = 0;//make subsequent jump animation possible
			}
		}

		//respond to pops
		if (state == ChestStates.popping) {
			// Drop runs only once, since it sets the dropped state.
			if (scon.FRAMEINDEX >= 8)
				{Drop();}
		}

		//background
		if (state == ChestStates.dropped) {
			if (scon.ANIM.curanim.looped) {
				state = ChestStates.popped;
				scon.LoadAnimation("popped", true);
				scon.LOOPING = true;
			}
			//background light out after delay
			if (scon.FLICKER.backgroundblend < 0.6f)
				{lights.Dim();}
		}

		//eating
		if (state == ChestStates.eating && scon.ONLASTFRAME)
			{ state = ChestStates.idle; scon.LoadAnimation("idle", true); scon.LOOPING = true; }
	}

	//when this chest feels sufficiently bopped, let out something.
	void Pop () {
        // Only an idle chest responds, so further hits or landings do nothing.
        if (state == ChestStates.idle) {
            sfx.ChestBopped();
            plat.VELOCITY = life.IMPACTDIRECTION * 0.1f;
            scon.LoadAnimation("popping", false);
            scon.ANIM.curanim.shouldloop = false;
            state = ChestStates.popping;
            lights.Push(0.05f);
            DPrtcls.Spawn(5, DPrtcls.Type.blood, transform.position, scon, Vector2.up * 10f);
            DPrtcls.Spawn(3, DPrtcls.Type.sweat, transform.position, scon, Vector2.up);

            Destroy(GetComponent<EnemyBrain>());
        }
    }
	void Drop (bool die = true) {
        Vector2 pos = transform.position;
        pos += scon.ROTATION * 0.64f;
        DressingSpawner.Heart(pos);
        sfx.ChestOpened();
        if (die) {
            state = ChestStates.dropped;
            fade.FadeTo(0.5f, 1f);
        }
    }
}
