/*
 * Runs Death's small conversation state machine. It greets until the player lands, then waits in
 * Idle until the player has a head, shows a love thought bubble once and stays in GoodBye. Phrase
 * lists are filled in Start. Say shows a line on Death's sprite with a talk sound, and RanSen
 * picks one line from a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathSpeak : MonoBehaviour {

	Player player;
	Death death;

	SoundEffectsBank sfx;


	List<string> greetings, gonow, randomtalks;

	ConversationState state;
	enum ConversationState{
		Greet,
		Idle,
		GoodBye,
		Alone
	}
	void Start () {
		death = GetComponent<Death> ();
		player = GameControls.player;
		state = ConversationState.Greet;
		sfx = gameObject.AddComponent <SoundEffectsBank> ();
		LoadTalk ();
	}
	

	void Update () {
		switch (state) {
		case ConversationState.Greet:
			// The greeting lasts only until the player first stands on ground.
			if (player.plat.grounded)
				state = ConversationState.Idle;
			break;
		
		case ConversationState.Idle:
			if (player.HASHEAD) {
				ParticleBank.SPAWN.ThoughtBubble (death.scon, SpeechSubjectBubble.SpeechBubbleType.love);
				// Leaving Idle makes the thought bubble appear once.
				state = ConversationState.GoodBye;
			}
			break;
		case ConversationState.GoodBye:
			break;
		}

	}
	void Say(string s){
		SpeakingBrain.Say (s, death.scon);
		sfx.DeathTalk ();
	}

	string RanSen(List<string> variations){
		// Picks with equal odds. An empty list would make Range return 0 and the index throw.
		int r = Random.Range (0, variations.Count);
		return variations [r];
	}
	void LoadTalk(){
		// One line appears twice here, so RanSen picks it 2 times in 6.
		greetings = new List<string> (){"Hello...", "You lost your head.", "I'm disappointed in you.", "You should be more careful.", "What are you doing here?", "You should be more careful."};
		gonow = new List<string> (){"Go now.", "Good bye.", "Take care.", "Good luck.", "Good. Don't mess it up this time.", "Until next time."};
		randomtalks = new List<string> (){"Did you ever wonder why you have no eyes?", "It's kind of sad that you don't have a real head.", "Do you like my furcoat? It's made of kittens."};
	}
}
