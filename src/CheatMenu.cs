/*
 * Binds up to three optional buttons: one unlocks all gear through PlayerItemSpawner, one toggles
 * showcase mode, and one cycles how many areas the showcase level pool includes. Each settings
 * change is saved through GameSettings, and SetText then rebuilds the button labels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheatMenu : MonoBehaviour {

    public Button unlockbutton;
    public Button gamescombutton;
    public Button levelpoolbutton;
    Menu menu;
    GameSettings set;
    // Use this for initialization
    void Start () {
        menu = GetComponent<Menu>();
        set = GameSettings.SETTINGS;
        if (unlockbutton != null)
        {
            unlockbutton.onPressed.AddListener(UnlockItems);
        }
        if (gamescombutton != null)
        {
            gamescombutton.onPressed.AddListener(Gamescom);
        }
        if (levelpoolbutton != null)
        {
            levelpoolbutton.onPressed.AddListener(GamescomLevels);
        }
        SetText();
    }

    void UnlockItems () {
        // Goes through the shared PlayerItemSpawner instance, so PlayerItemSpawner.inst must exist
        // when the button is pressed.
        PlayerItemSpawner.inst.UnlockEverything();
    }
    void LockItems()
    {
        PlayerItemSpawner.inst.UnlockBasics();
    }

    void Screenshake ()
    {
        set.screenshake = !set.screenshake;
        set.SaveSettings();
        SetText();
        CAM.SHAKE(1);
    }

    void SetText ()
    {
        string mytext = Language.Get("screenshake") + " : ";
        if (GameSettings.SHOWCASING)
        {
            mytext = "Start on random level";
        }
        else
        {
            mytext = "Start from beginning";
        }
        if (gamescombutton != null)
        {
            gamescombutton.SetText(mytext);
        }
        // unlockbutton and levelpoolbutton are null-checked here as in Start.
        if (unlockbutton != null)
        {
            unlockbutton.SetText("Unlock all gear (only works in normal game mode)");
        }

        // The pool label grows with showcaselevels: 1 gives "Cave", 3 gives "Cave, Robotlands,
        // Downworld", and 4 adds Deathworld.
        string text = "Cave";
        if (GameSettings.SETTINGS.showcaselevels >= 2)
        {
            text += ", Robotlands";
        }
        if (GameSettings.SETTINGS.showcaselevels >= 3)
        {
            text += ", Downworld";
        }
        if (GameSettings.SETTINGS.showcaselevels >= 4)
        {
            text += ", Deathworld";
        }


        // Outside showcase mode the pool button shows "Normal gamemode" instead of the area list.
        if (levelpoolbutton != null && GameSettings.SHOWCASING)
        {
            levelpoolbutton.SetText("Levels pool: " +text);
        }
        else if (levelpoolbutton != null)
        {
            levelpoolbutton.SetText("Normal gamemode");
        }

    }

    public void Gamescom()
    {
        // Flips the flag from the current SHOWCASING value and saves it at once, before the labels
        // are refreshed.
        GameSettings.SETTINGS.showcasing = !GameSettings.SHOWCASING;
        set.SaveSettings();
        SetText();
    }


    public void GamescomLevels()
    {
        GameSettings.SETTINGS.showcaselevels += 1;
        // Cycles through 1 to 4: after 4 the increment gives 5, which wraps back to 1.
        if (GameSettings.SETTINGS.showcaselevels > 4) {
            GameSettings.SETTINGS.showcaselevels = 1; }
        set.SaveSettings();
        SetText();
    }
}
