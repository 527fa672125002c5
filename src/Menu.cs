/*
 * A vertical menu controller that collects its child Buttons and, while it is active under pause
 * or is the score menu, turns stick and button input into selection moves, presses and value
 * changes. Each action gets a matching sound. Selection wraps around and skips unselectable
 * entries. Cancel pauses the game, resumes it, or presses a "back" entry. SwitchMenu deactivates
 * every Menu at the end of the frame before activating the target. A menu that is active at Start
 * counts as the main menu and becomes active again whenever the game is unpaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired.Demos;

[ExecuteInEditMode]
public class Menu : MonoBehaviour
{
    public delegate void MenuEvent();
    /// <summary>
    /// Buttons subscribe their SetTextLocalized here in their Start.
    /// </summary>
    public MenuEvent OnUpdateLabels;
    public MenuEvent OnActivated;
    /// <summary>
    /// Set from active in Start; Update copies it back into active while unpaused, so submenus
    /// close and the main menu returns.
    /// </summary>
    bool mainMenu = false;
    public int selectedIndex;
    public bool active;
    CanvasRenderer ren;
    public Button[] buttons;
    public float alpha = 0f;
    public RectTransform rect;
    public SoundEffectsBank sfx;
    /// <summary>
    /// Labels are first refreshed on the first Update, after the buttons' Start methods have
    /// subscribed to OnUpdateLabels.
    /// </summary>
    bool updatedLabels = false;
    Vector2 dir;
    /// <summary>
    /// Previous frame's stick input, compared with dir for edge-triggered moves.
    /// </summary>
    Vector2 oldDir;
    /// <summary>
    /// When true, the next sound first hooks the LogoLetters up to this menu's sound bank; Start
    /// and Activate set it again.
    /// </summary>
    bool makeLettersListen = false;
    /// <summary>
    /// Stick threshold for the edge tests, on each axis.
    /// </summary>
    float tresh = 0.5f;

    /// <summary>
    /// Decides whether SelectSFX plays the select sound or the denied sound; it is reset to true on
    /// every Controls call.
    /// </summary>
    public bool clickpermitted;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        ren = GetComponent<CanvasRenderer>();
        sfx = GetComponent<SoundEffectsBank>();
        if (sfx == null)
        {
            sfx = gameObject.AddComponent<SoundEffectsBank>();
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        FindButtons();
        makeLettersListen = true;
        alpha = 0f;
        if (active)
        {
            mainMenu = true;
        }
    }

    public void LocalizeButtons()
    {
        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == null)
                {
                    print("There's a null button???");
                }
                else
                {
                    buttons[i].SetTextLocalized("", true);
                }
            }
        }
    }

    bool SHOWINGSCORE
    {
        get
        {
            return ScoreMenu.ScoreShowing && ScoreMenu.ThisIsScoreMenu(this);
        }

    }

    public bool MENU_ACTIVE
    {
        get
        {
            // Parsed as (PAUSED && active) || SHOWINGSCORE, so a score menu counts as active even
            // when the game is not paused.
            return GameControls.PAUSED && active || SHOWINGSCORE;
        }
    }
    void Update()
    {
        if (!GameControls.PAUSED)
        {
            active = mainMenu;
        }
        if (!updatedLabels)
        {
            updatedLabels = true;
            UpdateLabels();
        }
        if (MENU_ACTIVE)
        {
            // SELECTED indexes buttons without bounds checks, so input is read only when at least
            // one button exists.
            if (buttons.Length > 0)
            {
                Controls();
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (i == selectedIndex)
                    {
                        // Runs every frame, but Button raises its selection events only on
                        // changes.
                        buttons[i].SetSelected(true);
                    }
                    else
                    {
                        buttons[i].SetSelected(false);
                    }
                }
            }
            alpha = 1f;
        }
        else
        {
            alpha = 0f;
        }
        ren.SetColor(new Color(alpha, alpha, 0f));
        if (!SHOWINGSCORE)
        {
            if (active)
            {
                HandlePausing();
            }
            else
            {
                // An inactive menu returns to its first entry, so it reopens at the top.
                selectedIndex = 0;
            }
        }
    }

    public void FindButtons(float startheight = 1)
    {
        buttons = GetComponentsInChildren<Button>();
        float buttonHeight = 45.75f * startheight;
        // The menu is shifted by half a button height per active child, starting one height down.
        // For example, four active children give -45.75 + 4 × 22.875 = 45.75.
        float h = -buttonHeight;

        foreach (Button b in buttons)
        {
            if (b.gameObject.activeInHierarchy)
            {
                h += buttonHeight * 0.5f;
            }
            b.SetMenu(this);
        }
        rect = GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, h);
    }

    public void UpdateLabels()
    {
        if (OnUpdateLabels != null)
        {
            OnUpdateLabels();
        }
    }

    Button SELECTED
    {
        get
        {
            return buttons[selectedIndex];
        }
    }

    void Controls()
    {
        dir = PlayerControls.StickInput(false);

        bool playedsfx = false;

        // Caps the search at one step per button, so a menu where every entry is unselectable
        // still stops.
        int triesleft = buttons.Length;
        if (DirUp() || DirDown())
        {
            // Each pass moves one step in the same direction and wraps the ends. For example, with
            // three buttons, pressing up from 0 gives 2; if 2 is unselectable, the next pass lands
            // on 1.
            do
            {
                if (DirUp())
                {
                    selectedIndex--;
                    playedsfx = true;
                }
                if (DirDown())
                {
                    selectedIndex++;
                    playedsfx = true;
                }
                if (selectedIndex < 0)
                {
                    selectedIndex = buttons.Length - 1;
                }
                if (selectedIndex >= buttons.Length)
                {
                    selectedIndex = 0;
                }
                triesleft--;
            }
            while (triesleft > 0 && !buttons[selectedIndex].selectable);
            if (playedsfx)
            {
                ClickSFX();
            }
        }

        clickpermitted = true;
        if (Confirm())
        {
            // A false result means the entry takes left/right values, so clickpermitted is cleared
            // and the denied sound plays.
            if (SELECTED.GetPressed())
            {
                SelectSFX();
            }
            else
            {
                clickpermitted = false;
                SelectSFX();
            }
        }

        if (DirLeft())
        {
            // DirLeft fires on a rise past +tresh and passes -1; DirRight fires on a fall past
            // -tresh and passes +1. If the entry has no value listener, the denied sound plays.
            if (SELECTED.ChangeValue(-1))
            {
                DecreaseSFX();
            }
            else {
                clickpermitted = false;
                SelectSFX();
            }
        }
        if (DirRight())
        {
            if (SELECTED.ChangeValue(1))
            {
                IncreaseSFX();
            }
            else
            {
                clickpermitted = false;
                SelectSFX();
            }
        }

        // Saved after all the tests so that each edge fires only on the frame the threshold is
        // crossed.
        oldDir = dir;
    }

    void HandlePausing()
    {
        if (Cancel())
        {
            if (GameControls.PAUSED)
            {
                // While paused, cancel acts as back if there is a "back" entry; otherwise it
                // resumes the game when pausing is permitted.
                bool foundButton = FindAndPressBackButton();
                if (!foundButton && GameControls.god.canpause)
                {
                    GameControls.god.ResumeGame();
                }
            }
            else if (GameControls.god.canpause)
            {
                // Pausing is refused during a hiding transition.
                if (SceneTransition.GAMEHIDING) { return; }
                GameControls.god.PauseGame();
                sfx.MenuClick();
                // Forces the labels to refresh, because the language may have changed since they
                // were last shown.
                LocalizeButtons();
            }
        }

        // Reload pressed while paused also triggers the back entry.
        if (GameControls.PAUSED && PlayerControls.ReloadOnDown(true))
        {
            FindAndPressBackButton();
        }
    }

    /// <summary>
    /// Presses the first entry whose textKey is "back" and reports whether one was found.
    /// </summary>
    bool FindAndPressBackButton()
    {
        foreach (Button b in buttons)
        {
            if (b.textKey == "back")
            {
                b.GetPressed();
                return true;
            }
        }
        return false;
    }


    bool DirUp()
    {
        // True only on the frame the axis crosses the threshold. With tresh 0.5, oldDir.y 0.3 and
        // dir.y 0.7 it is true; on the next frame, with both at 0.7, it is false.
        return dir.y >= tresh && oldDir.y < tresh;
    }
    bool DirDown()
    {
        return dir.y <= -tresh && oldDir.y > -tresh;
    }
    bool DirLeft()
    {
        return dir.x >= tresh && oldDir.x < tresh;
    }
    bool DirRight()
    {
        return dir.x <= -tresh && oldDir.x > -tresh;
    }
    bool Confirm()
    {
        return PlayerControls.ConfirmOnDown();
    }
    bool Cancel()
    {
        // Parsed as CancelOnDown() || (ShootOnDown(false) && PAUSED), so shoot counts as cancel
        // only while paused.
        return PlayerControls.CancelOnDown() || PlayerControls.ShootOnDown(false) && GameControls.PAUSED;
    }

    void Activate()
    {
        UpdateLabels();
        makeLettersListen = true;
        active = true;
        if (OnActivated != null)
        {
            OnActivated();
        }
    }
    void Deactivate()
    {
        active = false;
    }

    public void SwitchMenu(Menu newmenu)
    {
        // This menu is turned off at once so that it ignores input for the rest of the frame; the
        // coroutine is started by its method name.
        Deactivate();
        StartCoroutine("DelayedSwitchMenu", newmenu);
    }

    IEnumerator DelayedSwitchMenu(Menu m)
    {
        // Waiting until the end of the frame keeps other menus' Updates in this frame from acting
        // on the switch. Every Menu is then deactivated, and only the target is activated, with
        // its labels refreshed.
        yield return new WaitForEndOfFrame();
        print("switching menu to: " + m.name);
        Menu[] allmenus = FindObjectsOfType<Menu>();
        foreach (Menu om in allmenus)
        {
            om.Deactivate();
        }
        m.Activate();
    }

    void MakeLettersListen()
    {
        if (makeLettersListen)
        {
            // Done once per flag set, on the first sound played, and only for LogoLetters marked
            // as letters that have a sound reactor.
            LogoLetter[] letts = FindObjectsOfType<LogoLetter>();
            foreach (LogoLetter l in letts)
            {
                if (l.letter && l.sr != null)
                {
                    l.sr.ListenTo(sfx);
                }
            }
            makeLettersListen = false;
        }
    }

    void SelectSFX()
    {
        MakeLettersListen();
        if (clickpermitted)
        {
            sfx.MenuSelect();
        }
        else
        {
            sfx.MenuDenied();
        }
    }

    /// <summary>
    /// Click, increase and decrease currently all play the same MenuClick sound.
    /// </summary>
    void ClickSFX()
    {
        MakeLettersListen();
        sfx.MenuClick();
    }

    void IncreaseSFX()
    {
        MakeLettersListen();
        sfx.MenuClick();
    }

    void DecreaseSFX()
    {
        MakeLettersListen();
        sfx.MenuClick();
    }
}
