/*
 * Animates a logo letter image in UI space. Each frame it jitters position and rotation randomly,
 * scaled by a time-varying sine and the jitter setting. It slides the letter 200 units down while
 * the parent InterfaceBrain is hidden. Its colour is taken from an IndependentFlickerColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLogoLetter : MonoBehaviour {

    public float jitter;

    public Vector2 startpos, curpos;
    public bool letter;

    public RectTransform rect;
    private InterfaceBrain panel;
    private IndependentFlickerColor flicker;
    private Image image;

    private float timer;

    void Start() {
        panel = GetComponentInParent<InterfaceBrain>();
        image = GetComponent<Image>();
        rect = GetComponent<RectTransform>();

        flicker = GetComponent<IndependentFlickerColor>();

        startpos = rect.anchoredPosition;
        timer = Random.Range(-10000f, -99900f);
    }

    void Update() {
        float sinMod = Mathf.Sin(timer);

        // The parent panel's Hidden flag picks a target offset of -200 or 0.
        float targetPosY = panel.Hidden ? -200 : 0;

        Vector2 pos = rect.anchoredPosition;
        // The jitter radius is |sin(timer)| × 10 × jitter. It fades to zero as the sine crosses
        // zero, so the shaking pulses.
        pos = curpos + startpos + (Random.insideUnitCircle * sinMod * 10 * jitter);
        rect.anchoredPosition = pos;

        float rot = rect.localEulerAngles.z;
        // Rotation is random within ±sin(timer) × 30 × jitter degrees, for example up to ±15° with
        // a jitter of 0.5.
        rot = Random.Range(-sinMod, sinMod) * 30 * jitter;
        rect.localEulerAngles = new Vector3(0, 0, rot);

        image.color = flicker.COLOR;

        // The slide speed factor 4 × (sin + 2) ranges from 4 to 12, so the easing speeds up and
        // slows down with the same sine.
        curpos = Vector2.Lerp(curpos, new Vector2(0, targetPosY), Time.unscaledDeltaTime * 4 * (sinMod + 2f));

        // The timer advances at a rate between 0 and 2 times real time, following sin of the
        // unscaled clock.
        timer += Time.unscaledDeltaTime * (Mathf.Sin(Time.unscaledTime) + 1);
    }
}
