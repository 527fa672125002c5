/*
 * Controls a Death figure in three stages. When the player comes within 9 units, it starts a
 * speech-bubble exchange driven by the shoot button. After that, it chases the player with
 * steadily rising speed. A catch within 1 unit sets CINEMATIC, slows time to 0.001 and loads the
 * next level one unscaled second later.
 */
using UnityEngine;

public class DeadSallyDeath : MonoBehaviour {

	Death d;

	bool triggered, caught, loadedlevel;
	float spd = 2, reactiondelay, loadleveldelay, convoTimer = 10, chasedelay = 0.75f;

	int convoindex;

	float responseDelay;
	bool hasresponded, didswear;

	// Use this for initialization
	void Start () {
		d = GetComponent<Death>();
	}
	
	// Update is called once per frame
	void Update () {

		// This check sits above the CINEMATIC return, so the level still loads after the catch has
		// set CINEMATIC. It counts unscaled time because timeScale is near zero.
		if(caught && !loadedlevel){
			loadleveldelay += Time.unscaledDeltaTime;
			Time.timeScale = 0.001f;
			if(loadleveldelay > 1){
				loadedlevel = true;
				CurrentLevelCounter.LoadNextLevel(true);
			}
		}

		if(GameControls.CINEMATIC) return;

		if(!triggered){
			if(GameControls.OnPlayer(transform.position, 9)){
				OnTrigger();
			}
		}else{
			if(Conversation()){
				ChasePlayer();
			}
		}
	}

	/// <summary>
	/// hasresponded true means Death has spoken and is waiting for a reply. A shoot press counts as
	/// a reply only then, and only while fewer than 3 replies have been made. Each reply sets
	/// Death's next delay to 0.5 × index: 0.5, 1.0, then 1.5 seconds. Death's line resets
	/// convoTimer to 3, and a reply resets it to 10. The method returns true, starting the chase,
	/// once Death has spoken after the third reply, or when convoTimer runs out.
	/// </summary>
	bool Conversation(){
		convoTimer -= Time.deltaTime;
		responseDelay -= Time.deltaTime;


		bool response = PlayerControls.ShootOnDown() && hasresponded && convoindex < 3;
		bool sayline = !hasresponded && responseDelay < 0;

		// A press that is not a valid reply shortens Death's wait by 0.5 seconds.
		if(PlayerControls.ShootOnDown() && !response){
			responseDelay -= 0.5f;
		}

		if(response){
			convoTimer = 10;
			convoindex ++;
			responseDelay = 0.5f * convoindex;
			hasresponded = false;
			GameControls.player.sfx.PlayerTalk();
			if(convoindex == 1) ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, SpeechSubjectBubble.SpeechBubbleType.oface);
			if(convoindex == 2) ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, SpeechSubjectBubble.SpeechBubbleType.question);
			if(convoindex == 3) ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, SpeechSubjectBubble.SpeechBubbleType.uface);

		}

		if(sayline){
			hasresponded = true;
			convoTimer = 3;
			d.Squish(0.8f, 1.2f);
			d.sfx.DeathTalk();
			if(convoindex == 1) ParticleBank.SPAWN.SpeechBubble(d.scon, SpeechSubjectBubble.SpeechBubbleType.dots);
			if(convoindex == 2) ParticleBank.SPAWN.SpeechBubble(d.scon, SpeechSubjectBubble.SpeechBubbleType.dots);
			if(convoindex == 3) ParticleBank.SPAWN.SpeechBubble(d.scon, SpeechSubjectBubble.SpeechBubbleType.dots);
		}

		return convoindex == 3 && hasresponded || convoTimer < 0;



	}

	void OnTrigger(){
		triggered = true;
		d.Squish(0.8f, 1.2f);
	}

	/// <summary>
	/// First waits 0.75 seconds and plays one talk sound. After that it lerps the body velocity
	/// toward the player at rate 6 per second, while speed grows by 4 per second from 2.
	/// </summary>
	void ChasePlayer(){

		if(!didswear){
			chasedelay -= Time.deltaTime;

			if(chasedelay < 0){
				d.Squish(0.8f, 1.2f);
				d.sfx.DeathTalk();
				didswear = true;
			}

		} else {

			Vector2 v = GameControls.player.POSITION - d.body.position;
			d.body.velocity = Vector2.Lerp(d.body.velocity,v.normalized * spd, 6 * Time.deltaTime);

			spd += Time.deltaTime * 4;

			if(!caught){
				float dist = v.magnitude;
				if(dist < 1){
					d.sfx.DeathBossLaugh();
					caught = true;
					GameControls.CINEMATIC = true;
				}
			}

		}

	}

}
