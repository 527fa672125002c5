/*
 * One floating line of speech that grows in, follows an optional subject on screen and shrinks
 * away when its timer ends. SetText sets the message and restarts the timer, and Track attaches a
 * subject. Update then steers the text through its rigidbody toward the subject's screen point,
 * colors it from the subject, and destroys it once it has shrunk.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakingInstanceBrain : MonoBehaviour {

    Cooldown timer;
    Text text;
    RectTransform rect;
    SCON subject;//who are we thinking about, who's head are we in?
    string msg;

    float displaydistance;
    float displaydistancetarget;

    Rigidbody2D body;
    BoxCollider2D box;

    Text TEXT {
        get {
            if (text == null)
                {text = GetComponent<Text>();}
            return text;
        }
    }
    RectTransform RECT {
        get {
            if (rect == null)
                {rect = GetComponent<RectTransform>();}
            return rect;
        }
    }

    void Awake () {
        box = gameObject.AddComponent<BoxCollider2D>();
        body = gameObject.AddComponent<Rigidbody2D>();
        body.constraints = RigidbodyConstraints2D.FreezeRotation;

        SetShadowColor();

        // This placeholder call also caches the Text in the field Update uses and shrinks the
        // scale to 0.05; a later SetText shrinks it again, e.g. 1 to 0.05 to 0.0025, before Update
        // grows it back.
        SetText("[empty_msg]");
    }

    void SetShadowColor () {
        Shadow[] shadows = GetComponents<Shadow>();
        for (int i = 0; i < shadows.Length; i++) {
            shadows[i].effectColor = Camera.main.backgroundColor;
        }
    }

    void Update () {
        if (subject != null) {//track this buggerwhore; move from substance of subject objects
            SetTrackingPosition();

            //inherit color from subject objects sprite
            text.color = subject.GetColor(0);
        }

        //time is bad for you
        Vector3 scale = transform.localScale;
        Vector3 scaleT = Vector3.one;
        if (timer.DONE) {
            scaleT = Vector3.zero;
            if (scale.magnitude < 0.05f)
                {Destroy(gameObject);}
        }
        // Uses scaled delta time, so the grow and shrink pause while timeScale is zero.
        scale = Vector3.Lerp(scale, scaleT, 16f * Time.deltaTime);
        transform.localScale = scale;

        //timer
        timer.Count();
    }

    void SetTrackingPosition () {
        Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(subject.transform.position);

        //adjustments due to text values
        pos.x = (int)pos.x;
        pos.y = (int)(pos.y + displaydistance);//display distance

        //retain onscreen
        int margin = 8;
        int width = (int)Mathf.Ceil(RECT.sizeDelta.x);
        int height = (int)Mathf.Ceil(RECT.sizeDelta.y);
        // Clamps the target inside the screen by the margin plus the text size, e.g. a screen
        // height of 1080 and a height of 30 keep y between 38 and 1042.
        if (pos.y > Screen.height - margin - height) {pos.y = Screen.height - margin - height;}
        if (pos.y < margin + height) {pos.y = margin + height;}
        if (pos.x > Screen.width - margin - width) {pos.x = Screen.width - margin - width;}
        if (pos.x < margin + width) {pos.x = margin + width;}
        
        Vector2 disp = (pos - new Vector2(transform.position.x, transform.position.y));
        // The text is steered by velocity rather than placed, getting five times the remaining
        // offset so it eases onto the target.
        body.velocity = disp * 5f;

        //descend until 0
        displaydistance = Mathf.Lerp(displaydistance, displaydistancetarget, 6f * Time.deltaTime);
    }

    public void Track (SCON subject) {
        this.subject = subject;//subject is really just trying to stay in the saddle
        displaydistancetarget = 128;//where to initially enter from subject objects height

        Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(subject.transform.position);
        transform.position = pos;
    }

    public void SetText (string text) {
        msg = text;
        TEXT.text = text;
        SetTimer();
        box.size = new Vector2(Screen.width * 2, 10 + 0);
        transform.localScale = transform.localScale * 0.05f;//spawn small
    }

    public void SetTimer (float time = 3f) {
        timer = new Cooldown(time, false);
    }
}
