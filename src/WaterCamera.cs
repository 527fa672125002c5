/*
 * Each frame after other updates, keeps this object centred on the main camera and scaled to its
 * visible world area, and matches the water camera's position and orthographic size to it.
 */
using UnityEngine;

public class WaterCamera : MonoBehaviour
{

    public Camera waterCam;
    public Camera regularCam;




    void Start()
    {

    }

    void LateUpdate()
    {
        Vector2 CAMERA = regularCam.transform.position;

        transform.position = CAMERA;

        // World-space width and height of the visible area, from the screen corners of the regular
        // camera.
        Vector3 ratio = regularCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) - regularCam.ScreenToWorldPoint(Vector3.zero);

        transform.localScale = ratio;

        waterCam.orthographicSize = regularCam.orthographicSize;


        Vector3 backhere = CAMERA;
        backhere.z = -10;

        waterCam.transform.position = backhere;

    }


}
