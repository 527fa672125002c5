using UnityEngine;

public class ScoreScreen : MonoBehaviour {
	StateSaver stats;
	bool playerdead;	
	bool gotup;
	float delay;
	
		
	void Start () {		
	}
	
	
	/// <summary>
	/// A new scene resets the flags so the score menu can open again on the next death.
	/// </summary>
	void OnLevelWasLoaded(int i)
	{
		playerdead = false;
		gotup = false;
	}
	
	void Update()
	{
		
		// gotup records that the player stood at least once in this scene, and the delay restarts
		// while alive.
		if(!GameControls.player.WRECKED)
		{
			gotup = true;
			delay = 0;
		}

		if(!Player.ANKHED && !playerdead && GameControls.player.life.DEAD)
		{
			// Death must last about 0.1 s before the menu opens.
			if(delay < .1f)
			{
				delay += Time.deltaTime;
			}
			else
			{
				string scenename = Application.loadedLevelName;
				// DeadLand never opens the score menu; LimboMerchant opens it only after the
				// player has stood up.
				if(scenename == "DeadLand")
				{
				}				
				else if(scenename == "LimboMerchant")
				{
					if(gotup)
					{
						OnDeath();
					}
				}
				else
				{
					OnDeath();
				}
			}
		}
	}

	void OnDeath()
	{
		playerdead = true;
		ScoreMenu sm = FindObjectOfType<ScoreMenu>();		
		sm.OnDeath();
	}
}
