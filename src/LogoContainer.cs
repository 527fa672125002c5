/*
 * Moves a logo object toward a point given as fractions of the screen, and eases its scale toward
 * a target. The first time it is selected, it plays a splash sound that its LogoLetter children
 * react to. Movement and scaling use unscaled time, so they keep animating when Time.timeScale
 * changes. Other scripts steer it through x, y, SetScale and SetPosition, and read dist to learn
 * when it has arrived.
 */
using UnityEngine;

public class LogoContainer : MonoBehaviour {

    public bool makeSounds = true;
    public bool selected;
    public string sfxName = "sfx_bottle events";

    private bool signaled;

    /// <summary>
    /// x and y are screen fractions: 0.5 is the middle, and values above 1 place the logo off the
    /// top edge.
    /// </summary>
    public float y = 0.3f, x = 0.5f;
    public float dist;

    private float scaleTarget = 1;

    private SoundEffectsBank sfxBank;
    private Vector3 defaultScale;
    /// <summary>
    /// Starts at 0, so the logo grows from nothing to scaleTarget on first appearance.
    /// </summary>
    private float scale;

    private LogoLetter[] letters;

    private SFX sfx;
    private Canvas canvas;

	private void Start () {
        sfxBank = gameObject.AddComponent<SoundEffectsBank>();
        defaultScale = transform.localScale;
        letters = GetComponentsInChildren<LogoLetter>();

        canvas = FindObjectOfType<Canvas>();
	}

    private void Update() {
        SetPosition();

        transform.localScale = defaultScale * scale;
        // Each frame covers a fraction of the gap. At 60 fps the factor is about 12 × 0.0167 ≈
        // 0.2, i.e. 20% of the remaining distance.
        scale = Mathf.Lerp(scale, scaleTarget, Time.unscaledDeltaTime * 12);
    }

    /// <summary>
    /// fixedX snaps horizontally while y still eases, for a logo that reappears at the top.
    /// </summary>
    public void SetPosition(bool fixedX = false) {
        Vector2 front = Camera.main.ScreenToWorldPoint(new Vector2(x * Screen.width, y * Screen.height));

        Vector2 pos = Vector2.Lerp(transform.position, front, Time.unscaledDeltaTime * 12);
        if(fixedX) {
            pos.x = front.x;
        }

        transform.position = pos;

        dist = (front - pos).magnitude;

        if (makeSounds) {
            // signaled is never cleared, so the splash plays once per lifetime of this component.
            if (selected && !signaled) {
                sfx = sfxBank.SplashLogo(sfxName);

                if (sfx != null) {
                    foreach (LogoLetter letter in letters) {
                        if (letter != null) {
                            if (letter.sr != null) {
                                // Each letter's SoundReaction is pointed at the new sound's source
                                // so that the letters shake with it.
                                letter.sr.ListenTo(sfx.SOURCE);
                            }
                        }
                    }
                }

                signaled = true;
            }
        }

        // Stops the splash sound once the logo is deselected after having played it. This check
        // runs on every such frame.
        if (!selected && signaled) {
            if (sfx != null) {
                sfx.STOP();
            }
        }
    }
    
    public void SetY(float y) {
        this.y = y;
    }

    public void SetScale(float s) {
        scaleTarget = s;
        // Also reactivates the object, which MenuCreator relies on after hiding the logo.
        gameObject.SetActive(true);
    }
}
