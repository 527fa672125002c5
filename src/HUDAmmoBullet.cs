/*
 * Draws one round of a gun's ammo as a flickering sprite. While showtime runs, or while hidden, it
 * orbits the gun or player in a clock-like arc (ClockStyle). Otherwise it eases into a row in the
 * screen's lower-left corner (CornerStyle). Update compares gun.AMMO with index to switch between
 * filled and used states and sets the bob offset in distance. LateUpdate applies the computed
 * position. All timing uses unscaled delta so the HUD animates while paused.
 */
using UnityEngine;

public class HUDAmmoBullet : MonoBehaviour {

	SCON scon;

	public Gun gun;
	public int index;

	Vector2 randdir = Vector2.zero;
	Vector2 position;

	float lerpmod;
	float lerpmod2;
	float distance;
	float sine;
	float showtime;
	
	float screenRatio;

	bool visible;
	bool filled;
	/// <summary>
	/// The lowest AMMO seen since the last refill. GetRefilled uses it to stagger refill bumps.
	/// </summary>
	int ammoLowValue = 0;

	/// <summary>
	/// Eases toward 64 pixels while the player has a backpack, shifting the corner row right.
	/// </summary>
	float backpackOffset;

	void Awake () {
		AnimationBrain brain = gameObject.AddComponent<AnimationBrain>();
		brain.spritesheet = "weapons";
		brain.scon.SetupScon("weapons", -1000, 1, 6, 1, 1f);
		brain.CreateFlicker();
		scon = brain.scon;
		scon.flicker.myColor = FlickeringColor.GameColors.BULLET;
		scon.SetSortingLayers(1000 - index, 1);
		scon.SetDeltaTimeUnscaled(true);
		scon.UpdateWhenPaused(true);
	}

	void Update () {
		if (GameSettings.SHOWHUD) {
			// Adding 0.01 avoids dividing by zero when CAM.RATIO is 0.
			screenRatio = 2f / (CAM.RATIO + .01f);
			
			if (gun == null)
				Destroy (gameObject);
			else {
				sine += Time.unscaledDeltaTime;

				randdir = Vector2.Lerp(randdir, Vector2.zero, Time.unscaledDeltaTime * 20);

				// Tracks the lowest ammo value so refills animate from that point upward.
				if (ammoLowValue > gun.AMMO) ammoLowValue = gun.AMMO;

				if (gun.MAXAMMO < index) {
					scon.SetScaleFully(0f, 0f);
				} else {
					// Bullet slots 0..AMMO-1 are filled. A filled slot at or above AMMO has just
					// been spent.
					if (filled && gun.AMMO <= index)
						GetUsed();
					if (!filled && gun.AMMO > index)
						GetRefilled();

					if (showtime > 0f || !visible) {
						ClockStyle();
						showtime -= Time.unscaledDeltaTime;
						if (showtime <= 0f) {
							// Resetting lerpmod2 makes the move into the corner start slowly
							// again.
							lerpmod2 = 0f;
						}
					} 
					// distance target: -0.5 when empty, 0 when filled, 0.25 while reloading once
					// reloadCD.VAL passes this slot's share of the clip.
					float wave = -.5f;
					float speedMod = 6f;
					if (filled) {
						wave = 0f;
					} else if (gun.ISRELOADING) {
						// Example: index 3 of MAXAMMO 10 gives 0.3, so this slot rises once reload
						// progress passes 0.3. Slots fill from low index up, and the ease uses a
						// faster speed of 24.
						float index1 = (float) index / (float) gun.MAXAMMO;
						if (gun.reloadCD.VAL > index1) {
							wave = .25f;
						}
						speedMod = 24f;
					}

					distance = Mathf.Lerp (distance, Mathf.Sin (sine) * .1f + wave, speedMod * Time.unscaledDeltaTime);

					if (!visible) {
						scon.SetScaleTarget(0f, 0f, .3f);
						if (scon.Scale.y < .1f) {
							scon.SetScaleFully(0f, 0f);
						}
					}
				}
			}

		} else {
			scon.SetScaleTarget(0f, 0f, -1f);
		}

		backpackOffset = Mathf.Lerp(backpackOffset, GameControls.player.HASBACKPACK ? 64f : 0f, 12f * Time.unscaledDeltaTime);
	}

	void LateUpdate () {
		if (gun != null && GameSettings.SHOWHUD) {
			if (showtime <= 0f && visible && gun != null)
				CornerStyle();

			transform.position = position;
		}
	}

