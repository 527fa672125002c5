/*
 * Shows a row of logos on the splash scene after a 1.5 second pause. Each logo is held for 7
 * unscaled seconds or skipped by any key. The captions follow the current logo index, and each
 * logo moves to one of three heights depending on whether it comes before, at or after that index.
 * A key press past the last logo clears the text and fades a sprite in over 2.5 s, then loads the
 * menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    public LogoContainer[] logos;

    float timer;
    float delay;
    float firstDelay;
    float startgametimer;

    bool done;
    bool gotomenu;

    int curLogo = 0;

    SoundEffectsBank sfx;

    SpriteRenderer ren;

    public Text topText;
    public Text bottomText;


    void Start()
    {
        LevelSettings.RandomTileSet();

        ren = GetComponentInChildren<SpriteRenderer>();

        delay = 7f;
        Cursor.visible = false;
        timer = delay;
        sfx = gameObject.AddComponent<SoundEffectsBank>();

        firstDelay = 1.5f;

        StemHandler.Nothing(-1);
        StemHandler.Ambience(true);
        StemHandler.Activate(1);

        startgametimer = 2.5f;
    }

    void Update()
    {

        // The first pause uses scaled time, while the logo timer uses unscaled time.
        if (firstDelay > 0)
        {
            firstDelay -= Time.deltaTime;
            return;
        }

        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
        }
        else if (curLogo < logos.Length - 1)
        {
            curLogo++;
            timer = delay;
        }

        if (PlayerControls.AnyKey())
        {
            // Presses on logos 0 to 2 click, and a press on logo 2 also plays the leave sound.
            if (curLogo < 3)
            {
                sfx.MenuClick();
            }

            if (curLogo == 2)
            {
                sfx.LeaveSplashScreen();
            }

            curLogo++;
            timer = delay;

            if (logos.Length <= curLogo)
            {
                SetText(string.Empty, string.Empty);
                gotomenu = true;
            }
        }

        if (gotomenu)
        {
            startgametimer -= Time.deltaTime;

            Color c = Camera.main.backgroundColor;
            // Alpha rises from 0 to 1 as startgametimer runs from 2.5 to 0, so halfway through it
            // is 0.5. The colour comes from the camera background.
            c.a = 1 - startgametimer / 2.5f;
            ren.color = c;

            if (startgametimer < 0)
            {
                StartGame();
            }
        }

        if (curLogo == 0)
        {
            SetText(string.Empty, Language.Get("proudly presents"));
        }

        if (curLogo == 1)
        {
            SetText(Language.Get("together with"), string.Empty);
        }
        if (curLogo == 2)
        {
            SetText(string.Empty, Language.Get("press any key"));
        }

        // Once curLogo passes the end, the logos keep their last heights.
        if (logos.Length > curLogo)
        {
            for (int i = 0; i < logos.Length; i++)
            {
                logos[i].selected = i == curLogo;
                if (logos[i].selected)
                {
                    logos[i].SetY(0.5f);
                }
                else if (i > curLogo)
                {
                    logos[i].SetY(1.5f);
                }
                else
                {
                    logos[i].SetY(-0.5f);
                }
            }
        }
    }

    void StartGame()
    {
        SceneManager.LoadScene("menu");
    }

    void SetText(string top, string bottom)
    {
        topText.text = top;
        bottomText.text = bottom;
    }
}
