/*
 * Holds the game's fixed tuning numbers: combo time, ammo per weapon, health per enemy type and
 * two durations. Static Get overloads return these numbers from switch statements, and enum values
 * the switch does not list fall through to a default. ShouldSpawnAmmo turns the player's gun state
 * and current combo into a percentage roll that decides whether ammo drops.
 */
using UnityEngine;

public class GValues : MonoBehaviour {

	public enum FLOATVALUE {
		comboTime
	}

	public enum INTVALUE {
		rifleAmmo = 0,
		shotgunAmmo = 1,
		laserAmmo = 2,
		lightningAmmo = 3,
		rocketAmmo = 4,
		
		skullHealth = 5,
		brickHealth = 6,
		ghostHealth = 7,
		gunHealth = 8,
		teddyHealth = 9,

		infiniteTime = 10,
		invincibleTime = 11
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static float Get (FLOATVALUE f) {
		switch (f) {
		case FLOATVALUE.comboTime: return 3f;
		}

		// Any FLOATVALUE without a case gets this default.
		return 10f;
	}

	public static int Get (INTVALUE f) {
		switch (f) {
			case INTVALUE.rifleAmmo: return 20;
			case INTVALUE.shotgunAmmo: return 7;
			case INTVALUE.laserAmmo: return 18;
			case INTVALUE.lightningAmmo: return 9;
			case INTVALUE.rocketAmmo: return 9;

			case INTVALUE.skullHealth: return 5;
			case INTVALUE.brickHealth: return 3;
			case INTVALUE.ghostHealth: return 4;
			case INTVALUE.gunHealth: return 1;
			case INTVALUE.teddyHealth: return 4;

			case INTVALUE.infiniteTime: return 10;
			case INTVALUE.invincibleTime: return 10;
		}

		// Any INTVALUE without a case gets this default.
		return 666;
	}

	public static bool ShouldSpawnAmmo () {
		// If the player holds a gun that is out of ammo, none of the branches below change this
		// value. It is above 100, so the roll always succeeds.
		int chance = 666;
		if (GameControls.player.HASGUN) {
			Gun g = GameControls.player.gun;
			if (!g.OUTOFAMMO) {
				chance = 10;
				// Example: 18 of 20 rounds is 0.9, which is above 0.85, so the chance drops from
				// 10 to 5.
				if (((float) g.AMMO / (float) g.MAXAMMO) > .85f) {
					chance = 5;
				}
			}
		} else {
			chance = 5;
		}

		// Add 5% more chance per combo
		if (StateSaver.COMBO.CURRENT > 1) {
			chance = chance + StateSaver.COMBO.CURRENT * 5;
		}

		// Random.Range(0, 100) returns 0–99, so chance is a percentage. Example: chance 5 with
		// combo 3 gives 5 + 15 = 20, a 20% roll.
		return (Random.Range(0, 100) < chance);
	}
}
