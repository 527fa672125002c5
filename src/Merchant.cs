/*
 * Runs a shopkeeper that stays near its spawn point, shows a rune price as floating glyphs and
 * restocks every SellAltar when the player pays. Each Update, RestockTables sets the cost when the
 * player is within 1.5 units and handles the reload press. TellCost then draws that many glyphs
 * above the merchant and resets cost to zero, so a price shows only while something sets it again
 * every frame; ShowCost does this from outside and adds the times-shot penalty. A coroutine turns
 * the merchant toward the player or its motion, and an optional SoundReaction makes it bob to
 * music.
 */
using UnityEngine;
using System.Collections;

public class Merchant : MonoBehaviour {

	DressingSpawner dress;
	Glyph[] glyphs;

	public SCON scon;

	/// <summary>
	/// Per-frame value: RestockTables or ShowCost sets it before TellCost reads and clears it.
	/// </summary>
	int cost = 3;
	int timesshot;

	SoundEffectsBank sfx;
	EnemyBrain enemy;
	PhysicsObject phys;
	Vector2 startpos;

	SoundReaction soundreaction;

	// Use this for initialization
	void Start () {
		dress = FindObjectOfType<DressingSpawner>();
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();
		sfx = gameObject.AddComponent<SoundEffectsBank>();

		scon = GetComponentInChildren<SCON>();

		scon.AddAnimation("hurt", 114, 4, true);
		scon.AddAnimation("running", 96, 6, true);
		scon.AddAnimation("idle", 72, 6, true);

		// Starting at 1 keeps the price sound from playing if a price is shown on the very first
		// frame.
		ocost = 1;
		// Glyphs are laid out 1 unit apart; indices wrap modulo this count wherever an offset is
		// added.
		int glyphCount = 18;
		glyphs = new Glyph[glyphCount];
		for(int i = 0; i < glyphCount; i++) {
			GameObject go = new GameObject("glyph");
			glyphs[i] = go.AddComponent<Glyph>();
			go.transform.position = transform.position + Vector3.right * i;

			glyphs[i].MakeDark();
			glyphs[i].SetSortingOrders(scon.SortingLayer - 10);
		}

		enemy.life.OnHurt += GetShot;

		StartCoroutine("FacePlayer");
		startpos = transform.position;

	}

	public void ListenToMusic() {
		if(soundreaction == null) soundreaction = gameObject.AddComponent<SoundReaction>();
		soundreaction.ListenTo(StemHandler.GetSource(1));
		soundreaction.PauseWithGame(true);
	}

	// Update is called once per frame
	void Update () {
		
		if(GameControls.player.JUSTPICKEDSOMETHING) return;

		RestockTables();
		HideGlyphs();
		TellCost();

		scon.SetSpritePositions(new Vector2(0, 0.56f * scon.Scale.y));

		if(gotRuneTimer > 0) gotRuneTimer -= Time.deltaTime;

		// Greets only once, the first time the player comes within 2 units.
		if(!greeted && enemy.DistanceToPlayer() < 2) GreetPlayer();

		Vector2 dif = startpos - phys.POSITION;
		float range = 2f;

		if(enemy.life.STUNNED) {
			scon.LoadAnimation("hurt", true);
		} else {
			// Idle within 0.5 units of home, starts running once more than 2 away, and keeps
			// running until back inside 0.5; for example, 1 unit away while not running leaves
			// velocity untouched.
			if(Mathf.Abs(dif.x) < range * 0.25f) {
				scon.LoadAnimation("idle", true);
				phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, new Vector2(0, phys.VELOCITY.y), 6 * Time.deltaTime);
				running = false;
			} else  if(running || Mathf.Abs(dif.x) > range) {
				float dir = Mathf.Sign(dif.x) * 4;
				phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, new Vector2(dir, phys.VELOCITY.y), 6 * Time.deltaTime);
				scon.LoadAnimation("running", true);
				running = true;
			}

			if(scon.ANIMNAME == "hurt") scon.LoadAnimation("idle", true);

			if(soundreaction != null) {
				Vector2 shake = soundreaction.Shaking();
				if(shake.magnitude > 0.1f) {
					// One note per burst of shaking; noted resets when the shake drops below 0.1.
					if(!noted) {

						DPrtcls.Spawn(DPrtcls.Type.musicnote, (Vector2)(transform.position + Vector3.up), scon, Random.insideUnitCircle + Vector2.up * 2);
					
					}
					scon.SetScaleTarget(lookdir * (1 + shake.x * 0.5f), 1 + shake.y * 0.3f, -1);
					noted = true;
				} else {
					noted = false;
					scon.SetScaleTarget(lookdir, 1, -1);
				}
			}

