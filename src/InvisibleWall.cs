/*
 * While an object named "player" touches this one, every surface of the DevLevel is shifted each
 * frame against the player's facing at the player's move speed.
 */
using UnityEngine;

public class InvisibleWall : MonoBehaviour {

    DevLevel level;

	// Use this for initialization
	void Start () {
        level = FindObjectOfType<DevLevel>();
	}
	
	// Update is called once per frame
	void Update () {
        if (player != null)
        {
            // Zero while the player stands still, so surfaces move only during walking; their line
            // visuals get the same offset.
            float f = (player.plat.moving) ? -player.plat.LOOKDIR : 0;
            var dir = new Vector2(f, 0) * player.plat.movespeed * Time.deltaTime;
            foreach (var s in level.surfaces)
            {
                Vector2 moveforward = s.transform.position;
                moveforward += dir;
                s.transform.position = moveforward;

                s.visuals.MoveLines(dir);
            }
        }
	}

    Player player;

    void OnCollisionEnter2D(Collision2D c)
    {
        print("enter!");
        if (c.gameObject.name == "player")
        {
            player = c.gameObject.GetComponent<Player>();
        }
    }

    void OnCollisionExit2D(Collision2D c)
    {
        print("exit!");
        // Any exit clears the reference and stops the shifting.
        player = null;
    }
}
