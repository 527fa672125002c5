/*
 * Accumulates time only while the player has a head. After more than five such seconds, it starts
 * a new game with the intro prefab, once.
 */
using UnityEngine;

public class SallyTreeMeetingBrain : MonoBehaviour {

	private float timer;
	private bool loadedLevel;

	public GameObject introPrefab;

	void Start () {
	
	}

	void Update () {
		if (loadedLevel){
			return;
		}

		if (GameControls.player.HASHEAD){
			timer += Time.deltaTime;
		}
		if (timer > 5){
			CurrentLevelCounter.StartNewGame("none", false);
			loadedLevel = true;
			IntroLoaderBrain.SetIntro(introPrefab, false);
		}
	}
}