			// Raises the sprite as it stretches: scale y 1.3 gives an offset of 0.86.
			float diff = (scon.Scale.y - 1) * 1f;
			scon.SetSpritePositions(new Vector2(0, 0.56f + diff));
		}
	}

	bool running;
	float onmetimer;
	bool noted;

	bool greeted;
	void GreetPlayer() {

		sfx.MerchantGreeting();

		// More than 10 runes gives love, 5 to 10 gives maybelove, fewer gives question.
		if(StateSaver.inst.runecount > 10) ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.love);
		else if(StateSaver.inst.runecount > 4) ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.maybelove);
		else ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.question);

		greeted = true;
	}

	int lookdir;
	IEnumerator FacePlayer() {
		while(true) {

			Vector2 p = GameControls.player.POSITION;
			Vector2 mp = transform.position;

			int ld = 1;
			if(p.x < mp.x) ld = -1;

			// Moving faster than 0.2 horizontally faces the motion instead; the check runs every
			// 0.3 to 0.7 seconds.
			if(Mathf.Abs(phys.VELOCITY.x) > 0.2f) ld = Mathf.RoundToInt(Mathf.Sign(phys.VELOCITY.x));

			if(ld != lookdir) {
				lookdir = ld;
				scon.SetScaleTarget(lookdir, 1, -1);
				scon.SetScale(lookdir * 1.1f, 0.85f, -1);
			}

			yield return new WaitForSeconds(Random.Range(0.3f, 0.7f));
		}
	}

	int ocost;
	int indexOffset;
	void HideGlyphs() {
		int gc = glyphs.Length;
		// Glyphs beyond the price, in offset order, shrink into the merchant.
		for(int i = cost; i < gc; i++) {
			Glyph g = glyphs[(i + indexOffset) % gc];

			g.transform.localScale = Vector2.Lerp(g.transform.localScale, Vector2.zero, 12 * Time.deltaTime);
			g.transform.position = Vector2.Lerp(g.transform.position, transform.position, 12 * Time.deltaTime);
		}
	}
	void TellCost() {

		int gc = glyphs.Length;

		Vector3 mdif = Vector3.zero;
		// Facing left shifts the row so that it ends above the merchant; cost 3 then spans x-2 to
		// x instead of x to x+2.
		if(scon.Scale.x < 0) mdif = Vector3.right * (cost - 1);

		Vector2 tpos = transform.position + Vector3.up * 3 - mdif;
		for(int i = 0; i < cost; i++) {
			Glyph g = glyphs[(i + indexOffset) % gc];

			g.transform.localScale = Vector2.Lerp(g.transform.localScale, Vector2.one, 12 * Time.deltaTime);
			g.transform.position = Vector2.Lerp(g.transform.position, tpos + Vector2.right * i, 12 * Time.deltaTime);

			// About a 10% chance per frame that each glyph rerolls its look.
			if(Random.Range(0, 100) < 10) g.RandomGlyph(i + 1);

			// Glyphs past the player's rune count go dark; with 2 runes and a price of 3, only the
			// third is dark.
			if(i >= StateSaver.inst.runecount) g.MakeDark();
			else g.MakeLight();

		}

		// The price sound plays only when a price appears after a frame without one.
		if(ocost == 0 && cost > 0) sfx.MerchantTellPrice();

		ocost = cost;

		cost = 0;
	}

	public void ShowCost(int cost) {
		// This adds to the parameter, which shadows the cost field.
		cost += timesshot;
		this.cost = cost;
		if(ocost != cost) { // move glyph
			int gc = glyphs.Length;
			for(int i = cost; i < gc; i++) {
				// Indices here are used without indexOffset, and the offset is rerolled afterward.
				Glyph g = glyphs[(i)];

				g.transform.localScale = Vector2.zero;
				g.transform.position = transform.position;
			}

			indexOffset = Random.Range(0, gc);
		}
	}

	public void GetRune() {
		if(gotRuneTimer <= 0) {
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.happy);
			sfx.MerchantGetRune();
			gotRuneTimer = 1;
		}
	}

	void GetShot() {
		sfx.MerchantShot();
		timesshot++;
		// Capped at 9, so the price set in RestockTables peaks at 10.
		if(timesshot > 9) {
			timesshot = 9;
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.xface);
		} else {
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.uface);
		}
	}

	float gotRuneTimer;
	public void OnSell() {
		sfx.MerchantBuy();
	}

	public void OnCantAfford() {
		sfx.MerchantCantAfford();
		ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.sad);
	}


	void RestockTables() {
		if(enemy.DistanceToPlayer() > 1.5f) return;

		cost = 1 + timesshot;

		GameControls.ShowInputPromptReload(transform.position, false);

		if(PlayerControls.ReloadOnDown(false)) {
			onmetimer = 0;

			Player p = GameControls.player;
			if(StateSaver.inst.runecount >= cost) {
				
				OnSell();

				StateSaver.inst.runecount -= cost;

				SellAltar[] sells = FindObjectsOfType<SellAltar>();
				foreach(SellAltar sa in sells) {

					GameObject got = null;
					GameObject old = null;
					// The old subject is replaced only if it was not already bought.
					if(sa.subject != null && !sa.itemBought) old = sa.subject.gameObject;

					bool made = false;

					// Gun, backpack and head altars get a random item of that kind; any other type
					// gets ammo or a heart at even odds.
					if(sa != null) if(sa.ITEMTYPE == "gun") {
							got = dress.Spawn(PlayerItemSpawner.RandomGun(true, false), sa.transform.position, true);
							made = true;
						} else
						if(sa.ITEMTYPE == "backpack") {
							got = dress.Spawn(PlayerItemSpawner.RandomBackpack(true, false, false), sa.transform.position, true);
							made = true;
						} else
						if(sa.ITEMTYPE == "head") {
							got = dress.Spawn(PlayerItemSpawner.RandomHead(true, false), sa.transform.position, true);
							made = true;
						}

					if(!made) if(Random.Range(0, 100) < 50) {
							got = dress.Spawn(dress.ammo, sa.transform.position, true);
						} else {
							got = dress.Spawn(dress.heart, sa.transform.position, true);
						}
					if(got != null) {
						
						sa.SetSubject(got);

						for(int i = 0; i < 3; i++) DPrtcls.Spawn(DPrtcls.Type.magicswirl, got.transform.position, sa.scon);
						for(int i = 0; i < 3; i++) DPrtcls.Spawn(DPrtcls.Type.sweat, got.transform.position, sa.scon);

						sa.itemBought = false;
					}

					// Destroyed only after the altar holds its new subject.
					if(old != null) Destroy(old);

				}

			} else {
				OnCantAfford();
			}


		}
	}

}
