/*
 * Drives the main menu. It keeps the logo above the screen until the menu is active and a 0.5 s
 * delay has run out, then returns it to its saved height. It also relabels the new-game button
 * each frame. The start items are reset when the scene starts.
 */
using UnityEngine;

public class MainMenuStuff : MonoBehaviour {

    private Menu menu;
    private LogoContainer logo;
    private Vector2 logopos;

    private MenuFunctions func;

    private float delay;

    public Button newgamebtn;

    private bool loadingGame;
    private float loadingTime;

    private bool playedSound;
    private float sfxtimer;

    void Start() {
        func = GetComponent<MenuFunctions>();
        menu = GetComponent<Menu>();
        logo = FindObjectOfType<LogoContainer>();

        logopos = new Vector2(logo.x, logo.y);

        delay = 0.5f;

        PlayerItemSpawner.ResetStartItems();
    }

    void Update() {
        if (menu.active && delay < 0) {
            logo.y = logopos.y;
        }
        else {
            // 1.25 screen heights places the logo just above the top edge, so it slides in later.
            logo.y = 1.25f;
            // Counting stops at -1. A hidden menu does not push the value down without bound, and
            // a later show happens without delay.
            if (delay > -1) {
                delay -= Time.unscaledDeltaTime;
            }
        }

        menu.LocalizeButtons();

        if (newgamebtn != null) {
            newgamebtn.textKey = "new game";

            // The label becomes "start game" when skullhead is set.
            if(PlayerItemSpawner.inst.skullhead) {
                newgamebtn.textKey = "start game";
            }

            newgamebtn.SetTextLocalized(string.Empty, true);
        }
    }

    public void StartGame() {
        func.NewGame();
    }
}
