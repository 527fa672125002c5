/*
 * Animates one leaderboard cell: a UI text, optionally paired with a sprite animation object that
 * follows it. The cell starts at zero scale and then eases each frame toward its target position,
 * scale and wobble, at a speed that differs per instance. When removing is set or the scene is
 * hiding, it shrinks toward zero while drifting by a random offset. A removed cell destroys itself
 * once it is nearly invisible. Colors come from an added flicker component, and the animation's
 * own flicker copies its settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscoreText : MonoBehaviour
{
    const float height = 64f;

    public AnimationBrain anim;
    RectTransform rect;

    Text text;
    Color c;
    Vector2 pos;

    ButtonWobble wob;
    Canvas canvas;
    float wobspeed;

    public IndependentFlickerColor flicker;

    float animscale;

    /// <summary>
    /// Random per-instance change to easing speed, giving rates between 4 and 10 per second.
    /// </summary>
    float zmod;

    public bool removing = false;

    bool toprow = false;

    bool hasbeenshown;

    /// <summary>
    /// Random drift, up to a tenth of the screen width, applied while shrinking away.
    /// </summary>
    Vector2 offset;

    void Awake()
    {
        text = GetComponent<Text>();
        rect = GetComponent<RectTransform>();
        wob = GetComponent<ButtonWobble>();
        flicker = gameObject.AddComponent<IndependentFlickerColor>();
        flicker.myColor = FlickeringColor.GameColors.ENEMY;
        flicker.unscaled = true;
        rect.localScale = Vector2.zero;

        offset = Random.insideUnitCircle*Screen.width*0.1f;
        zmod = Random.Range(-2f,4f);
    }

    FlickeringColor flick;

    void Update(){
        
        c = flicker.COLOR;
        
        text.color = c;

        if(anim != null){
            // The animation lives in world space, so the UI screen position is converted through
            // the main camera.
            Vector2 pos2 = Camera.main.ScreenToWorldPoint(rect.position);
            anim.transform.position = pos2;
            anim.transform.rotation = rect.rotation;
            flick.myColor = flicker.myColor;
            flick.sat = flicker.sat;
            flick.exp = flicker.exp;
        }

        Vector2 tarpos = pos;
        Vector3 tarscale = Vector3.one;

        // With zmod 0 at 60 frames per second, each frame closes about a tenth of the remaining
        // gap.
        float speed = (6 + zmod) * Time.unscaledDeltaTime;
        
        if(removing || SceneTransition.GAMEHIDING){
            tarscale *= 0;
            tarpos += offset;
        }
        
        rect.position = Vector2.Lerp(rect.position,tarpos + wob.Offset(wobspeed),speed);
        rect.localScale = Vector3.Lerp(rect.localScale,tarscale,speed);
        rect.rotation = Quaternion.Lerp(rect.rotation,Quaternion.Euler(0,0,wob.Angle(wobspeed)),speed);

        if(anim != null){
            anim.scon.SetScaleTarget(tarscale.x*animscale,tarscale.y*animscale,speed);
        }
        
        // The 0.025 threshold lets the shrink finish visibly before destruction, and OnDestroy
        // then removes the animation object.
        if(removing){
            if(rect.localScale.magnitude < 0.025f)
                Destroy(gameObject);
        }
    }

    public void SetToprow(){
        toprow = true;
        // Header cells snap straight to their target instead of flying in; this needs Setup to
        // have set pos first.
        rect.position = pos;
    }
    
    public void Setup(Vector2 pos, string t){
        
        this.pos = pos;
        text.text = t;
        
        rect.position = pos + Random.insideUnitCircle*height;
        rect.rotation = Quaternion.Euler(0,0,Random.Range(-20f,20f));
        wobspeed = 0.2f;
        
        canvas = GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// Also creates flick, which Update uses whenever anim is set. The sprite starts at zero scale,
    /// and animscale stores the target scale that Update grows it toward. Setting flip negates the
    /// horizontal scale.
    /// </summary>
    public void SetupAnimation(string sheet, int startframe, int frames, float scale = 1f,bool flip=true){
    
        GameObject anim = new GameObject("highscore anim");
        
        this.anim = anim.AddComponent<AnimationBrain>();

        this.anim.scon.SetupScon(sheet, 0, 1, 16, 1, 1);

        this.anim.scon.AddAnimation("idle",startframe,frames,true);

        this.anim.scon.SetScaleFully(scale*(flip?-1:1),scale);

        if(sheet == "weapons")
            this.anim.scon.SetRotationFully(Vector2.left);
        
        this.anim.scon.SetDeltaTimeUnscaled(true);
        this.anim.scon.SetColors(COLBOT.BlendColors(Color.white,Camera.main.backgroundColor,0.3f,1));
        this.anim.scon.UpdateWhenPaused(true);

        flick = this.anim.CreateFlicker();
        flick.unscaledbytime = true;
        flick.unscaledbypause = true;

        this.anim.scon.SetScaleFully(0,0);
        
        animscale = scale;
    }

    public void Center(){
        rect.pivot = new Vector2(0.5f,0.5f);
    }
    
    void OnDestroy(){
        if(anim != null){
            Destroy(anim.gameObject);
        }
    }
    
    public void MakeMyScore(){
        flicker.myColor = FlickeringColor.GameColors.FRIEND;
        flicker.sat = 0.7f;
    }

}
