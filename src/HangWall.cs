/*
 * Each frame, points a horizontal surface normal on this object's SurfaceBrain toward whichever
 * side the player is on, and copies this object's position and z rotation into it. Until a Player
 * is found, the frame only searches for one.
 */
using UnityEngine;

public class HangWall : MonoBehaviour
{


    SurfaceBrain surf;
    Player player;


	// Use this for initialization
	void Start ()
    {
        surf = GetComponent<SurfaceBrain>();	
	}
	
	// Update is called once per frame
	void Update ()
    {

        if(player == null)
        {
            player = FindObjectOfType<Player>();
        }
        else
        {

            Vector2 myMessage = transform.position;

            Vector2 toplayer = player.POSITION - myMessage;

            toplayer.Normalize();

            surf.surfacenormal = toplayer;

            surf.start = myMessage;

            if(myMessage.x < player.POSITION.x)
            {
                surf.normal = new Vector2(1, 0);
            }
            else
            {
                surf.normal = new Vector2(-1, 0);
            }



            // This replaces the normalized direction stored a few lines up, so surfacenormal ends
            // as the horizontal unit vector (1,0) or (-1,0).
            surf.surfacenormal = surf.normal;

            surf.collisionRotation = gameObject.transform.rotation.eulerAngles.z;
        }

	}
}
