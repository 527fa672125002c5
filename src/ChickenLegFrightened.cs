/*
 * Drives an enemy from keys and a gamepad. f, g and the RightHori axis move it sideways, h or the
 * left shoulder sets speed 8 with an exclamation mark, and j or the trigger sets speed 4 with a
 * question mark.
 */
using UnityEngine;

public class ChickenLegFrightened : MonoBehaviour {
	
	EnemyBrain enemy;
	PlatformerBrain plat;
	SCON scon;
	
	void Start()
	{
		enemy = GetComponent<EnemyBrain>();
		plat = GetComponent<PlatformerBrain>();
		scon = GetComponentInChildren<SCON>();
	}
	
	bool running;
	
	void Update()
	{
		Vector2 move = Vector2.zero;
		
		if (Input.GetKey("f")) move.x --;
		if (Input.GetKey("g")) move.x ++;
		
		move.x += Input.GetAxis("RightHori");
		
		enemy.Move(move);
		
		if (Input.GetKeyDown("h") || Input.GetButtonDown("LeftShoulderButton"))
		{
			plat.movespeed = 8;
			ParticleBank.SPAWN.ExclamationPoint(scon, 15);
		}
		
		if (Input.GetKeyDown("j") || Input.GetAxis("Trigger") < 0.3f)
		{
			// running limits the speed change and the question mark to the first frame the
			// condition holds.
			if (!running)
			{
				plat.movespeed = 4;
				ParticleBank.SPAWN.QuestionMark(scon, 15);
			}
			
			running = true;
		}
		else
			running = false;
				
	}
	
}
