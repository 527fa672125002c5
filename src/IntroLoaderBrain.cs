/*
 * Keeps a single instance alive across scene loads, holding an intro prefab queued by SetIntro.
 * When the next level loads, it spawns that prefab at the main camera's position and passes on the
 * cantRemove flag to its CutsceneManager. It then clears the queue so the intro plays only once.
 * Clear drops a queued intro without spawning it.
 */
using UnityEngine;

public class IntroLoaderBrain : MonoBehaviour
{
    #region Variables
    public enum IntroLoaderNumber
    {
        sallyAndIkks
    }

    static IntroLoaderBrain inst;

    public GameObject introToShow;

    bool cantremove;
    #endregion

    #region Functions
    void Awake()
    {
        // Later copies destroy themselves, so only the first instance persists.
        if (inst == null)
        {
            inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
    void OnLevelWasLoaded(int i)
    {
        print("NEW LEVEL NEW DAY");
        if (introToShow != null)
        {
            GameObject clone = Instantiate(introToShow, Camera.main.transform.position, Quaternion.identity) as GameObject;
            introToShow = null;
            CutsceneManager man = clone.GetComponent<CutsceneManager>();
            man.cantRemove = cantremove;
        }
    }
    static public void Clear()
    {
        if (inst != null)
            inst.introToShow = null;
    }

    /// <summary>
    /// Uses inst directly, so an instance must already exist.
    /// </summary>
    static public void SetIntro(GameObject prefab, bool cantremove = false)
    {
        inst.introToShow = prefab;
        inst.cantremove = cantremove;
    }
    #endregion
}
