/*
 * On the first Update, unlocks showcase items, maps a random index to a level name and starts a
 * new game; loaded stops this from repeating.
 */
using UnityEngine;

public class RandomLevelScene : MonoBehaviour {

	bool loaded;

	void Update()
	{
		if(loaded == false)
		{
            PlayerItemSpawner.inst.UnlockShowcaseItems();

            string levelname = "Cave";

			// The integer Range excludes its maximum; any index outside 0–3 keeps "Cave".
			int rand = Random.Range(0, GameSettings.SHOWCASELEVELS);

			if(rand == 0)
			{
				levelname = "Cave";
			}
			if(rand == 1)
			{
				levelname = "RobotLands";
			}
            if (rand == 2)
            {
                levelname = "DownWorld";
            }
            if (rand == 3)
            {
                levelname = "FartWorld";
            }

            CurrentLevelCounter.StartNewGame(levelname,true);
            loaded = true;
		}
	}
}
