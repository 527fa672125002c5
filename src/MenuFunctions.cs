/*
 * Holds the actions that menu buttons call. They forward to GameControls.god, StateSaver,
 * CurrentLevelCounter and settings. Most loading actions wipe the saved game state first.
 * EXITTOMENU is static so that code without a menu instance can also return to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuFunctions : MonoBehaviour {

    public GameObject statesaverPrefab;

    private MenuMainBrain menu;

    private void Start() {
        menu = GetComponent<MenuMainBrain>();
    }

    public void PauseGame() {
        GameControls.god.PauseGame();
    }

    public void ResumeGame() {
        StartCoroutine("DelayedResume");
    }

    /// <summary>
    /// Resuming is deferred to the end of the current frame instead of happening inside the button
    /// handler.
    /// </summary>
    private IEnumerator DelayedResume() {
        yield return new WaitForEndOfFrame();
        GameControls.god.ResumeGame();
    }

    public void RestartLevel() {
        StateSaver.WipeGame();
        GameControls.god.RestartLevel();
    }

    public void LoadLevel(string name) {
        StateSaver.WipeGame();
        GameControls.god.LoadLevel(name);
    }

    /// <summary>
    /// Wipes state before starting on the named level. StartGameOnLevel does the same without the
    /// wipe.
    /// </summary>
    public void LoadLevelNewGame(string name) {
        StateSaver.WipeGame();
        CurrentLevelCounter.StartMidGameOnLevel(name, false);
    }

    public void StartGameOnLevel(string name) {
        CurrentLevelCounter.StartMidGameOnLevel(name, false);
    }

    public void NewGame() {
        GameControls.god.NewGame();
    }

    public void RestartEntireGame() {
        PlayerItemSpawner.inst.UnlockBasics();
        GameControls.god.NewGame();
    }

    /// <summary>
    /// Clears the debug flag and the saved state, destroys any player object and clears the intro
    /// loader, then loads the scene "Menu".
    /// </summary>
    public static void EXITTOMENU() {
        DebugControls.controllingSally = false;
        StateSaver.WipeGame();
        Player p = FindObjectOfType<Player>();
        if (p != null) { Destroy(p.gameObject); }
        IntroLoaderBrain.Clear();
        GameControls.god.LoadMainMenu("Menu");
    }

    public void ExitToMenu() {
        EXITTOMENU();
    }

    public void QuitApplication() {
        GameControls.god.ExitGame();
    }

    public void SetScreenshake(Toggle tog) {
        GameSettings.SETTINGS.screenshake = tog.isOn;
    }

    public void SaveSettings() {
        GameSettings.SETTINGS.SaveSettings();
    }

    public void RestartGame() {
        // The ScoreMenu is looked up before the player is dropped. QuickRestart runs only if one
        // exists.
        ScoreMenu sm = FindObjectOfType<ScoreMenu>();
        GameControls.DropPlayer(Vector2.zero, false, true);

        if(sm != null) {
            sm.QuickRestart();
        }
    }
}
