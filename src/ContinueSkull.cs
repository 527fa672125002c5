/*
 * Drives a continue prompt drawn as a skull with a bar child. While undecided, the skull shakes
 * and sways and calls ScoreMenu.PayRune each time its timer runs out. CountUp raises a counter
 * that shakes the skull harder and bursts it at 4, and Bar ends the prompt the other way. Awake
 * builds the bar child before Start configures both SCON renderers. Callers read DECIDED, DIE and
 * CONTINUE, and the last two turn true only once switchDelay passes 1.
 */
using UnityEngine;

public class ContinueSkull : MonoBehaviour {

    SCON bar, scon;
    GameObject barob;
    RanDir brd, rd;
    Vector2 startpos;
    SoundEffectsBank sfx;
    float timer, switchDelay;
    int counter;
    bool burst, barred;

    ScoreMenu scoremenu;

    // Use this for initialization
    void Awake () {
        gameObject.AddComponent<AnimationBrain>();
        gameObject.AddComponent<FlickeringColor>();
        barob = new GameObject("bar");
        barob.transform.SetParent(transform, false);
        barob.AddComponent<AnimationBrain>();
        barob.AddComponent<FlickeringColor>();

        sfx = gameObject.AddComponent<SoundEffectsBank>();
    }

    private void Start()
    {
        scoremenu = FindObjectOfType<ScoreMenu>();
        

        scon = GetComponentInChildren<SCON>();
        scon.SetupScon("continueskull", scon.SortingLayer, -10000, 16);
        scon.SetSortingLayers(10000, 1);
        
        scon.AddAnimation("burst", 0, 14, false);
        scon.AddAnimation("idle", 20, 6, true);

        scon.flicker = GetComponent<FlickeringColor>();
        scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
        scon.flicker.coloredalways = true;

        bar = barob.GetComponentInChildren<SCON>();
        bar.SetupScon("continueskull", scon.SortingLayer + 1, 1, 16);
        bar.AddAnimation("idle", 14, 6, true);
        bar.SetScaleFully(0, 0);

        bar.flicker = barob.GetComponent<FlickeringColor>();
        bar.flicker.myColor = FlickeringColor.GameColors.ENEMY;
        bar.flicker.coloredalways = true;

        brd = gameObject.AddComponent<RanDir>();
        rd = gameObject.AddComponent<RanDir>();
        
        // Gives a two-second wait before the first ScoreMenu.PayRune call in Update.
        timer = 2f;

        startpos = transform.position;
        
    }
    public bool DIE
    {
        get
        {
            // Becomes true only after the burst animation has stayed on its last frame for over a
            // second.
            return burst && switchDelay > 1;
        }
    }
    public bool CONTINUE
    {
        get
        {
            // Bar starts switchDelay at -1, so this turns true about two seconds after the first
            // Bar call.
            return barred && switchDelay > 1;
        }
    }
    public bool DECIDED
    {
        get
        {
            return burst || barred;
        }
    }
    // Update is called once per frame
    void Update () {

        timer -= Time.deltaTime;

        if (burst)
        {
            scon.LoadAnimation("burst", false);
            scon.LOOPING = false;
            // switchDelay advances only once the non-looping burst animation reaches its last
            // frame; from then on the skull is hidden at zero scale.
            if (scon.ONLASTFRAME)
            {
                scon.SetScaleFully(0, 0);
                switchDelay += Time.deltaTime;
            }
        }
        else
        {
            
            // Shake amplitude scales with counter: at 0 the skull stays at startpos, and at 4 the
            // offset is 0.2 times the random direction.
            transform.position = startpos + (rd.Dir(2, 1) * 0.05f * (float)counter);
            barob.transform.localPosition = (brd.Dir(2, 1) * 0.1f);

            

            scon.SetRotationTarget(rd.DIR + (Vector2.up * 5), 0.2f);
            bar.SetRotationTarget(brd.DIR + (Vector2.up * 5), 0.2f);
            if(barred)
            {
                switchDelay += Time.deltaTime;
                // switchDelay runs up from -1, so s stays 1 for the first second and then shrinks
                // linearly to 0. The skull uses s squared, so at switchDelay 0.5 the bar is at 0.5
                // and the skull at 0.25.
                float s = 1 - Mathf.Clamp01(switchDelay);
                bar.SetScaleFully(s,s);
                scon.SetScaleFully(s * s, s * s);
                
            }
            else
            {
                // While undecided, this repeats every 0.75 seconds; CountUp and PayRune reset the
                // timer to 1.
                if (timer < 0)
                {
                    scoremenu.PayRune();
                    timer = 0.75f;
                }
            }
            
        }

    }
    public void Bar()
    {
        // Only the first call resets switchDelay, so repeated bars don't restart the fade.
        if (!barred) {
            switchDelay = -1;
        }
        bar.SetScale(1.25f, 1.25f);
        barred = true;
        sfx.ContinueSkullRetry();
        for (int i = 0; i < 4; i++)
        {
            DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, bar.GetColor(),Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, bar, Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.smallexplosion, transform.position, bar);
        }
        DPrtcls.Spawn(DPrtcls.Type.bigexplosion, transform.position, bar);
    }
    public void CountUp(int steps = 1)
    {
        int amount = 4;
        counter += steps;
        // counter is capped at 4, which is also the value that triggers the burst below.
        if(counter > amount) counter = amount;
        timer = 1f;
        for (int i = 0; i < 4; i++)
        {
            DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon.GetColor(), Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.smallexplosion, transform.position, scon);
        }
        DPrtcls.Spawn(DPrtcls.Type.bigexplosion, transform.position, scon);
        for (int i = 0; i < counter; i++)
        {
            // step is π, so p * 0.5 moves by quarter turns, and the blobs go out along (0,1),
            // (1,0), (0,-1) and (-1,0) for i = 0 to 3.
            float step = (Mathf.PI * 4) / amount;
            Vector2 vec = Vector2.zero;
            float p = (i * step);
            vec += new Vector2(Mathf.Sin(p * 0.5f), Mathf.Cos(p * 0.5f));
            DPrtcls.Spawn(DPrtcls.Type.blobsweat, transform.position, scon.GetColor(), vec);
        }

        // Grows the skull by 1.25 per count; PayRune shrinks it by 0.8, so one of each restores
        // the original scale.
        scon.SetScale(scon.Scale.x * 1.25f, scon.scale.y * 1.25f);
        
        rd.SetSpeed(counter * 4);
        brd.SetSpeed(counter * 4);
        if (counter >= amount)
        {
            sfx.ContinueSkullDead();
            burst = true;
        }
        
        sfx.ContinueSkullCount(counter * 0.4f);

    }

    public void PayRune()
    {
        sfx.ContinueSkullPay();
        timer = 1f;
        scon.SetScale(scon.Scale.x * 0.8f, scon.Scale.y * 0.8f);
        for (int i = 0; i < 4; i++)
        {
            DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon.GetColor(), Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
            DPrtcls.Spawn(DPrtcls.Type.smallexplosion, transform.position, scon);
        }
        DPrtcls.Spawn(DPrtcls.Type.bigexplosion, transform.position, scon);
    }


}
