/*
 * Builds a scrolling credits roll and drives it each frame. Start lays out titles and names along
 * a vertical cursor, index. Each CreateText places its text at the current cursor and then
 * advances it, and Start also records cursor values where logos go. Update turns input into a
 * smoothed scroll speed and adds it into timer, clamped between 0 and the final cursor value. That
 * timer is passed to every text and sets the logo heights. Pressing pause at any time, or any key
 * once the end is reached, loads the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CreditsScreen : MonoBehaviour
{
    #region Variables
    public LogoContainer gonnerlogo;
    public LogoContainer aihlogo;
    public LogoContainer rflogo;
    public GameObject textPrefab;
    Canvas canvas;
    CameraBrain cam;

    Vector2 pos;
    List<CreditsText> texts = new List<CreditsText>();

    float index = 0;
    float timer = 0;

    public float scrollSpeed = 0.75f;
    float curspd = 0;

    float bottomTimer;
    #endregion

    #region Functions
    void Start()
    {
        canvas = FindObjectOfType<Canvas>();
        cam = FindObjectOfType<CameraBrain>();
		
        // Every text is anchored at the screen centre.
        pos = new Vector2(Screen.width, Screen.height) * 0.5f;
        if (GameControls.player != null)
            Destroy(GameControls.player.gameObject);

        // Captured before any text is created, so the first logo sits ahead of the first section.
        gonPos = index;
        MoveCursor(8);
        Title(Language.Get("game created"));
        Name("Henrik 'Pip' Lindqvist");
        Name("Erik Stenberg");
        Name("Sander Holm");
        MoveCursor();
        Title(Language.Get("additional artwork"));
        Name("Maria Novak");
        Name("Petter Aas");
        Name("Lars Ekström");
        MoveCursor(3.5f);
        // The gaps of 3.5 before and 2.3 after this mark leave empty space in the roll where a
        // logo passes.
        rfPos = index;
        MoveCursor(2.3f);
        Title("Blue Otter Games");
        Name("Olav Brekke");
        Name("Peter Wallin");
        Name("Tomas Ruiz");
        Name("Samir Karim");
        Name("Nils Petter Lund");
        MoveCursor();
        Title(Language.Get("balancing"));
        Name("Fizzle");
        Name("Owen Carey");
        Name("Ciaran Moore");
        Name("Kestrel");
        MoveCursor();
        Title(Language.Get("translations"));
        Name("Felix Brandt");
        Name("Joost Visser");
        Name("Marco Bellini");
        Name("Pablo Ortega");
        Name("Luis Herrera");
        Name("Julien Marchand");
        MoveCursor();
        Title(Language.Get("helping out"));
        Name("Einar Haldorsen");
        Name("Victor T. Lee");
        Name("Elias Wallin");
        MoveCursor();
        Title("Stugan");
        Name("Ida Falk");
        Name("Rune Falk");
        Name("Anders Sjöberg");
        MoveCursor();
        Title(Language.Get("qa testers"));
        Name("Topaz, Neil Carter, PixelFox");
        Name("Dale Kinsey, Trond Vik Haugen, quietfern");
        Name("Mateo Navarro, Quartz, Diego Salas");
        Name("Max R. Hale, Sean Becker, Bruno Vanti Costa");
        Name("Ruth Parker, Adrian Solis, Nathan Pires");
        Name("Simon Keller, Doru, Kevin Marsh");
        Name("Frank Ost Whitley, Billy Kane, GloomyRaven");
        Name("Lucas Grant, dmk, ColdBorscht");
        Name("Brisk, Nightowl, KJM");
        Name("Purr, Colin Rhodes, Laura Fenton");
        MoveCursor();
        Title(Language.Get("emotional support"));
        Name("Mikael Strand");
        Name("Fredrik Norlin");
        Name("Stella Norlin");
        Name("Linnea Dahl");
        MoveCursor();
        Title(Language.Get("special thanks"));
        Name("Sofia Engqvist");
        Name("Kim Sandvik");
        Name("Aleksi Koivu");
        Name("Viktor Lindahl");
        Name("Jesper Nyström");
        Name("Halvard Moen");
        Name("Dotty");
        Name("Ivar Solheim");
        Name("Stefan Kessler");
        Name("Gunnar Ari Helgason");
        Name("Elise Rønning");
        Name("Pieter de Wit");
        Name("Yusuf Hadad");
        Name("Ruben Kok");
        Name("Jamie Hale");
        Name("Per-Arne Lunde");
        Name("Leif Ek");
        Name("Wesley K");
        Name("Kumori");
        Name("Teenage Engineering");
        Name("Hamar Game Collective");
        Name("Krillbite");
        Name("Gameport");
        Name("Landevel & Stenberg");
        Name(Language.Get("family"));
        MoveCursor(6);
        // Same pattern as rfPos: empty space around this mark is reserved for another logo.
        aihPos = index;
        MoveCursor(3.5f);
        Title("Paper Lantern Studio");
        Name("October 2016");
        MoveCursor(5);
        Title(Language.Get("thank you for playing"));
        Name("<3");
    }
    bool ATBOTTOM { get { return bottomTimer > 0; } }
    float aihPos;
    float rfPos;
    float gonPos;
    void Name(string s) { CreateText(s, false); }
    void Title(string s) { CreateText(s, true); }
    void MoveCursor(float i = 1) { index += i; }
    /// <summary>
    /// The cursor advances 1 after a title and 0.8 after a name. A title at 10 puts the next name
    /// at 11 and the one after it at 11.8.
    /// </summary>
    void CreateText(string s, bool title)
    {
        GameObject go = Instantiate(textPrefab);
        go.transform.SetParent(this.canvas.transform, false);
        CreditsText text = go.GetComponent<CreditsText>();
        text.Setup(index, pos, s, title);
        MoveCursor(title ? 1 : 0.8f);
        texts.Add(text);
    }

    void Update()
    {
        if (PlayerControls.PauseOnDown())
            GoBack();

		// Re-applied every frame: camera following off, input prompt hidden, camera at the origin,
		// pause flag cleared.
		cam.activated = false;
        GameControls.HideInputPrompt();
        CAM.SET(Vector2.zero);
        GameControls.god.gameispaused = false;

        // Jump scrolls backwards at 8 times the base speed and shoot scrolls forwards at 8 times.
        // Otherwise, stick y beyond a 0.1 deadzone scales the speed, with up scrolling backwards.
        // For example, stick 0.5 gives 0.75 × 0.5 × -8 = -3.
        float spd = scrollSpeed;
        float spdm = 8;
        if (PlayerControls.Jump())
            spd *= -spdm;
        else if (PlayerControls.ShootPressed(false))
            spd *= spdm;
        else
        {
            float stick = PlayerControls.StickInput(false).y;
            if (Mathf.Abs(stick) > 0.1f)
                spd *= stick * -spdm;
        }
        // Eases toward the target speed instead of jumping to it. Unscaled time keeps this working
        // even when the time scale is zero.
        curspd = Mathf.Lerp(curspd, spd, Time.unscaledDeltaTime * 8);

        // Scrolling freezes while a cutscene or scene transition is showing.
        if (!CutsceneManager.CUTSCENE && !SceneTransition.GAMEHIDING)
            timer += Time.unscaledDeltaTime * curspd;
        if (timer < 0)
            timer = 0;
        // Past the last cursor position, timer is clamped and bottomTimer accumulates. Only in
        // this state does any key return to the menu.
        if (timer > index)
        {
            timer = index;

            bottomTimer += Time.unscaledDeltaTime;

            if (PlayerControls.AnyKey())
                GoBack();
        }
        else
            bottomTimer = 0;

        for (int i = 0; i < texts.Count; i++)
            texts[i].SetTime(timer);

        // For the first five units of timer, aihLoc grows as fast as timer, so this logo holds at
        // 0.5. After that it rises 0.1 per unit.
        float aihLoc = gonPos + Mathf.Min(5, timer);
        gonnerlogo.y = (timer - aihLoc) * 0.1f + 0.5f;

        // Each logo sits at 0.5 exactly when timer equals its recorded cursor and moves 0.1 per
        // unit. Timer 2 past aihPos gives 0.7.
        aihlogo.y = (timer - aihPos) * 0.1f + 0.5f;

        rflogo.y = (timer - rfPos) * 0.1f + 0.5f;
    }

    void GoBack()
    {
        GameControls.god.LoadMainMenu("Menu");
    }

    #endregion
}
