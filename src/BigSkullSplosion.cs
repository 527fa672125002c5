/*
 * Plays a one-shot skull burst. The start clip runs once and hands to still, which switches to a
 * non-looping dying clip on the next frame, and the last frame of dying ends the effect.
 */
using UnityEngine;

public class BigSkullSplosion : MonoBehaviour {

	SCON scon;
	Particle particle;
	void Awake()
	{
		scon = GetComponentInChildren<SCON>();
		particle = GetComponent<Particle>();
		scon.AddAnimation("dying", 4, 15, true);
		scon.AddAnimation("still", 19, 6, true);
		scon.AddAnimation("start", 0, 5, false);
		scon.LOOPING = false;
	}
	
	void Update()
	{
		if (scon.ANIMNAME == "start" && scon.ONLASTFRAME)
			scon.LoadAnimation("still", true);
		else if (scon.ANIMNAME == "still")
		{
			scon.LoadAnimation("dying", false);
			scon.LOOPING = false;
		}
		else if (scon.ANIMNAME == "dying" && scon.ONLASTFRAME)
		{
			// Destroy(this) removes only this component, and only at the end of the frame, so
			// KillParticle still runs here.
			Destroy(this);
			particle.KillParticle();
		}
	}
	
}
