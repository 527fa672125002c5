/*
 * Gates a sibling doorway: while idle, entry needs zero ENEMIESALIVE or alwaysAllow, and a WRECKED
 * or dead player blocks it. Setup must run before Update.
 */
using UnityEngine;

public class WorldSnakeSpecial : MonoBehaviour
{
		public bool alwaysAllow;
		WorldSnakeDoorway door;

		void Start ()
		{
		}

		void Update ()
		{
				if (door.doorstate == WorldSnakeDoorway.DoorState.idle) {
						door.allowEntry = (GameControls.ENEMIESALIVE == 0) || alwaysAllow;
				}

				//never enter
				if (GameControls.player.WRECKED || GameControls.player.life.DEAD) {
						door.allowEntry = false;
				}
		}

		public void Setup (string levelToLoad)
		{
				door = GetComponent<WorldSnakeDoorway> ();
				door.leveltoload = levelToLoad;
				door.startNewGame = false;
		}
}
