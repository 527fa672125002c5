/*
 * Places one credits line on a canvas and scrolls it upward as the time passed to SetTime
 * advances, adding the wobble offset and tilt from ButtonWobble. Setup must run before the first
 * Update, because it fetches the RectTransform, wobble and canvas that Update reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsText : MonoBehaviour
{
    const float height = 64f;
    
    RectTransform rect;

    public Text text;
    Color c;
    Vector2 pos;
    
    ButtonWobble wob;
    Canvas canvas;
    
    float index = 0f;
    bool title = false;
    float wobspeed;
    
    float time = 0f;

    public float Height { get {return rect.rect.height; }}
    public float Ypos{get{return rect.position.y;}}

    void Update()
    {

        rect.rotation = Quaternion.Euler(0,0,wob.Angle(wobspeed));
        // Each unit that time runs past index lifts the line by 64 scaled pixels; with scaleFactor
        // 2, time 3 and index 1 it sits 256 pixels above pos, plus the wobble offset.
        rect.position = pos + wob.Offset(wobspeed) + Vector2.up*(height*canvas.scaleFactor) * (time-index);
    }

    public void SetTime(float t){
        time = t;
    }

    public void Setup(float index, Vector2 pos, string t,bool title){

        this.index = index;
        text = GetComponent<Text>();
        rect = GetComponent<RectTransform>();
        wob = GetComponent<ButtonWobble>();

        this.pos = pos;
        text.text = t;
        c = Color.white;
        this.title = title;

        // Title lines are blended further toward the background color (0.55 against 0.2), wobble
        // at a slower speed and are drawn 1.3 times larger.
        if(title){
            c = COLBOT.BlendColors(c,Camera.main.backgroundColor,0.55f,1);
            wobspeed = 0.5f;
            rect.localScale = Vector3.one*1.3f;
        } else{
            c = COLBOT.BlendColors(c,Camera.main.backgroundColor,0.2f,1);
            wobspeed = 10;
        }
        text.color = c;
        
        canvas = GetComponentInParent<Canvas>();
    }
}
