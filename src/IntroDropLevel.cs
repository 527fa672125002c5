/*
 * Runs the opening scene: three tall rooms under a starry sky, with the player dropped in wrecked
 * and unable to get up. Update follows Sally's inspection as a timed series of speech bubbles: a
 * question first, then maybe-love after talkDelay, and a happy bubble on the kiss. The kiss lets
 * the player stand, and walking past x = 50 while standing moves to the "Intro" scene.
 */
using UnityEngine;

public class IntroDropLevel : MonoBehaviour {
	
	private SallySmallBehaviour sally;
	private LevelGenHelper gen;
	private Player player;
	private PlayerControls pc;
	private bool gotKiss;
	private bool asked;
	private bool inspected;
	private float inspectTime;
	private float talkDelay = 2f;

	void Start () {
		sally = FindObjectOfType<SallySmallBehaviour>();
		gen = GetComponent<LevelGenHelper>();
		int y = 30;
		int height = 30;
		gen.CHUNK.Room(10, height, false);
		// The middle room is raised 2 units and the last one lowered back.
		gen.CHUNK.Step(0, 2);
		gen.CHUNK.Room(8, height, false);
		gen.CHUNK.Step(0, -2);
		gen.CHUNK.Room(12, height, false);
		gen.CHUNK.GenerateLevel(0.7f);
		
		for(int i=0; i<100; i++) {
			gen.SpawnInAir(gen.DRESS.twinklestar, 666, false);
		}
		gen.LoadMusic(23);
		player = FindObjectOfType<Player>();
		// The player starts at (10, 12), 40% of the room height.
		player.transform.position = new Vector3(10f, height*0.4f);
		player.GetWrecked(0f, true);
		pc = player.GetComponent<PlayerControls>();
		pc.canGetUp = false;
	}
	
	void Update () {
		if(sally.INSPECTING) {
			if(!inspected) {
				WhatIsThat();
			}
			if(!asked) {
				AskForLove();
			}
			// inspectTime grows after these checks, so each threshold is tested against the
			// previous frame's total.
			if(!gotKiss) {
				Kiss();
			}
			inspectTime += Time.deltaTime;
		}
		float playerDistance = (player.transform.position - sally.transform.position).magnitude;
		// Jumping within 4 units of Sally triggers the kiss even when she is not inspecting.
		if(player.plat.jumping && playerDistance < 4f) {
			Kiss();
		}
		// Past x = 50 the player is allowed up no matter what happened, but the scene changes only
		// once the player is no longer wrecked.
		if(player.POSITION.x > 50f) {
			pc.canGetUp = true;
			if(!player.WRECKED) {
				SceneTransition.To("Intro");
			}
		}
	}
	private void WhatIsThat() {
		ParticleBank.SPAWN.SpeechBubble(sally.scon, SpeechSubjectBubble.SpeechBubbleType.question);
		inspected = true;
	}
	private void AskForLove() {
		if(inspectTime > talkDelay) {
			ParticleBank.SPAWN.SpeechBubble(sally.scon, SpeechSubjectBubble.SpeechBubbleType.maybelove);
			asked = true;
		}
	}
	private void Kiss() {
		if(!gotKiss) {
			// The kiss comes from a jump or after twice talkDelay (4 seconds) of inspection.
			// Setting asked also stops the maybe-love bubble if the kiss comes first.
			if(player.plat.jumping || inspectTime > talkDelay * 2f) {
				ParticleBank.SPAWN.SpeechBubble(sally.scon, SpeechSubjectBubble.SpeechBubbleType.happy);
				pc.canGetUp = true;
				asked = true;
				gotKiss = true;
			}
		}
	}
}
