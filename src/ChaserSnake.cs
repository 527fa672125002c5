/*
 * Steers a snake enemy toward a point near the player once chaseStarted is set. Its speed ramps up
 * to a cap based on difficulty and wobbles on a slow sine. Start builds a 25-link body chain,
 * gives each link a delayed death and an invincible, boppable trigger hitbox tied to the same
 * EnemyBrain, and hooks every link's death to this enemy's death. A static count of live snakes
 * spreads their targets apart, and Update moves the detached chain root behind the head each
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaserSnake : MonoBehaviour
{
    private PhysicsObject phys;
    private AnimationBrain anim;
    private RanDir randir;
    private LifeShit life;
    private EnemyBrain enemy;
    private float speed;
    private float speedtarget;
    private float sine;
    private float sinemod;
    public bool stayAbove = true;
    private List<DChain> chain;
    private static int snakeCounter;
    public bool chaseStarted;
    public DChain chainRoot;
    void Awake()
    {
        anim = GetComponent<AnimationBrain>();
        // The head sprite and chain root are unparented so they don't follow this transform;
        // Update places the chain root by hand.
        anim.gameObject.transform.SetParent(null);
        anim.scon.AddAnimation("idle", 0, 6, true);
        chainRoot.transform.SetParent(null);
    }
    void Start()
    {
        snakeCounter++;
        enemy = GetComponent<EnemyBrain>();
        life = GetComponent<LifeShit>();
        phys = GetComponent<PhysicsObject>();
        randir = gameObject.AddComponent<RanDir>();
        // A random phase and a frequency of 0.1 to 0.5 make each snake's speed wobble differ.
        sine = UnityEngine.Random.Range(-9999f, -9639f);
        sinemod = UnityEngine.Random.Range(0.1f, 0.5f);
        life.OnHurt += OnHurt;
        life.OnDeath += OnDeath;
        chain = chainRoot.CreateChain(25);
        // Link indices start at 1, so the first link bursts 0.1 s after death and the 25th at 2.5
        // s; the root gets index 0.
        int i = 1;
        foreach (DChain d in chain)
        {
            ChaserChainDeath chaindeath = d.gameObject.AddComponent<ChaserChainDeath>();
            chaindeath.index = i;
            i++;
            life.OnDeath += chaindeath.OnDeath;
            EnemyHitbox hitbox = chaindeath.gameObject.AddComponent<EnemyHitbox>();
            hitbox.autoPosition = false;
            hitbox.isActive = true;
            hitbox.boppable = true;
            hitbox.invincible = true;
            CircleCollider2D col = chaindeath.gameObject.AddComponent<CircleCollider2D>();
            col.isTrigger = true;
            hitbox.Setup(enemy);
        }
        life.OnDeath += chainRoot.gameObject.AddComponent<ChaserChainDeath>().OnDeath;
        GetComponent<DieOffscreen>().enabled = false;
    }


    // Update is called once per frame
    void Update()
    {
        if (!chaseStarted)
        {
            return;
        }
        // The offset from the player grows with the snake count; with 3 snakes it is 0.9 times the
        // random direction.
        Vector2 target = GameControls.player.POSITION + randir.DIR * snakeCounter*0.3f;
        sine += Time.deltaTime;
        float s = (0.3f + Mathf.Sin(sine* sinemod) * 0.1f) * speedtarget;
        speed = Mathf.Lerp(speed, s, 3 * Time.deltaTime);
        // The cap is 0.6 plus 0.1 per difficulty level. speedtarget rises by 0.25 × cap per
        // second, so it reaches the cap 4 s after starting from zero.
        float max = 0.6f + 0.1f * StateSaver.GAMEDIFFICULTY;
        speedtarget += Time.deltaTime * 0.25f * max;
        if (speedtarget > max)
        {
            speedtarget = max;
        }
        Vector2 dir = phys.VELOCITY;
        // While the player is wrecked, dir stays at the current velocity, so the snake coasts.
        if (!GameControls.player.WRECKED)
        {
            Vector2 dist = target - phys.POSITION;
            // Distances under 4 are stretched to 4, so the snake keeps pushing hard near the
            // player instead of slowing.
            if (dist.magnitude<4)
            {
                dist = dist.normalized*4;
            }
            dir = dist*2 + randir.DIR;
        }
        phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, dir * speed, 1 * Time.deltaTime);
        
        if (stayAbove)
        {
            if (transform.position.y < GameControls.player.POSITION.y)
            {
                phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, Vector2.zero, 0.5f * Time.deltaTime);
            }
        }
        // The head turns only while the steering vector is longer than 0.3.
        if (dir.magnitude>0.3f)
        { 
            anim.scon.SetRotationTarget(phys.VELOCITY, 0.2f);
        } 
        // The chain root sits half a unit behind the head, along its facing, and takes the head's
        // color.
        Vector2 p = phys.POSITION - anim.scon.rotation.normalized * 0.5f;
        chainRoot.transform.position = p;
        chainRoot.anim.scon.SetColors(anim.scon.GetColor(0), -1);
    }

    private void OnHurt()
    {
        // A hit stops the snake and restarts the speed ramp from zero.
        speedtarget = 0;
        speed = 0;
        phys.VELOCITY = Vector2.zero;
    }

    private void OnDeath()
    {
        ParticleBank.SPAWN.BigSkull(anim.scon, 0.75f);
        snakeCounter--;
        if (snakeCounter < 0)
        {
            snakeCounter = 0;
        }
    }
}
