/*
 * Drives one pooled particle; it counts as alive while its AnimContainer is animating. Activate,
 * called from the pool, resets position, scale, velocity and looping, and the setters then
 * configure the particle. While alive, Update adds weight to vertical velocity and applies decay,
 * shake, optional velocity-facing rotation and life-based shrinking. It then calls Deactivate,
 * either on the last frame of a non-looping animation or when the lifetime runs out. Deactivate
 * stops animating and zeroes the scale, which frees the slot for GetPooled.
 */
using UnityEngine;

public class DPrtclsObjct : MonoBehaviour {

    AnimContainer anim;
    Vector2 vel;
    Vector2 scale;

    public bool ALIVE { get { return anim.ANIMATING; } }
    /// <summary>
    /// Fraction of the lifetime still left; 0 when no lifetime has been set.
    /// </summary>
    float LIFEVAL { get { return lifetimemax != 0 ? lifetime / lifetimemax : 0; } }
    bool DIEONLASTFRAME { get { return !anim.BRAIN.looping; } }

    float lifetime, lifetimemax;
    bool scaleWithLife;
    public AnimContainer ANIM { get { return anim; } }

    private void Awake() {
        anim = GetComponent<AnimContainer>();
    }

    private void Start() {
        Deactivate();
    }


    float weight;
    float shakeAmount;
    float shakeSpeed;
    Vector2 shake;
    float weightdecay;
    bool rotatewithvel;



    private void Update() {
        if (ALIVE) {

            vel += new Vector2(0, weight) * Time.deltaTime;
            // Weight and velocity ease toward zero at weightdecay per second, with velocity easing
            // five times slower. With a decay of 0 neither changes.
            weight = Mathf.Lerp(weight, 0, weightdecay * Time.deltaTime);
            vel = Vector2.Lerp(vel, Vector2.zero, 0.2f * weightdecay * Time.deltaTime);


            Vector2 nuPos = transform.position;
            // Removes last frame's shake offset before moving, so shaking never builds up into
            // drift.
            nuPos -= shake;
            nuPos += vel * Time.deltaTime;

            if (shakeAmount > 0) {
                if (Time.timeScale > 0.001f) { //To prevent spazing out when time is stopped
                    shake = UnityEngine.Random.insideUnitCircle * shakeAmount;
                    transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(shakeAmount * -60, shakeAmount * 60)); } }
            else shake = Vector2.zero;
            transform.position = nuPos + shake;

            if (rotatewithvel) {
                anim.BRAIN.RTTN.SetRotationFully(vel.normalized); }

            Vector2 scaleMod = scale;
            if (scaleWithLife) {
                // Full size until the last quarter of the lifetime, then a linear shrink. For
                // example, 0.5 seconds left of 4 gives LIFEVAL 0.125 and a scale factor of 0.5.
                float fade = Mathf.Min(LIFEVAL * 4, 1);
                scaleMod *= fade; }
            transform.localScale = scaleMod;

            if (DIEONLASTFRAME) {
                if (anim.BRAIN.ONLASTFRAME) Deactivate(); }
            else if (lifetime < 0) Deactivate();
            else lifetime -= Time.deltaTime; } }

    public void Deactivate() {
        anim.StopAnimating();
        transform.localScale = Vector2.zero;
        scale = Vector2.zero; }
    public void Activate(Vector2 pos) {
        transform.position = pos;
        anim.StartAnimating();
        anim.BRAIN.looping = true;
        transform.localScale = Vector2.one;
        scale = Vector2.one;
        vel = Vector2.zero;
        scaleWithLife = false;
        SetSorting(-200); }
    public void SetTime(float time) {
        lifetime = lifetimemax = time; }

    public void SetVel(Vector2 vel) {
        this.vel = vel;
        anim.BRAIN.RTTN.SetRotationFully(vel); }

    public void RotateWithVel(bool val) {
        rotatewithvel = val; }

    public void SetColor(Color color, float backgroundBlend = 0) {
        if (backgroundBlend > 0f) { 
            color = GameControls.god.BlendWithBackground(color, backgroundBlend, 1f); }
        anim.BRAIN.SetColor(color); }
    public void DieOnLastFrame() {
        anim.BRAIN.looping = false; }
    public void ScaleWithLife() {
        scaleWithLife = true; }
    public void SetSorting(int sortingOrder) {
        anim.BRAIN.SetSortingOrder(sortingOrder); }
    public void SetScale(Vector2 v) {
        scale = v; }
    public void SetScale(float w, float h) { SetScale(new Vector2(w, h)); }
    public void VaryScale(float amount) {
        // Multiplies scale by 1 plus a random factor within ±amount; 0.2 applied to 0.5 gives 0.4
        // to 0.6.
        scale += scale * Random.Range(-amount, amount); }


    public void LoadAnimation(string name, int start, int frames, bool startRandomly) {
        // Loads the animation by name if it is already registered. Otherwise it registers it with
        // start and frames and loads it again. startRandomly passes -1 as the frame argument
        // instead of 0.
        bool b = anim.BRAIN.LoadAnimation(name, startRandomly ? -1 : 0, true);
        if (!b) { 
            anim.BRAIN.AddAnimation(name, start, frames);
            anim.BRAIN.LoadAnimation(name, startRandomly ? -1 : 0, true); }
        anim.BRAIN.SetSprite();
    }


    public void SetWeight(float w) { weight = w; }
    public void SetShaking(float amount, float speed) {
        shakeAmount = amount;
        shakeSpeed = speed;
    }
    public void SetWeightDecay(float val = 6) { weightdecay = val; }
}
