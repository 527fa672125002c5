/*
 * Builds the opening level from a fixed sequence of rooms and steps, then dresses it with a row of
 * flower balls, a gravestone holding a skull head and floating stars, and puts the player near the
 * start. During layout, Start records three walker positions that later code reads: the flower
 * row, the gravestone and the exit threshold. The flower bounds flowerStart and flowerEnd only
 * hold real values after Start has run. Each frame, Update drives Sally's reactions. Once the
 * player passes endpos.x, Update shows the logo and waits for a key before loading the DeadLand
 * scene.
 */
using UnityEngine;

public class IntroLevel : MonoBehaviour
{
	LevelGenHelper gen;

	Vector2 endpos;
	bool loadedNew;

	public LogoContainer cinLogo;
	float cinLogoTimer;

	Vector2 flowerpos;
	float flowerStart;
	float flowerEnd;
	float flowerBorder = 2f;
	bool flowersComplete;

	bool flowersDone;
	bool pickedHead;

	SallySmallBehaviour sally;

	void Start ()
	{
		gen = GetComponent<LevelGenHelper>();
		int s = 30;
		gen.CHUNK.Room(10, s, false);
		gen.CHUNK.Step(0, 1);
		gen.CHUNK.Room(5, s, false);
		gen.CHUNK.Step(0, 4);
		gen.CHUNK.Room(3, s, false);
		gen.CHUNK.Step(0, -5);
		gen.CHUNK.Room(12, s, false);
		gen.CHUNK.Donut(8, 8);
		gen.CHUNK.Step(-8, 7);
		gen.CHUNK.Room(12, 30, false);
		// Captured right after the 12x30 room, so the flower row sits two units above that walker
		// point. flowerpos.y is also the reference height that CompletedFlowers tests against.
		flowerpos = gen.CHUNK.CurrentWalkerPosition() + new Vector2(0, 2);

		gen.CHUNK.Room(5,6,false);
		gen.CHUNK.Step(-10, 10);
		Vector2 headpos = gen.CHUNK.CurrentWalkerPosition() + new Vector2(30, 2);
		gen.CHUNK.Room(20, 20, false);
		gen.CHUNK.Room(20, 15, false);
		// The exit threshold is 10 units left of the final walker point.
		endpos = gen.CHUNK.CurrentWalkerPosition() - new Vector2(10,0);



		gen.CHUNK.GenerateLevel(0.7f, 1);

		// Both bounds start at their extremes so the first flower sets them. The flowers use i
		// from -20 to -1, giving x offsets of about -10 to -0.5 (each jittered by up to 0.25) to
		// the left of flowerpos.
		flowerStart = float.MaxValue;
		flowerEnd = 0;
		for (int i = -20; i < 0; i++)
		{
			Vector2 pos = new Vector2(i * 0.5f + Random.Range(-0.25f, 0.25f), 0);
			gen.DRESS.Spawn(gen.DRESS.flowerball, flowerpos + pos, true);
			if (pos.x+flowerpos.x < flowerStart) flowerStart = pos.x+flowerpos.x;
			if (pos.x+flowerpos.x > flowerEnd) flowerEnd = pos.x+flowerpos.x;
		}
		GameObject headstone = gen.DRESS.Spawn(gen.DRESS.gravestone, headpos, true);
		headstone.GetComponent<BackpackRack>().carriedItem = PlayerItemSpawner.Spawn(headstone.transform.position, PlayerItemSpawner.GetSkullHead(), true).GetComponent<CarryItem>();

		for (int i = 0; i < 100; i++)
		{
			gen.SpawnInAir(gen.DRESS.twinklestar,666,false);
		}

		gen.LoadMusic(SoundLib.Music.Intro);

		Player p = FindObjectOfType<Player>();
		p.transform.position = new Vector3(7f, 2f);
		PlayerItemSpawner.ResetStartItems();
	}

	void Update ()
	{
		SallyEmote();
		if (!loadedNew)
			if (endpos.x < GameControls.player.POSITION.x) {
				cinLogoTimer += Time.deltaTime;
				cinLogo.y = 0.5f;
				cinLogo.selected = true;
				// The one-second wait means a key pressed right as the player crosses the
				// threshold does not skip the logo. loadedNew stops the transition from being
				// requested again.
				if (cinLogoTimer > 1f && Input.anyKeyDown) {
					loadedNew = true;
					SceneTransition.To("DeadLand");
			}
		}
	}

	/// <summary>
	/// While the flowers are unfinished, everything right of flowerStart counts as inside the
	/// field. Afterwards only the flower span, widened by flowerBorder (2) on each side, does.
	/// </summary>
	public bool InFlowerField(Vector2 v)
	{
		if (!CompletedFlowers() && v.x > flowerStart)
		{
			return true;
		}

		if (v.x > flowerStart - flowerBorder && v.x < flowerEnd + flowerBorder) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Latches to true the first time the player stands grounded to the right of flowerEnd and more
	/// than 6 units above flowerpos.y.
	/// </summary>
	public bool CompletedFlowers()
	{
		if (flowersComplete) return true;
		Player p = GameControls.player;
		if (p.plat.GROUNDED) {
			if (p.POSITION.x > flowerEnd) {

				if (p.POSITION.y > flowerpos.y + 6f) {
					flowersComplete = true;
					return true;
				}
			}
		}
		return false;
	}

	public float FlowerStart() {
		return flowerStart - flowerBorder;
	}

	/// <summary>
	/// Looks Sally up each frame until she is found. Each speech bubble plays once, and only while
	/// she is on screen within a 3-unit margin.
	/// </summary>
	void SallyEmote() {
		if (sally == null) {
			sally = FindObjectOfType<SallySmallBehaviour>();
		} else {
			if (CAM.ONSCREEN(sally.phys.POSITION, Vector2.one * 3f)) {
				if (!flowersDone && CompletedFlowers()) {
					ParticleBank.SPAWN.SpeechBubble(sally.scon, SpeechSubjectBubble.SpeechBubbleType.happy);
					flowersDone = true;
				}
				if (!pickedHead && GameControls.player.HASHEAD) {
					ParticleBank.SPAWN.SpeechBubble(sally.scon, SpeechSubjectBubble.SpeechBubbleType.love);
					pickedHead = true;
				}
			}
		}
	}
}