	void CornerStyle () {
		// Bob offset: a small cosine sway in x and distance in y, both times 32 pixels.
		Vector2 offsetbob = new Vector2(Mathf.Cos(sine) * .1f, distance) * 32f;
		// div is 4% of screen width. Example: a 1000-pixel screen gives div 40.
		float div = Screen.width * .04f;

		// Spreads the slots evenly over 6·div pixels.
		float indexdist = index * div * 6f / gun.MAXAMMO;
		float max = gun.AMMOCOST;
		int indexreverse = gun.MAXAMMO - index - 1;
		// AMMOCOST is a float, so these modulo steps group the slots in sets of AMMOCOST. The
		// second line shifts every group by the offset of the last slot, so index 0 gets no extra
		// offset. Example: MAXAMMO 9, AMMOCOST 3: index 0 nets 0, and index 1 nets −div/3.
		indexdist += (div * (indexreverse % max)) / max;
		indexdist -= (div * ((gun.MAXAMMO - 1) % max)) / max;

		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(div * 2f + offsetbob.x + indexdist + backpackOffset + div * GameSettings.HUDPUSH, div + offsetbob.y + div * GameSettings.HUDPUSH));

		// lerpmod2 grows each frame. After about one second above 1, the bullet snaps to the
		// target instead of easing.
		if (lerpmod2 > 1f) {
			position = pos;
		} else {
			position = Vector2.Lerp(position, pos, lerpmod2 * Time.unscaledDeltaTime * 60);
			lerpmod2 += Time.unscaledDeltaTime;
		}

		scon.SetRotationTarget(Vector2.up * 64f + offsetbob, .2f);

		scon.SetScaleTarget(screenRatio * .5f, screenRatio * .5f, .5f);

	}

	void ClockStyle () {
		// Places the slots on a 2-radian arc centred on −π/2, which is straight down. Example:
		// MAXAMMO 4, index 0 gives (0.5 − 2)·0.5 − π/2 ≈ −2.32 rad.
		float radr = ((index + 0.5f - (gun.MAXAMMO * .5f)) * (1f / (gun.MAXAMMO * .5f))) - Mathf.PI * .5f;
		Vector2 topos = ((new Vector2(Mathf.Cos(radr), Mathf.Sin(radr)) + randdir) * (2f + distance) * scon.Scale.x);

		Vector2 from = gun.transform.position;
		if (gun.item.ONPLAYER) {
			from = gun.item.player.POSITION;
		}
		// Orbits the player when the gun is carried, or the gun itself when it lies on the ground.
		position = Vector2.Lerp(position, from + topos, lerpmod * Time.unscaledDeltaTime * 60f);

		scon.SetRotationFully(-topos);

		scon.SetScaleTarget(.5f, .5f, .5f);
	}
	
	public void Visible () {
		Show();
	}

	public void Setup (int i) {
		index = i;
		StartMoving();
		if (gun.name.ToLower().Contains("lasergun")) {
			this.scon.AddAnimation("idle", 184, 6, true);
		} else if (gun.name.ToLower().Contains("lightninggun")) {
			this.scon.AddAnimation("idle", 178, 6, true);
		} else if (gun.name.ToLower().Contains("rocketgun")) {
			this.scon.AddAnimation("idle", 172, 6, true);
		} else if (gun.name.ToLower().Contains("shotgun")) {
			this.scon.AddAnimation("idle", 166, 6, true);
		} else if (gun.name.ToLower().Contains("rifle")) {
			this.scon.AddAnimation("idle", 160, 6, true);
		} else {
			this.scon.AddAnimation("idle", 0, 6, true);
		}
	}

	public void Show () {
		// The clock display and random start only run when the bullet goes from hidden to shown.
		if (!visible) {
			StartMoving();
			showtime = 1f;
		}

		visible = true;
	}
	
	public void Hide () {
		visible = false;
		// Gives the clock position a random jolt, which Update then eases back to zero.
		randdir = Random.insideUnitCircle * .5f;
	}

	public void GetUsed () {
		filled = false;
		BumpSize();
		// Empty bullets get values below every filled one (1000 - index), so they stack behind the
		// filled ones.
		scon.SetSortingLayers(1000 - gun.MAXAMMO - index, 1);
	}

	public void GetRefilled () {
		filled = true;
		// Delays each slot's bump by 0.3/MAXAMMO seconds per step above the lowest ammo. Example:
		// MAXAMMO 20, low 5, index 15 gives 0.15 seconds.
		Invoke("BumpSize", (index - ammoLowValue) * (.3f / gun.MAXAMMO));
		ammoLowValue = gun.MAXAMMO;
		scon.SetSortingLayers(1000 - index, 1);
	}

	void BumpSize () {
		distance += .64f;
		if (GameSettings.SHOWHUD) {
			scon.SetScale(1.5f, 1.5f);
		}

		if (filled) {
			scon.flicker.exp = 1f;
			scon.flicker.sat = .7f;
		} else {
			scon.flicker.exp = .2f;
			scon.flicker.sat = .5f;
		}
		if (visible) {
			gun.item.sfx.AmmoHUDReload();
		}
	}

	void StartMoving () {
		// A large negative random phase keeps bullets from bobbing in sync.
		sine = -Random.Range(10000f, 20000f);
		lerpmod = Random.Range(.4f, .5f);
		randdir = Random.insideUnitCircle;
	}
}
