/*
 * Shows the score on the HUD, counting the displayed value up toward StateSaver.SCORE_INT and
 * wobbling while it counts. The label pulses larger whenever the combo rises. Position depends on
 * the screen width and the HUD push setting, and the text is blank in the "DeadLand" scene or at
 * zero. Colour is set against the camera background and fades out during scene transitions and
 * cutscenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreDisplayBehaviour : MonoBehaviour
{
    static ScoreDisplayBehaviour inst;
    Text text;
    RectTransform rect;
    RanDir randir;
    int score = 0;
    int combokeeper;

    float wob;

    float scale;
    float scalebase;

    /// <summary>
    /// False when StateSaver has no instance; otherwise true while the displayed score is below the
    /// stored one.
    /// </summary>
    public static bool COUNTING => StateSaver.inst != null ? (inst.score < StateSaver.SCORE_INT) : false;

    // Start is called before the first frame update
    void Start()
    {
        inst = this;
        text = GetComponent<Text>();
        rect = GetComponent<RectTransform>();
        score = (int)StateSaver.inst.SCORE;
        randir = gameObject.AddComponent<RanDir>();
        randir.unscaledByTime = true;
        scalebase = rect.localScale.x;
        UpdateText();
    }

    // Update is called once per frame
    void Update()
    {
        float ds = Screen.width * 0.02f;
        // For example, a width of 1920 gives ds = 38.4, and with HUDPUSH 1 the y offset is -19.2 -
        // 76.8 = -96.
        Vector2 pos = new Vector2(0f,-ds*0.5f - ds*2f*GameSettings.HUDPUSH);
        if (ScoreMenu.ScoreShowing)
        {
            pos.y = 1000f;
        }

        rect.anchoredPosition = pos + randir.DIR * wob * 16f;
        rect.localRotation = Quaternion.Euler(0f, 0f, wob * randir.DIR.x * 20f);
        randir.SetSpeed(wob * 50f);
        if (wob > 0.05f)
        {
            // The decay starts slowly, 0.1 per second at wob = 1, and speeds up as wob shrinks
            // toward its 0.05 floor.
            wob -= (1.1f - wob) * Time.unscaledDeltaTime;
        }
        else
        {
            wob = 0.05f;
        }
        if (COUNTING)
        {
            // Adds one point per started ten of the gap, so a gap of 25 adds 3 this frame and
            // large gaps close in a few frames.
            for (int i = 0; i < StateSaver.SCORE_INT - inst.score; i+=10)
            {
                score++;
            }
            wob = 1f;
            UpdateText();
        }
        UpdateColor();
        if (StateSaver.COMBO != null)
        {
            if (combokeeper != StateSaver.COMBO.CURRENT)
            {
                if (combokeeper < StateSaver.COMBO.CURRENT)
                {
                    // Only increases pulse the label; scale then eases back to scalebase. Because
                    // scale starts at zero, the label first grows in from nothing.
                    scale *= 1.15f;
                }
                combokeeper = StateSaver.COMBO.CURRENT;
            }
        }
        rect.localScale = Vector3.one * scale;
        scale = Mathf.Lerp(scale, scalebase, 6f * Time.unscaledDeltaTime);
    }

    void UpdateText()
    {
        if (SceneManager.GetActiveScene().name == "DeadLand" || score == 0)
        {
            text.text = "";
        }
        else
        {
            text.text = score.ToString();
        }
    }

    void UpdateColor()
    {
        float intensity = 0.9f - COLBOT.ColorIntensity(Camera.main.backgroundColor) * 0.8f;
        Color c = COLBOT.GENCOLOR(0f, 0f, intensity);
        Color d = Camera.main.backgroundColor;
        c = COLBOT.BlendColors(c, d, 0.3f);
        // Fades with whichever of the transition and cutscene opacities is larger.
        c.a = 1f - Mathf.Max(SceneTransition.OPACITY, CutsceneManager.OPACITY);
        text.color = c;
    }
}
