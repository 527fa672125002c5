/*
 * Chooses a random tile set when the menu scene starts.
 */
using UnityEngine;

public class MainMenuScreen : MonoBehaviour {
	void Start () {
        LevelSettings.RandomTileSet();
	}
}
