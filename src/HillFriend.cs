/*
 * Drives a friendly character that idles and wanders near its spawn point and talks when the
 * player comes close. A behaviour timer picks a new state every 1.5 to 3 seconds: the character
 * either turns or starts walking, and turns back once it has strayed more than 4 units in its
 * walking direction. Near the player it stops, faces them and says one random greeting, which also
 * starts a two-line closing message.
 */
using UnityEngine;

public class HillFriend : MonoBehaviour {

	FriendBehaviour behaviour;
	enum FriendBehaviour { idle, walking, following, onplayer }

	public SCON scon;
	Vector2 startpos;
	PlatformerBrain plat;
	LifeShit life;

	bool spoke;

	// Use this for initialization
	void Start () {
		life = GetComponent<LifeShit>();
		plat = GetComponent<PlatformerBrain>();
		scon = GetComponentInChildren<SCON>();
		scon.SetupScon("bigsprites2", -200, 1, 6, 2,1);
		scon.AddAnimation("run", 50, 2, true);
		scon.AddAnimation("idle", 50, 6, true);
		scon.SetSpritePositions(new Vector2(0, 0.52f));
		startpos = transform.position;
		Turn();
		behaviourtimer = new Cooldown(1, false);
	}

	Cooldown behaviourtimer;
	float endlinetimer = -1;

	// Update is called once per frame
	void Update () {
		// SayStuff sets this to 6, so the first line comes 3 seconds later and the second after 3
		// more; -1 means no message is pending.
		if(endlinetimer >= 3) {
			endlinetimer -= Time.deltaTime;
			if(endlinetimer < 3) {
				SpeakingBrain.Say("That's all this demo\nhas to offer...", scon);
			}
		} else if(endlinetimer >= 0) {
			endlinetimer -= Time.deltaTime;
			if(endlinetimer < 0) {
				SpeakingBrain.Say("Thanks for playing!", scon);
			}
		}


		behaviourtimer.Count();
		if(behaviourtimer.DONE) {

			spoke = false;
			
			float chance = Random.Range(0f, 100f);
			if(behaviour == FriendBehaviour.idle) {
				if(chance < 20) Turn();
				else behaviour = FriendBehaviour.walking;

				// Positive means walking away from the start; for example, walkdir 1 at 5 units
				// past startpos gives 5 > 4, so it turns to -1 and idles.
				if(walkdir * (plat.POSITION.x - startpos.x) > 4) {
					Turn(walkdir * -1);
					behaviour = FriendBehaviour.idle;
				}
			} else {
				behaviour = FriendBehaviour.idle;
			}
			behaviourtimer.Reset(Random.Range(1.5f, 3f));
		}

		if(GameControls.OnPlayer(gameObject, 2)) {
			if(!spoke) {
				spoke = true;
				SayStuff();
			}
			behaviour = FriendBehaviour.onplayer;
			behaviourtimer.Reset(-1);

			int pdir = 1;
			if(plat.POSITION.x > GameControls.player.POSITION.x) pdir = -1;
			Turn(pdir);
		}

		if(behaviour == FriendBehaviour.idle || behaviour == FriendBehaviour.onplayer) {
			plat.Move(0, false);
			scon.LoadAnimation("idle", true);
		}
		if(behaviour == FriendBehaviour.walking) {
			plat.Move(walkdir, false);
			scon.LoadAnimation("run", true);
		}

	}

	float walkdir;

	void Turn(float dir) {
		// Comparing rounded values means an unchanged direction does not replay the turn; a new
		// direction starts 1.25 wide and eases back to normal scale.
		if(Mathf.RoundToInt(walkdir) != Mathf.RoundToInt(dir)) {
			walkdir = dir;
			scon.SetScale(walkdir * 1.25f, 1, -1);
			scon.SetScaleTarget(walkdir, 1, -1);
		}
	}

	void Turn() {
		// The integer range excludes 100, so a right turn comes from 49 of the 100 values.
		Turn(Random.Range(0, 100) > 50 ? 1 : -1);
	}

	void SayStuff() {

		// Each value from 0 to 4 matches exactly one of the five lines below.
		int choice = Random.Range(0, 5);

		int s = 0;
		if(s == choice) SpeakingBrain.Say("Hello, welcome back!", scon);
		s++;
		if(s == choice) SpeakingBrain.Say("I've missed you, \nwhere have you been?", scon);
		s++;
		if(s == choice) SpeakingBrain.Say("Hey there!", scon);
		s++;
		if(s == choice) SpeakingBrain.Say("This is it.\nThere's nothing more to see.", scon);
		s++;
		if(s == choice) SpeakingBrain.Say("Welcome back!", scon);
		s++;
		endlinetimer = 6;
	}

}
