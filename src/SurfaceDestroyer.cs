/*
 * DestroyDarkSurfaces destroys each SurfaceVisuals whose LIT is false, together with the game
 * object of its sb field. Start and Update are empty.
 */
using UnityEngine;

public class SurfaceDestroyer : MonoBehaviour
{
    void Start()
    {


    }


    void Update()
    {

    }

    void DestroyDarkSurfaces()
    {
        SurfaceVisuals[] lines = FindObjectsOfType<SurfaceVisuals>();

        for (int i = 0, j = lines.Length; i < j; i++)
        {
            if (!lines[i].LIT)
            {
                Destroy(lines[i].gameObject);
                Destroy(lines[i].sb.gameObject);
            }
        }
    }
}
