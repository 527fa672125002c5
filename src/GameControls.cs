/*
 * Serves as a scene-wide hub. Awake stores the single instance in the static god, and most static
 * members then read or write through god, player, StateSaver or GameSettings.SETTINGS, so they
 * need Awake to have run and a player to be set. It keeps pause and cinematic state and eases
 * Time.timeScale back to 1 on frames that are neither paused nor cinematic. Enemy reports are
 * counted during a frame, and readers get the previous frame's totals. It also offers spatial
 * helpers that cast 32 rays to decide whether a point is inside the level or to pull it back
 * inside, plus line-of-sight tests, player lookups, color helpers and a debug overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameControls : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake. Every static accessor except PAUSED dereferences it, so calling them
	/// before Awake throws.
	/// </summary>
	public static GameControls god;
	public static Player player;
	public static CameraBrain camBrain;
		
	/// <summary>
	/// Awake copies this static into the instance field, and Update copies the instance field back,
	/// so toggling debugging on the instance reaches static readers on the next frame.
	/// </summary>
	public static bool DEBUGGING;
	public GameObject inputPromptPrefab;
	private InputPrompt inputPrompt;
	public bool debugging = false;

	public bool gameispaused = false;
	public bool cinematic = false;
	public bool canpause = true;

	public static bool godmode = false;

    /// <summary>
    /// UpdateEnemyStatus increments these working counters during a frame. Update moves them into
    /// the Mem fields and zeroes them, so ENEMIESONSCREEN and ENEMIESALIVE always report the last
    /// completed frame, whatever order the scripts update in.
    /// </summary>
    private int enemiesOnScreen;
    private int enemiesOnScreenMem;
    private int enemiesAlive;
    private int enemiesAliveMem;

    private AudioListener audiolistener;
    private float deltaTime;

    /// <summary>
    /// Besides moving the player, this hands control back by setting the controllable flag.
    /// </summary>
    public static void MovePlayer (Vector2 pos) {
        player.POSITION = pos;
        player.controllable = true;
    }

	/// <summary>
	/// Returns false when there is no player or no life component. Otherwise the game must not be
	/// paused, the player's controllable flag must be set and the player must not be dead.
	/// </summary>
	public static bool CONTROLLABLE {
		get {
            if (player == null) return false;
            if (player.life == null) return false;
			return !PAUSED && player.controllable && !player.life.DEAD;
		}
	}

	public static bool PAUSED {
		get {
			if (god == null) return false;
			return god.gameispaused;
		}
	}

	public static List<Player> players {
		get {
			return StateSaver.PLAYERS;
		}
	}

	/// <summary>
	/// The three Show methods share one InputPrompt instance. Each places it at pos and then calls
	/// its own button method, so a later call replaces whatever prompt was showing.
	/// </summary>
	public static void ShowInputPromptShoot (Vector2 pos, bool force=false) {
		god.inputPrompt.Show (pos, force);
		god.inputPrompt.X();
	}

	public static void ShowInputPromptReload (Vector2 pos, bool force=false) {
		god.inputPrompt.Show (pos, force);
		god.inputPrompt.B();
	}
	public static void ShowInputPromptJump (Vector2 pos, bool force=false) {
		god.inputPrompt.Show (pos, force);
		god.inputPrompt.A();
	}

	public static void HideInputPrompt () {
		god.inputPrompt.Hide();
	}
	public static bool INPUTPROMPTSHOWING {
		get {
			return InputPrompt.SHOWING;
		}
	}

    /// <summary>
    /// Builds "mm:ss" from whole seconds and adds "hh:" only from 3600 up. For example 75 gives
    /// "01:15", and 3725 gives seconds 5, minutes (3720/60)%60 = 2 and hours 1, so "01:02:05".
    /// </summary>
    public static string FormatTime (int t) {
		string timestring = string.Empty;
		int timeInSeconds = Mathf.FloorToInt(t);
		int seconds = timeInSeconds % 60;
		int minutes = ((timeInSeconds-seconds)/60) % 60;
		if (timeInSeconds >= 3600) {
			int hours = timeInSeconds / 3600;
			if (hours < 10) timestring += "0"; 
			timestring += hours + ":";
		}
		if (minutes < 10) timestring += "0"; 
		timestring += minutes + ":";
		if (seconds < 10) timestring += "0";
		timestring += seconds + string.Empty;
		return timestring;
	}

	/// <summary>
	/// Only root objects (no parent) are moved. Each is placed pushDist from pos along the
	/// direction from pos to its current position. With keepInsideLevel that target is passed
	/// through ClosestInsidePosition so it cannot land outside the level.
	/// </summary>
	public static void PushOut (LayerMask mask, Vector2 pos, float insideDist, float pushDist, bool keepInsideLevel = true) {
		Collider2D[] collisions = Physics2D.OverlapCircleAll (pos, insideDist, mask);
		for (int i = 0; i < collisions.Length; i++) {
			if (collisions[i].transform.parent == null) {
				Vector2 p = collisions[i].transform.position;
				Vector2 dist = p - pos;
                if (keepInsideLevel) {
                    collisions[i].gameObject.transform.position = ClosestInsidePosition(pos + dist.normalized * pushDist);
                } else {
				    collisions[i].gameObject.transform.position = pos + dist.normalized * pushDist;
                }
			}
		}
	}

	/// <summary>
	/// Casts 32 rays of length 100 at 11.25° steps. A ray counts when it hits a SurfaceBrain with
	/// addBoxCollider farther than minInsideDistance away and that surface's surfacenormal points
	/// against the ray (dot &lt; 0). The point counts as inside only when more than 24 of the 32
	/// rays count, and never when GameSettings has not woken.
	/// </summary>
	public static bool InsideLevel (Vector2 pos, float minInsideDistance = 0.1f) {
        if (GameSettings.SETTINGS == null) return false;
        LayerMask mask = GameSettings.SETTINGS.surfacemask;
        float theta = 0;
		float smoothness = 32;
        int toTrue = 0;
		for (int t = 0; t < Mathf.RoundToInt(smoothness); t++) {
			Vector2 dir = new Vector2 (Mathf.Cos(theta), Mathf.Sin(theta));
			RaycastHit2D hit = Physics2D.Raycast (pos, dir, 100, mask);
			if (hit.collider && hit.distance > minInsideDistance) {
 				SurfaceBrain brain = hit.collider.gameObject.GetComponent<SurfaceBrain>();
				if (brain != null && brain.addBoxCollider) {
                	float d = Vector2.Dot (dir.normalized, brain.surfacenormal);
					if (d < 0) {
                        toTrue++;
					}
				}
			}
			theta += 2 * Mathf.PI / smoothness;
		}
        return toTrue > smoothness * 0.75f;
	}

	/// <summary>
	/// Returns pos unchanged when InsideLevel already accepts it. Otherwise pos is first nudged 0.2
	/// along the normal of the first SurfaceBrain overlapping it. Rays are then cast for surfaces
	/// whose surfacenormal faces along the ray (dot &gt; 0), and the result is placed
	/// insideDistance along that surface's normal from the hit point. If no ray qualifies, the
	/// original un-nudged pos is returned, because closestPosition is captured before the nudge.
	/// </summary>
	public static Vector2 ClosestInsidePosition (Vector2 pos, float insideDistance = 0.5f) {
        if (InsideLevel (pos)) {
            return pos;
        }
        LayerMask mask = GameSettings.SETTINGS.surfacemask;
        float theta = 0;
		float smoothness = 32;
		float closestDistance = 100f;
        Vector2 closestPosition = pos;
        // No layer mask here, so any collider at the point is checked for a SurfaceBrain.
        Collider2D[] levels = Physics2D.OverlapPointAll (pos);
        for (int i = 0; i < levels.Length; i++) {
            SurfaceBrain br = levels[i].GetComponent<SurfaceBrain>();
            if (br != null) {
                pos += br.normal * 0.2f;
                break;
            }
        }
		for (int t = 0; t < Mathf.RoundToInt(smoothness); t++) {
			Vector2 dir = new Vector2 (Mathf.Cos(theta), Mathf.Sin(theta));
			// The ray length is the best distance found so far, so any later accepted hit is
			// strictly nearer than the current choice.
			RaycastHit2D hit = Physics2D.Raycast (pos, dir, closestDistance, mask);
			if (hit.collider) {
				SurfaceBrain brain = hit.collider.gameObject.GetComponent<SurfaceBrain>();
				if (brain != null && brain.addBoxCollider) {
					float d = Vector2.Dot (dir.normalized, brain.surfacenormal);
					if (d > 0) {
                        closestPosition = hit.point + brain.normal * insideDistance;
						closestDistance = hit.distance;
					}
				}
			}
			theta += 2 * Mathf.PI / smoothness;
		}
        if ((closestPosition-pos).magnitude > 0.1f) {
            Debug.DrawLine (pos, closestPosition, Color.black, 0.1f);
        }
		return closestPosition;
	}

    /// <summary>
    /// With dropgear, each held item is detached through its Lose method and its object is
    /// destroyed; the reference is read first so it can still be destroyed afterwards. The player
    /// is then recolored, given sorting layers, revived with ComeBackToLife(1), optionally wrecked,
    /// and placed at pos with zero velocity, a solid enabled collider, unit scale and one double
    /// jump.
    /// </summary>
    public static void DropPlayer (Vector2 pos, bool wreck = true, bool dropgear = true) {
        Player p = player;
        if (dropgear) {
            if (p.HASHEAD) {
                PlayerHead head = p.head;
                p.LoseHead();
                Destroy (head.gameObject);
            }
            if (p.HASGUN) {
                Gun gun = p.gun;
                p.LoseGun();
                Destroy (gun.gameObject);
            }
            if (p.HASBACKPACK) {
                Backpack backpack = p.backpack;
                p.LoseBackpack();
                Destroy (backpack.gameObject);
            }
        }

        p.scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
        p.scon.flicker.exp = 1f;
        p.scon.flicker.sat = 0.7f;
        p.scon.flicker.alpha = 1f;
        p.scon.SetSortingLayers (-100, 1);
        if (p.HASHEAD) p.head.scon.SetSortingLayers (-102, 1);
        if (p.HASGUN) p.gun.scon.SetSortingLayers (-101, 1);
        if (p.HASBACKPACK) p.backpack.item.scon.SetSortingLayers(-99, 1);

        p.WASGROUNDED = false;
        p.plat.grounded = p.plat.GROUNDED = false;
        p.life.ComeBackToLife (1);

        if (wreck) {
            p.GetWrecked(0, dropgear);
        }
        p.POSITION = pos;
        p.plat.VELOCITY = Vector2.zero;
        p.plat.circ.gameObject.SetActive(true);
        p.plat.doublejumps = 1;
        p.plat.allowAirTurn = true;
        player.plat.circ.enabled = true;
        player.plat.circ.isTrigger = false;
        player.plat.transform.localScale = Vector2.one;

        p.ankhed = false;
        // The scene must contain a DeathEffect, since the result is used without a null check.
        DeathEffect de = FindObjectOfType<DeathEffect>();
        de.Reset();
    }

	public static bool ReloadPromptIsShown () {
		return InputPrompt.RELOADSHOWING;
	}
	
	public static bool ShootPromptIsShown () {
		return InputPrompt.SHOOTSHOWING;
	}

    /// <summary>
    /// Both overloads return false when there is no backpack. This one also requires the active
    /// backpack to be of type t.
    /// </summary>
    public static bool BackpackIsActive (Backpack.Type t) {
        return (player.HASBACKPACK && player.backpack.ACTIVATED && player.backpack.mType == t);
    }

    public static bool BackpackIsActive () {
        return (player.HASBACKPACK && player.backpack.ACTIVATED);
    }
    public static bool BackpackIsUsable () {
        return (player.HASBACKPACK && player.backpack.CANUSE);
    }


	/// <summary>
	/// Reads true while either the local flag or a cutscene is active. The setter only writes the
	/// local flag, so setting it false during a cutscene still reads true.
	/// </summary>
	public static bool CINEMATIC {
		get {
			return god.cinematic || CutsceneManager.CUTSCENE;
		}
		set {
			god.cinematic = value;
		}
	}

	public static void StartCinematic () {
		god.cinematic = true;
	}

	public static void EndCinematic () {
		god.cinematic = false;
	}

    public static int ENEMIESONSCREEN {
        get {
            return god.enemiesOnScreenMem;
        }
    }
    public static int ENEMIESALIVE {
        get {
            return god.enemiesAliveMem;
        }
    }

    /// <summary>
    /// Each call adds one to the alive count and, when onscreen, one to the on-screen count. Update
    /// clears both once per frame.
    /// </summary>
    public static void UpdateEnemyStatus (bool onscreen) {
        god.enemiesAlive++;
        if (onscreen) god.enemiesOnScreen++;
    }

	/// <summary>
	/// A targetFrameRate of -1 lets the platform default apply. The same GameObject must carry
	/// CameraBrain and AudioListener, and inputPromptPrefab must have an InputPrompt component.
	/// </summary>
	void Awake () {
        Application.targetFrameRate = -1;
		god = this;
		SFX.CreatePooledSources();

		camBrain = GetComponent<CameraBrain>();
		audiolistener = GetComponent<AudioListener>();
		debugging = DEBUGGING;
		inputPrompt = Instantiate (inputPromptPrefab).GetComponent<InputPrompt> ();
		
		DebugControls.controllingSally = false;
		PlayerControls.allowInput = true;
	}


    public void SetCamColor (Color color) {
        Camera.main.backgroundColor = color;
    }

    public void SetCamColor (float r, float g, float b) {
        // Takes 0–255 channels, so (255, 128, 0) becomes (1, 0.502, 0) with full alpha.
        Camera.main.backgroundColor = new Color (r/255f, g/255f, b/255f, 1f);
    }

    public void InvertCamColor () {
        Color c = Camera.main.backgroundColor;
        Camera.main.backgroundColor = new Color (1-c.r, 1-c.g, 1-c.b);
    }

    public Color GetInvertedBackgroundColor () {
        Color c = Camera.main.backgroundColor;
        return new Color (1-c.r, 1-c.g, 1-c.b);
    }

    /// <summary>
    /// Raises every channel by 1 minus the brightest, so the brightest becomes 1: (0.2, 0.5, 0.4)
    /// gives (0.7, 1, 0.9). DarkColor instead lowers every channel by the darkest, giving (0, 0.3,
    /// 0.2).
    /// </summary>
    public Color LightColor (Color c) {
        float max = Math.Max (c.r, Math.Max (c.g, c.b));
        return new Color (c.r + (1-max), c.g + (1-max), c.b + (1-max));
    }
    public Color DarkColor (Color c) {
        float min = Math.Min (c.r, Math.Min (c.g, c.b));
        return new Color (c.r - (min), c.g - (min), c.b - (min));
    }


    void Update () {
		// Lerping with unscaled delta lets slow motion recover even at a tiny timeScale. At 60 fps
		// each frame closes about 1/60 of the remaining gap. The step is skipped while paused, so
		// PauseGame's zero holds.
		if (!PAUSED && !CINEMATIC) Time.timeScale = Mathf.Lerp (Time.timeScale, 1, Time.unscaledDeltaTime);

        enemiesOnScreenMem = enemiesOnScreen;
        enemiesOnScreen = 0;
        enemiesAliveMem = enemiesAlive;
        enemiesAlive = 0;

		DEBUGGING = debugging;

        if (debugging) {
            // Moving average of frame time with weight 0.1, used only by the overlay's ms/fps
            // line.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }
	}

    /// <summary>
    /// After wiping saved state, showcase mode wins over skullhead, and IntroSally is the fallback.
    /// </summary>
    public void NewGame () {
        StateSaver.WipeGame();
        if (GameSettings.SHOWCASING) {
            LoadLevel ("RandomLevelLoader");
        } else if (PlayerItemSpawner.inst.skullhead) {
            LoadLevel ("DeadLand");
        } else {
            LoadLevel ("IntroSally");
        }
    }

	public void LoadMainMenu (string levelname="Menu") {
		StateSaver.WipeGame();

        LoadLevel (levelname);
	}

	public void RestartLevel () {
        LoadLevel (SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Resuming first clears the paused flag and restores timeScale to 1 before the transition
	/// starts.
	/// </summary>
	public void LoadLevel (string name) {
		ResumeGame();
        SceneTransition.To(name);
	}

	public void PauseGame () {
		gameispaused = true;
		Time.timeScale = 0;
	}

	public void ResumeGame () {
		gameispaused = false;
		Time.timeScale = 1;
	}

	public void ExitGame () {
		Application.Quit();
	}

    public static void DrawCross (Vector2 pos, Color color, float size = 0.05f, float time = 0.1f) {
        float s = size;
        Debug.DrawRay (pos, new Vector2 (s, s), color, time);
        Debug.DrawRay (pos, new Vector2 (s, -s), color, time);
        Debug.DrawRay (pos, new Vector2 (-s, s), color, time);
        Debug.DrawRay (pos, new Vector2 (-s, -s), color, time);
    }

	public static Player ClosestPlayer (Vector2 pos, bool getwrecked = false) {
		float d = 0;
		return ClosestPlayer (pos, ref d, getwrecked);
	}

	/// <summary>
	/// Wrecked players are skipped unless getwrecked is true. Ties keep the earlier index because
	/// the comparison is strict. When nobody qualifies, dist stays float.MaxValue and null is
	/// returned.
	/// </summary>
	public static Player ClosestPlayer (Vector2 pos, ref float dist, bool getwrecked = false) {
		int minIdx = -1;
		dist = float.MaxValue;
		for (int i = 0; i < players.Count; i++) {
			if (!players[i].WRECKED || getwrecked) {
				float mag = (players[i].POSITION - pos).magnitude;
				if (mag < dist) {
					minIdx = i;
					dist = mag;
				}
			}
		}
		return (minIdx > -1 ? players[minIdx] : null);
	}

	public static bool OnPlayer (GameObject g, float radius=0.25f) {
		return OnPlayer ((Vector2)g.transform.position, radius);
	}

	/// <summary>
	/// The players list only guards against an empty game; the distance is measured to the static
	/// player's body. It counts as touching when closer than radius plus the collider radius plus
	/// 0.05.
	/// </summary>
	public static bool OnPlayer (Vector2 pos, float radius=0.25f) {
		if (players == null || players.Count == 0) {
			print ("player null! :O ");
			return false;
		}
		Vector2 p = player.plat.body.position;
		if ((p - pos).magnitude < radius + player.plat.circ.radius + 0.05f) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fails beyond distance. Otherwise it casts one ray exactly as long as the gap on the surface
	/// mask, and any collider hit blocks sight. Red and green debug rays show the result.
	/// </summary>
	public static bool PositionInSight (Vector2 from, Vector2 to, float distance = 666) {
		Vector2 center_dif = to - from;
		float len = center_dif.magnitude;
        if (len > distance) {
            Debug.DrawRay (from, center_dif.normalized * distance, Color.red);
            return false;
        }
		if (Physics2D.Raycast (from, center_dif.normalized, len, GameSettings.SETTINGS.surfacemask).collider) {
			Debug.DrawRay (from, center_dif.normalized * len, Color.red);		
			return false;
		} else {
			Debug.DrawRay (from, center_dif.normalized * len, Color.green);		
			return true;
		}
	}
	
	/// <summary>
	/// Also requires two parallel lines offset by radius to each side (o rotated 90°) to be clear,
	/// which tests a corridor 2·radius wide. From (0,0) to (4,0) with radius 0.5, the lines run
	/// along y = 0.5 and y = -0.5.
	/// </summary>
	public static bool PositionInSightRadiused (Vector2 from, float radius, Vector2 to, float distance = 666) {
		Vector2 center_dir = (to - from).normalized;
		Vector2 o = center_dir * radius;
		if (PositionInSight (from, to, distance)) {
			Vector2 left = new Vector2 (-o.y, o.x);
			if (PositionInSight (from+left, to+left, distance) && PositionInSight (from-left, to-left, distance)) {
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Font size is 2% of screen height, and the text color inverts the camera background for
    /// contrast. Each row is stacked by GUIText.
    /// </summary>
    void OnGUI () {
        if (debugging) {
            int w = Screen.width;
            int h = Screen.height;

            GUIStyle style = new GUIStyle();
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            Color backcol = Camera.main.backgroundColor;
            style.normal.textColor = new Color (1f-backcol.r, 1f-backcol.g, 1f-backcol.b, 1.0f);
            Rect rect = new Rect (style.fontSize, style.fontSize, w, h * 2 / 100);

            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
 
            GUIText (ref rect, style, "THIS INFO IS ONLY FOR HACKERS");
            GUIText (ref rect, style, "Score and achievements don't work anymore, lol :)");
            GUIText (ref rect, style, "--------------------");            
            GUIText (ref rect, style, "[E] to teleport to end snake");
            GUIText (ref rect, style, "[K] to hurt player");
            GUIText (ref rect, style, "[B] to spawn goodies");
            GUIText (ref rect, style, "[N] to add combopoint");
            GUIText (ref rect, style, "[O] to spawn a random set of gear");
            GUIText (ref rect, style, "[P] to spawn a all unlocked gear");
            GUIText (ref rect, style, "[R] to reload level (buggy)");
            GUIText (ref rect, style, "[F5] to take screenshot");
            GUIText (ref rect, style, "[9] to enter shortcut level");
            GUIText (ref rect, style, " ");
            GUIText (ref rect, style, "[j] for GODMODE (BUGGY af, don't report bugs if you activated this.) : " + (godmode ? "activated" : "not active"));
            GUIText (ref rect, style, "--------------------");
            GUIText (ref rect, style, string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps));

            if (PAUSED) {
                GUIText (ref rect, style, "STATE: PAUSED");           
            } else if (CINEMATIC) {
                GUIText (ref rect, style, "STATE: CINEMATIC");           
            } else {
                GUIText (ref rect, style, "STATE: NORMAL");           
            }

            if (player == null) {
                GUIText (ref rect, style, "PLAYER STATE: NONEXISTENT");           
            } else if (player.life.DEAD) {
                GUIText (ref rect, style, "PLAYER STATE: DEAD");           
            } else if (player.WRECKED){
                GUIText (ref rect, style, "PLAYER STATE: REKT");           
            } else if (godmode) {
                GUIText (ref rect, style, "PLAYER STATE: GODMODE");           
            } else {
                GUIText (ref rect, style, "PLAYER STATE: ALIVE");           
            }

            if (StateSaver.COMBO != null) {
                GUIText (ref rect, style, StateSaver.COMBO.TOSTRING);           
            }

            GUIText (ref rect, style, "--------------------");
            GUIText (ref rect, style, StateSaver.STATSSTRING);           
        } 
    }

    /// <summary>
    /// Advances r.y before drawing, so even the first label sits 1.5 font sizes below the rect's
    /// starting y; longbreak uses 2 instead.
    /// </summary>
    private void GUIText (ref Rect r, GUIStyle s, string text, bool longbreak=false) {
        if (longbreak) {
            r.y += s.fontSize * 2;
        } else {
            r.y += s.fontSize * 1.5f;
        }
        GUI.Label (r, text, s);
    }

    /// <summary>
    /// Mixes color·(1−background)·original with background·camera color. With defaults that is an
    /// even 50/50 mix, and alpha is left at 1.
    /// </summary>
    public Color BlendWithBackground (Color color, float background = 0.5f, float original = 1f) {
        Color backcol = Camera.main.backgroundColor;
        float c = (1-background) * original;
        Color blend = new Color (color.r * c + backcol.r * background, color.g * c + backcol.g * background, color.b * c + backcol.b * background);
        return blend;
    }

    /// <summary>
    /// Same mix, but the color weight also shrinks by 30% of the value COLBOT.ColorIntensity
    /// returns for the background.
    /// </summary>
    public Color BlendWithBackgroundBalanced (Color color, float background = 0.5f) {
        Color backcol = Camera.main.backgroundColor;
        float backint = COLBOT.ColorIntensity (backcol);
        float c = (1-background) * (1-backint*0.3f);
        Color blend = new Color (color.r * c + backcol.r * background, color.g * c + backcol.g * background, color.b * c + backcol.b * background);
        return blend;
    }

    public static float BackgroundIntensity () {
        return COLBOT.ColorIntensity (Camera.main.backgroundColor);
    }

    /// <summary>
    /// Looks for an EnemyBrain on the object itself, then for one referenced by an EnemyHitbox on
    /// it, and returns null when neither exists.
    /// </summary>
    public static EnemyBrain EnemyIn (GameObject subject) {
        if (subject == null) return null;
        EnemyBrain enemy = subject.GetComponent<EnemyBrain>();
        if (enemy != null) return enemy;

        EnemyHitbox hitbox = subject.GetComponent<EnemyHitbox>();
        if (hitbox != null) {
            enemy = hitbox.enemy;
        }
        if (enemy != null) return enemy;
        return null;
    }

   
}
