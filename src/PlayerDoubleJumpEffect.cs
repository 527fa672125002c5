/*
 * Animates one tile sprite for a double jump. It appears at a random offset with zero scale, grows
 * to full size while moving into place beside the player, and later shrinks and flies outward
 * before destroying itself. Setup must be called right after the component is added, because it
 * creates the renderer, cooldown and sound bank that Update uses. Each Update derives a size from
 * the cooldown's VAL and places the sprite relative to the tracked player position.
 */
using UnityEngine;

public class PlayerDoubleJumpEffect : MonoBehaviour
{

    public void Setup(Player player, int index, float jumpdelay, Vector2 positionoffset)
    {

        this.index = index;

        this.jumpdelay = jumpdelay;

        // A higher index shortens the lifetime and pushes the start point further out: index 2
        // gives mod 0.5 and a lifetime of 0.7–0.8 times 0.75.
        float mod = index * 0.25f;
        lifetime = new Cooldown(Random.Range(0.7f, 0.8f) * (1f - mod * 0.5f), false);
        lifetime.UNSCALED = true;
        playerpos = player.POSITION;
        startpos = positionoffset + new Vector2(0, -0.16f) - (Random.insideUnitCircle + new Vector2(0f, 1f)) * mod * 0.5f;
        offset = Random.insideUnitCircle - new Vector2(0, 1f);
        angle = Random.Range(-180, 180);
        scale = 1f;

        ren = gameObject.AddComponent< SpriteRenderer>();
        // Each higher index is drawn one sorting step further back.
        ren.sortingOrder = -1010 - index;
        ren.sprite = LevelSettings.SETTINGS.RandomTileSprite();

        transform.position = startpos + offset;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        transform.localScale = new Vector3(0, 0, 0);


        this.player = player;

        dietresh = 0.8f;


        sfx = gameObject.AddComponent<SoundEffectsBank>();
    }

    bool DYING
    {
        get
        {
            return lifetime.VAL > dietresh;
        }
    }

    Player player;
    Cooldown lifetime;
    SoundEffectsBank sfx;

    SpriteRenderer ren;

    Vector2 startpos;
    Vector2 offset;
    Vector2 playerpos;
    float angle;
    float scale;

    float jumpdelay;

    float dietresh;

    bool spawned = false;
    bool died = false;

    int index;

    void Update()
    {
        // The grow phase lasts 70% of jumpdelay: with 0.1, size falls from 1 at VAL 0 to 0 at VAL
        // 0.07. Past dietresh 0.8, size rises again and reaches 1 at VAL 1.0.
        float lifespan = jumpdelay * 0.7f;
        float size = Mathf.Max(( lifespan- lifetime.VAL) / lifespan, 0);

        if (DYING)
        {
            size = Mathf.Min((lifetime.VAL - dietresh) / (1f - dietresh), 1);
        }

        float fromzero = 1f - size;

        // OnSpawned fires once, on the first frame the sprite reaches full scale.
        if (fromzero > 0.9999f)
        {
            if (!spawned)
            {
                OnSpawned();
            }
            spawned = true;
        }

        // While growing, the sprite follows the player's x always but follows y only while the
        // player rises, so it does not sink with a falling player.
        if (size > 0 && !DYING)
        {
            playerpos.x = player.POSITION.x;
            if (player.plat.VELOCITY.y > 0)
            {
                playerpos.y = player.POSITION.y;
            }
        }


        transform.position = playerpos + startpos + offset * size;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle * size));
        transform.localScale = new Vector3(scale, scale, 0) * fromzero;

        // The lifetime counts only while the game is not paused, so the effect freezes during a
        // pause.
        if (!GameControls.PAUSED)
        {
            lifetime.Count();
            ren.color = LevelSettings.TileColor(index, LevelSettings.SETTINGS.tileColor, player.scon.FLICKER.GenColor(0));
        }

        if (DYING)
        {
            if (!died)
            {
                OnDying();
            }
            died = true;
        }

        if (lifetime.DONE)
        {
            Destroy(gameObject);
        }

    }

    void OnSpawned()
    {
        sfx.FakeTileAlive();
    }

    void OnDying()
    {
        offset = Random.insideUnitCircle * 0.5f;
        sfx.FakeTileDead();
    }
}
