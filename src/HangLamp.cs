/*
 * Sets up a hanging lamp's idle animation and low sorting layer and plays its death sound, adding
 * its own sound bank at start.
 */
using UnityEngine;

public class HangLamp : MonoBehaviour {
	private LifeShit life;
	private SCON scon;

	private SoundEffectsBank sfx;

	private void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 57, 6, true);
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		life = GetComponent<LifeShit>();
		life.OnDeath += OnDeath;
		scon.SetSortingLayers(-1000, 1);

	}
	private void Update () {
	
	}
	private void OnDeath() {
		sfx.HanglampDeath();
	}
}
