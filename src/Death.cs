/*
 * Controls a Rigidbody2D character that faces the way it moves and shows a hurt animation while
 * its LifeShit is stunned. The LifeShit OnHurt event calls Feel with the sad emotion, which shows
 * a speech bubble and plays a sound. talkDelay limits how often it can speak.
 */
using UnityEngine;

public class Death : MonoBehaviour {

    public Rigidbody2D body;
    public Vector2 startpos;
    public SCON scon;
    public SoundEffectsBank sfx;

    public int lookdir;
    public bool handleMovementDir = true;

    public Vector2 CarryPosition() {
        // One unit ahead of the body in the facing direction.
        return body.position + new Vector2(lookdir, 0);
    }


    Cooldown talkDelay;

    LifeShit life;

    private void Awake() {
        life = GetComponent<LifeShit>();
        body = GetComponent<Rigidbody2D>();
        sfx = GetComponent<SoundEffectsBank>();
        if (sfx == null) sfx = gameObject.AddComponent<SoundEffectsBank>();
        life.OnHurt += Sad;
        talkDelay = new Cooldown(0.2f, false);
    }

    void Start () {
        scon = GetComponentInChildren<SCON>();
        scon.AddAnimation("hurt", 30, 4, true);
        scon.AddAnimation("pruning", 12, 6, true);
        scon.AddAnimation("idle", 0, 6, true);
        lookdir = -1;
        Squish(1, 1);
        startpos = transform.position; }

    // Update is called once per frame
    void Update () {
        talkDelay.Count();
        if (handleMovementDir) {
            float limit = 1f;
            // && binds before ||, so it turns only when moving against its facing faster than 1.
            // Moving at -0.5 while facing right keeps the facing.
            if (lookdir == 1 && body.velocity.x < -limit || lookdir == -1 && body.velocity.x > limit) {
                lookdir *= -1;
                Squish(1, 1); } }

        if (life.STUNNED) scon.LoadAnimation("hurt", true);
        else if (scon.ANIMNAME == "hurt") scon.LoadAnimation("idle", true); }

    public void Squish(float x, float y) {
        // The sign of the x scale is the facing, so Squish(1, 1) only sets facing.
        scon.SetScaleTarget(lookdir , 1, -1);
        scon.SetScale(lookdir * x, y, -1); }

    void Sad() { Feel(); }
    /// <summary>
    /// Any emotion other than sad or angry shows no bubble, but still resets talkDelay and plays
    /// the sound.
    /// </summary>
    public void Feel(string emotion = "sad") {
        if (talkDelay.DONE) {
            if (emotion == "sad") ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.sad);
            if (emotion == "angry") ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.swearing);
            talkDelay.Reset(-1);
            sfx.DeathTalk(); } }
}
