/*
 * Animates one sprite of a logo with a slow wobble and shake, plus a sound-driven offset and
 * rotation from an attached SoundReaction. Each letter gets random frequency multipliers and a
 * random phase so that letters move out of step. The skull listens to all sound. Other letters
 * stay silent until LogoContainer points them at its splash sound.
 */
using UnityEngine;

public class LogoLetter : MonoBehaviour {

    public bool letter, skull;

    public bool reactToMusic = true;

    private float shakeAmount = 0, rotationAmount = 0;

    private SpriteRenderer ren;
    private IndependentFlickerColor flicker;

    private Vector2 basepos;
    private Vector2 offset;
    private Vector2 sfxOffset;

    private float sine;

    private float sinmod, cosmod;

    public SoundReaction sr;

    private void Start() {
        ren = GetComponent<SpriteRenderer>();
        sr = gameObject.AddComponent<SoundReaction>();
        basepos = transform.localPosition;

        // A random, large negative starting phase keeps the letters' sine cycles apart.
        sine = UnityEngine.Random.Range(-9999f, -8888f);

        flicker = GetComponent<IndependentFlickerColor>();

        RandomizeMods();

        if (skull) {
            sr.ListenToEverything();
        }
        else {
            sr.StopListening();
        }
    }

    private void Update() {
        // Uses different frequency multipliers on the two axes, which gives a wandering shake. It
        // is then smoothed so the letter drifts rather than jumps.
        Vector2 randomOffset = new Vector2(Mathf.Sin(sine * sinmod), Mathf.Cos(sine * cosmod)) * shakeAmount;
        offset = Vector2.Lerp(offset, randomOffset, Time.unscaledDeltaTime * 6);

        Vector2 sfxPos = Vector2.zero;

        float sfxrot = 0;
        if (reactToMusic) { 
            sfxPos = sr.Shaking(); 
            sfxrot = sr.Sine(1f);
        }

        transform.localPosition = basepos + offset + sfxPos;
        // Rotation in degrees is (sin + sound sine) × rotationAmount. For a plain letter, the idle
        // part spans about ±3°.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (Mathf.Sin(sine) + sfxrot) * rotationAmount));

        sine += Time.unscaledDeltaTime;

        if (flicker != null) {
            ren.color = flicker.COLOR;
        }

        // Pressing space re-rolls the shake frequencies and amounts.
        if (Input.GetKeyDown("space")) {
            RandomizeMods();
        }
    }

    private void RandomizeMods() {
        sinmod = Random.Range(2f, 4f);
        cosmod = Random.Range(2f, 4f);

        rotationAmount = 1;
        shakeAmount = 0.015f;
        if (letter) {
            shakeAmount = 0.05f;
            rotationAmount = 3;
        }
        // skull is checked last, so its values win if both flags are set.
        if(skull) {
            shakeAmount = 0.01f;
            rotationAmount = 2;
        }
    }
}
