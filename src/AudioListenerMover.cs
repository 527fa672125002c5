/*
 * Keeps this object at the player's position each frame, or at the main camera's position whenever
 * there is no player.
 */
using UnityEngine;

public class AudioListenerMover : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
		Vector2 pos = Camera.main.transform.position;

		if (GameControls.player != null)
		{
			Vector2 opos = GameControls.player.POSITION;
			transform.position = opos;
		}
		else
		{
			transform.position = pos;
		}
	}
}
