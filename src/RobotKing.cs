/*
 * Controls the robot king body: FixedUpdate moves it by `vel` and caches its rotation in radians.
 * While alive, Update tints it by stun state and every 0.1 s pushes enemies, agents and pickups
 * out from two points. Once dead, it runs a burst-by-burst explosion sequence that ends by
 * activating the carcass and destroying itself. Hatch impacts are passed on to RobotKingWalking at
 * two strengths.
 */
using UnityEngine;

public class RobotKing : MonoBehaviour {

    private RobotKingWalking walking;

    public RobotKingCarcass carcass;
    public DressingSpawner dress;

    public IndependentFlickerColor flicker;
    public LifeShit life;
    public SoundEffectsBank sfx;

    public Transform pushPos1;
    public Transform pushPos2;

    public Vector2 POSITION { get { return transform.position; } }
    public Vector2 vel;
    float rot;
    public float ROTATION { get { return rot; } }

    // Use this for initialization
    void Start () {
        walking = GetComponent<RobotKingWalking>();
        Destroy(gameObject.GetComponent<SpriteRenderer>());

        life = GetComponent<LifeShit>();
        dress = FindObjectOfType<DressingSpawner>();

        sfx = gameObject.AddComponent<SoundEffectsBank>();
        cam = FindObjectOfType<CameraBrain>();
    }

    /// <summary>
    /// Starts below zero so the first push happens on the first live frame.
    /// </summary>
    float pushchecktimer = -1;
	void FixedUpdate () {

        Vector2 pos = (Vector2)transform.position;
        // The position is integrated by hand from `vel`, not by a rigidbody.
        pos += vel * Time.deltaTime;
        transform.position = pos;

        rot = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;


    }

    private void Update()
    {
        if (life.DEAD)
        {
            Explode();
        }
        else
        {
            UpdateHurt();

            if (pushchecktimer < 0)
            {
                PushOutItemsFromMe();
            }
            else
            {
                pushchecktimer -= Time.deltaTime;
            }
        }
    }

    void PushOutItemsFromMe()
    {
        float pushwidth = 2.4f;
        float pushRad = 3f;

        // Each point is cleared for the enemy, agent and pickup layers separately, with width 2.4
        // and radius 3.
        GameControls.PushOut(GameSettings.SETTINGS.enemymask, pushPos1.position, pushwidth, pushRad, true);
        GameControls.PushOut(GameSettings.SETTINGS.agentmask, pushPos1.position, pushwidth, pushRad, true);
        GameControls.PushOut(GameSettings.SETTINGS.pickupmask, pushPos1.position, pushwidth, pushRad, true);

        GameControls.PushOut(GameSettings.SETTINGS.enemymask, pushPos2.position, pushwidth, pushRad, true);
        GameControls.PushOut(GameSettings.SETTINGS.agentmask, pushPos2.position, pushwidth, pushRad, true);
        GameControls.PushOut(GameSettings.SETTINGS.pickupmask, pushPos2.position, pushwidth, pushRad, true);

        pushchecktimer = 0.1f;
    }

    public void Hurt()
    {
        life.Hurt(Random.insideUnitCircle);
    }

    void UpdateHurt()
    {
        if(life.STUNNED)
        {
            flicker.sat = 0.1f;
            flicker.exp = 1;
        } else
        {
            flicker.sat = 0.3f;
            flicker.exp = 0.9f;
        }
    }

    CameraBrain cam;
    float explodeTimer;
    int explosions;
    void Explode()
    {
        // The camera is taken over only when this is the last enemy on screen and the player is
        // not wrecked or dead.
        if(GameControls.ENEMIESONSCREEN <= 1 && !GameControls.player.WRECKED && !GameControls.player.life.DEAD)
        { 
            cam.HighjackCamera(transform.position);
        }

        explodeTimer += Time.deltaTime;
        if (explodeTimer > 0.25f)
        {
            // After the first burst at 0.25 s, the timer restarts at 0.1–0.25, so the next burst
            // comes 0–0.15 s later.
            explodeTimer = Random.Range(0.1f, 0.25f);
            explosions++;

            // The first burst releases everything tied to the player's capture.
            if(explosions == 1)
            {
                // Free the player
                DieWithPlayer[] dies = FindObjectsOfType<DieWithPlayer>();
                for (int i = 0; i < dies.Length; i++)
                {
                    dies[i].Die(Random.Range(0f, 2f));
                }
            }

            ParticleBank.SPAWN.RobotSkull(POSITION + Random.insideUnitCircle * 3f, flicker.GenColor());
            dress.Explosion(POSITION + Random.insideUnitCircle * 3f);

            // The carcass takes over on the 41st burst.
            if (explosions > 40)
            {
                carcass.Activate(transform.position, transform.rotation);
                Destroy(gameObject);
            }
        }


        
    }
    
    public void DropHatch(Vector2 pos)
    {
        // A dropped hatch hits with strength 10, a hatch hit with 4.
        walking.Impact(pos, 10);
    }

    public void HatchHit(Vector2 pos)
    {
        walking.Impact(pos, 4);
    }
}
