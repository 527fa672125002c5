/*
 * Makes a floating collectible bob vertically around its spawn point. When the player comes within
 * 2 units, it sets a level index, unlocks an achievement, nearly freezes time and bursts into
 * particles. If the DeathBossCarcass becomes active first, it bursts without any of that. The
 * static TAKEN flag is reset in Start and keeps the catch from happening twice.
 */
using UnityEngine;

public class Spirit : MonoBehaviour {

    public static bool TAKEN = false;

    SoundEffectsBank sfx;
	SCON scon;
	LifeShit life;

	Color color;

	Vector2 startpos;
	float sinetimer;

	DeathBossCarcass carcass;

	void Start () {
        TAKEN = false;
		life = GetComponent<LifeShit>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 12, 6, true);
		scon.SetColors(Color.black);

		scon.SetScaleTarget(-1f, 1f);
		scon.SetScale(-1f, 1f);

		sfx = gameObject.AddComponent<SoundEffectsBank>();
		startpos = transform.position;
		// A random phase. The bob is 1 unit tall with a period of 4π seconds, about 12.6.
		sinetimer = Random.Range(-999f, -888f);
		// Update reads carcass each frame, so a DeathBossCarcass must exist in the scene.
		carcass = FindObjectOfType<DeathBossCarcass>();
	}

	void Update () {
		sinetimer += Time.deltaTime;
		transform.position = (Vector3) startpos + new Vector3(0f, Mathf.Sin(sinetimer * .5f) * 1f);

		if (carcass.ACTIVE) {
			Die(false);
		}

        if (!TAKEN && GameControls.OnPlayer(gameObject, 2f)) Die();
	}

    void Die (bool caught = true) {

        if (caught) {
            sfx.SpiritDisappears();
            DPrtcls.Spawn(DPrtcls.Type.deathskull, transform.position, scon);
            StateSaver.SetLevelIndex(430);
            TAKEN = true;
            // Slows the game to almost a stop, though it is not fully paused.
            Time.timeScale = 0.001f;
			SteamHandler.SetAchievement("found_sally");


        }
		// 4 small explosions and 12 blood particles, in two loops of 6, whether caught or not.
		for (int i = 0; i < 4; i ++) {
			DPrtcls.Spawn(DPrtcls.Type.smallexplosion, transform.position, scon);
		}
		for (int i = 0; i < 6; i ++) {
			DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
        }
		for (int i = 0; i < 6; i ++) {
			DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
		}
		Destroy(gameObject);
	}
}
