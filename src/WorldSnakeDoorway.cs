/*
 * Turns a world snake into a level exit that swallows the player. Each unpaused, visible frame,
 * the head eases toward its start position, or toward startpos plus hideDir while allowEntry is
 * false. allowEntry is then set back to true, so other code must clear it every frame to keep the
 * snake hidden. Once the player touches the head, the door steps through idle, eating and
 * chilling. It fires OnEnter, freezes time for a cinematic, and pulls the player into the mouth
 * until its SCON reaches the last frame. After one more unscaled second it fires
 * OnLoadingNextLevel and loads a level once.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldSnakeDoorway : MonoBehaviour
{
		public bool customBody;

		public string leveltoload;
		public bool startNewGame;

		public WorldSnakeHead head;

		public bool allowEntry = false;
		SCON scon;
		SoundEffectsBank sfx;
		Player player;

		/// <summary>
		/// Only moves forward: idle to eating on contact, then eating to chilling once the player
		/// is hidden. Chilling ends in LoadLevel.
		/// </summary>
		public DoorState doorstate;

		Vector2 startpos;
		float walkthroughtimer;
		float talkTimer;
		bool onscreen;

		bool done = false;

		List<PhysicsObject> loot = new List<PhysicsObject> ();
		List<Vector2> suckdirs = new List<Vector2> ();
		bool checkedForLoot = false;
		Vector2 randomLootDir;
		float swallowTime = 0f;

		public float turnMod = 0.075f;

		/// <summary>
		/// Offset from startpos that the head retreats to while entry is refused; the default sits
		/// 25 units below.
		/// </summary>
		public Vector2 hideDir = Vector2.down * 25f;

		public event DoorEvents OnEnter;
		public event DoorEvents OnLoadingNextLevel;

		/// <summary>
		/// Chilling calls LoadLevel every frame after its timer passes, so this flag keeps the load
		/// to a single call.
		/// </summary>
		bool loaded = false;

		public bool resetDif = true;

		private void Start ()
		{
				head = GetComponent<WorldSnakeHead> ();
				scon = GetComponentInChildren<SCON> ();
				sfx = gameObject.AddComponent<SoundEffectsBank> ();
				doorstate = DoorState.idle;
				player = GameControls.player;

				onscreen = true;

				// CreateDownwardsBody extends from the head's last limb, so the head's limb list
				// must already hold one. It appends fifty downward limbs that curve by turnMod.
				if (!customBody) {
						head.CreateDownwardsBody (turnMod);
				}
				// Captured after the body is built; it is the anchor for every later
				// POSITIONTARGET.
				startpos = transform.position;
		}
	
		private void Update ()
		{
				if (!GameControls.god.gameispaused && SceneTransition.GAMEVISIBLE && onscreen) {
						// h is 0 while entry is allowed and 1 while refused, choosing startpos or
						// startpos + hideDir.
						float h = 0;
						if (allowEntry) {
								EatingPlayerBehaviour ();
						} else {
								h = 1;
						}

						// Uses scaled deltaTime, so once eating sets timeScale to 0 the head stops
						// where it is.
						head.POSITIONTARGET = Vector2.Lerp (head.POSITIONTARGET, startpos + (hideDir * h), 1.5f * Time.deltaTime);

						allowEntry = true;
				}
		}

		void TalkAboutMissingParts ()
		{
				talkTimer += Time.deltaTime;
				if (talkTimer > 2f && !GameControls.player.life.DEAD) {
						int random = Random.Range (0, 3);

						ParticleBank.SPAWN.SpeechBubble (scon, SpeechSubjectBubble.SpeechBubbleType.fruitQuestion);
						talkTimer = 0f;
				}
		
		}

		void LateUpdate ()
		{
				onscreen = true;
		}

		void EatingPlayerBehaviour ()
		{
				// Entry starts only from idle, when GameControls.OnPlayer(gameObject, 0.3f) is
				// true and the player is not WRECKED.
				if (doorstate == DoorState.idle && GameControls.OnPlayer (gameObject, 0.3f) && !player.WRECKED) {
						if (OnEnter != null) {
								OnEnter ();
						}
						doorstate = DoorState.eating;
						head.Swallow ();
						EatPlayer ();
				}
				// player drop
				if (doorstate == DoorState.eating) {
						// On the first eating frame timeScale is still above 0.1, so the
						// cinematic, the freeze and the sound happen once. Later frames see
						// timeScale 0 and take the else branch.
						if (Time.timeScale > 0.1f) {
								GameControls.StartCinematic ();
								Time.timeScale = 0;
								sfx.DoorwayEnter ();
						} else {
								EatPlayer ();
								// Waits until the game is unpaused and the SCON is on its last
								// frame, then shrinks the player to zero scale.
								if (!GameControls.god.gameispaused && scon.ONLASTFRAME) {
										player.transform.localScale = Vector2.zero;
										doorstate = DoorState.chilling;
								}
						}
				}

				if (doorstate == DoorState.chilling) {
						EatPlayer ();

						// Unscaled time is needed because timeScale is 0 here; the level loads
						// once more than 1 second has passed.
						walkthroughtimer += Time.unscaledDeltaTime;
						if (walkthroughtimer > 1.0f) {
								LoadLevel ();
						}
				}
		}

		void EatNearbyItems()
		{
				// The overlap search runs once. Root-level PhysicsObjects within 9 units, other
				// than CarryItems on an altar, go into loot, with a random drift stored at the
				// same index in suckdirs.
				if (!checkedForLoot) {
						Collider2D[] cols = Physics2D.OverlapCircleAll (transform.position, 9f, GameSettings.SETTINGS.pickupmask);
						foreach (Collider2D c in cols) {
								if (c.gameObject.transform.parent == null) {
										PhysicsObject p = c.gameObject.GetComponent<PhysicsObject> ();
										if (p != null) {
												CarryItem carr = p.GetComponent<CarryItem> ();
												if (carr == null || !carr.onAltar) {
														loot.Add (p);
														suckdirs.Add (Random.insideUnitCircle);
												}
										}
								}
						}
						print ("found " + loot.Count + " loot objects");

						checkedForLoot = true;
				}

				if (loot.Count > 0) {
						swallowTime += Time.unscaledDeltaTime * 1f;
						Vector2 ppos = GameControls.player.POSITION;

						for (int i = 0; i < loot.Count; i++) {
								// Destroyed items are removed from both lists together, and i
								// steps back so the next item is not skipped.
								if (loot [i] == null) {
										loot.RemoveAt (i);
										suckdirs.RemoveAt (i);
										i--;
										continue;
								}
								Vector2 lpos = loot [i].transform.position;
								// Within 0.3 of the player, items without a CarryItem are moved
								// under StateSaver.carryOverParent, deactivated and dimmed.
								// CarryItems are left as they are.
								if ((ppos - lpos).magnitude < 0.3f) {
										if (loot [i].GetComponent<CarryItem> () == null) {
												
												loot [i].transform.SetParent (StateSaver.carryOverParent, false);
												loot [i].gameObject.SetActive (false);

												LightCreator lc = loot [i].GetComponent<LightCreator> ();
												if (lc != null) {
														lc.Dim ();
												}
										}

								} else {
										// The pull grows with swallowTime: after 0.5 s it is 5
										// units/s toward the player, plus a drift that decays
										// toward zero at rate 12.
										Vector2 dir = (ppos - lpos).normalized * 10f * swallowTime;
										lpos += (dir + suckdirs [i]) * Time.unscaledDeltaTime;
										loot [i].transform.position = lpos;
										suckdirs [i] = Vector2.Lerp (suckdirs [i], Vector2.zero, 12f * Time.unscaledDeltaTime);
								}
						}
				}
		}

		/// <summary>
		/// Runs every eating and chilling frame. It draws the player 10 sorting layers behind the
		/// snake, turns its collider into a trigger, squashes it to 0.6 height and removes control.
		/// A swimming player and any held gun, backpack or head item are taken out of the water.
		/// </summary>
		void EatPlayer ()
		{
				player.scon.SetSortingLayers (scon.SortingLayer - 10);
				player.plat.circ.isTrigger = true;
				player.scon.SetScale (1f, 0.6f);
				player.scon.SetScaleTarget (1f, 0.6f);
				player.controllable = false;

				if (player.plat.swimming.INWATER) {
						player.plat.swimming.OutOfWater ();
						if (player.HASGUN) {
								player.gun.item.physics.water.OutOfWater ();
						}
						if (player.HASBACKPACK) {
								player.backpack.item.physics.water.OutOfWater ();
						}
						if (player.HASHEAD) {
								player.head.item.physics.water.OutOfWater ();
						}
				}

				// The mouth point is 0.16 below the door. The player closes 12·unscaledDeltaTime
				// of the gap per frame, about 20% at 60 fps.
				Vector2 p = transform.position + new Vector3 (0f, -0.16f, 0);
				player.transform.position = Vector3.Lerp (player.transform.position, p, 12 * Time.unscaledDeltaTime);
		}

		void LoadLevel ()
		{
				if (loaded) {
						return;
				}

				loaded = true;

				if (OnLoadingNextLevel != null) {
						OnLoadingNextLevel ();
				}

				// startNewGame takes priority. Otherwise a non-empty leveltoload other than "none"
				// loads as a special level, and anything else advances to the next level with
				// resetDif.
				if (startNewGame) {
						CurrentLevelCounter.StartNewGame (leveltoload, true);
				} else if (leveltoload.Length > 0 && leveltoload != "none") {
						CurrentLevelCounter.LoadSpecialLevel (leveltoload);
				} else {
						CurrentLevelCounter.LoadNextLevel (resetDif);
				}
		}

		public enum DoorState
		{
				idle,
				eating,
				chilling
		}

		public delegate void DoorEvents ();
}
