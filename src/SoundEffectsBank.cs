/*
 * Maps game events to named sound clips. Gameplay code calls one public method per event: player
 * actions, enemy hurt, death and aggro, weapons, pickups, bosses, the merchant, tiles and menus.
 * Each method picks clip names, often with random suffixes, volumes and pitches, and hands them to
 * the SFX component that Awake attaches to the same GameObject. Most calls use PLAYDETACHED, while
 * a few use PLAY on that shared component or return the handle of a looping clip for the caller to
 * keep. Private base methods layer the sounds common to an enemy family, some methods pick a
 * family from the active scene name, and the tile sound family and the last explosion tail are
 * static state shared by every instance.
 */
using UnityEngine;

public class SoundEffectsBank : MonoBehaviour
{

    /// <summary>
    /// Passed as a volume, as a pitch and as the lower bound of random ranges all over the class,
    /// not only in merchant methods, so changing it alters many unrelated sounds.
    /// </summary>
    const float merchantVolume = 0.7f;

    /// <summary>
    /// Set in Awake and used by every method. Only AmmoHUDPopup and TileAlive check it for null
    /// before use.
    /// </summary>
    public SFX sfx;

    /// <summary>
    /// Static, so all instances share one value. It is rewritten from the active scene name on
    /// Awake and on each level load, and TileSoundName uses it to pick the family: 0 glitch tiles,
    /// 1 worldy, 2 worldx, 3 worldz.
    /// </summary>
    static int tileSoundIndex;

    /// <summary>
    /// Static handle to the most recent Explosion tail from any instance. It stays null until the
    /// first Explosion call.
    /// </summary>
    static SFX explosionTail2 = null;

    void Awake ()
    {
        // The new SFX sits on this GameObject, so sfx.transform is this object's own transform,
        // which BossDefeated relies on.
        sfx = gameObject.AddComponent <SFX>();
        // Covers the scene active when this object wakes; OnLevelWasLoaded covers later loads
        // while the object survives.
        CalcTileSoundIndex ();
    }

    /// <summary>
    /// The level index i is ignored, and the scene name is read again instead.
    /// </summary>
    void OnLevelWasLoaded (int i)
    {
        CalcTileSoundIndex ();
    }


    /// <summary>
    /// The order of the tests matters. "spacesally" also contains "sally", so it reaches 3 only
    /// because the fart/spacesally/deadland test runs before the robot/sally test. A name
    /// containing both "down" and "robot" gets 2.
    /// </summary>
    void CalcTileSoundIndex ()
    {
        // Reset first, so a scene matching no keyword falls back to the glitch-tile family instead
        // of keeping the previous scene's value.
        tileSoundIndex = 0;
        if ( LevelContains ("down"))
        {
            tileSoundIndex = 2;
        }
        else
        if ( LevelContains ("fart") || LevelContains ("spacesally") || LevelContains ("deadland"))
        {
            tileSoundIndex = 3;
        }
        else
        if ( LevelContains ("robot") || LevelContains ("sally"))
        {
            tileSoundIndex = 1;
        }
    }


    /// <summary>
    /// Read through the static GameControls.player. Most enemy death and weapon sounds check it and
    /// stay silent once the player is dead.
    /// </summary>
    bool PLAYERALIVE
    {
        get { return !GameControls.player.life.DEAD; }
    }


    /// <summary>
    /// Drops z by casting the position to Vector2 and passes it to CAM.ONSCREEN with the two values
    /// noted inline. The result gates the HeadBounce, JumpFly, WallJumper, DeathTomb and Flower
    /// sounds.
    /// </summary>
    bool ONSCREEN
    {
        get
        {   return CAM.ONSCREEN
            (
                (Vector2) transform.position
              , 2 // z
              , 2 // extra away fron camera
            );
        }
    }

    /// <summary>
    /// The float overload of Unity's Random.Range can return max as well as min.
    /// </summary>
    float rand (float min, float max)
    {
        return Random.Range (min, max);
    }


    /// <summary>
    /// With ints, max is exclusive, so rand(0, 2) yields 0 or 1 and rand(2, 6) yields 2 to 5. Every
    /// random integer clip suffix built in this class depends on that.
    /// </summary>
    int rand (int min, int max)
    {
        return Random.Range (min, max);
    }

    /// <summary>
    /// True half the time, since rand(0, 2) returns only 0 or 1.
    /// </summary>
    bool halfchance()
    {
        return rand (0, 2) == 0;
    }



    
    
    

    /// <summary>
    /// Volume rises by 0.1 per tier and saturates at tier 10, and pitch follows it offset by 0.5.
    /// Tier 4 gives volume 0.4 and pitch 0.9, tier 12 clamps to volume 1.0 and pitch 1.5, and a
    /// negative tier gives 0 and 0.5.
    /// </summary>
    public void NextComboTier (float tier)
    {
        float vol = Mathf.Clamp01 (tier * 0.1f);
        // Range(1, 8) excludes 8, so one of sfx_hard_fu_1 to sfx_hard_fu_7 is played.
        int i = Random.Range (1, 8);
        sfx.PLAYDETACHED ("sfx_hard_fu_" + i, vol, 0.5f + vol);
    }


    public void PlayerSpawn ()
    {
        // Levels whose settings set blackAndWhite get no respawn sound.
        if (!LevelSettings.SETTINGS.blackAndWhite)
        {
            sfx.PLAYDETACHED ("sfx_respawn");
        }
    }


    public void PlayerJump (float pitch)
    {
        // The pitch comes from the caller; PlayerDoubleJump plays the same clip at a fixed 1.8.
        sfx.PLAYDETACHED ("sfx_jump", 1.0f, pitch);
    }


    public void PlayerDoubleJump ()
    {
        sfx.PLAYDETACHED ("sfx_jump", 1.0f, 1.8f);
    }


    public void PlayerDoubleJumpStart ()
    {
        sfx.PLAYRANDOMDETACHED ("sfx_player_bounce_", 2, 0.25f, 1.5f);
    }


    /// <summary>
    /// index is appended right after "0", so index 1 plays sfx_walljump01, and an index of 10 would
    /// form sfx_walljump010.
    /// </summary>
    public void PlayerWalljump (int index)
    {
        sfx.PLAYDETACHED ("sfx_walljump0" + index);
    }


    public void PlayerLanded ()
    {
        sfx.PLAYDETACHED ("sfx_grounded", 0.2f);
    }


    public void PlayerDuckStretch ()
    {
        sfx.PLAYDETACHED ("sfx_ducking_stretch");
    }


    public void PlayerDuckCrouch ()
    {
        sfx.PLAYDETACHED ("sfx_ducking_duck");
    }


    public void PlayerDuckNormal ()
    {
        sfx.PLAYDETACHED ("sfx_ducking_normal");
    }


    /// <summary>
    /// Plays nothing.
    /// </summary>
    public void PlayerDroplet ()
    {
    }


    public void PlayerGetBackUp ()
    {
        // Three clips layered at default arguments.
        sfx.PLAYDETACHED ("sfx_respawn creature");
        sfx.PLAYDETACHED ("sfx_respawn second layer");
        sfx.PLAYDETACHED ("sfx_reload_V3");
    }


    public void PlayerHurt ()
    {
        sfx.PLAYRANDOMDETACHED ("sfx_player_hurt_", 3, 0.5f, merchantVolume);
        // Same sfx_beat layer and random ranges as EnemyHurtBase, but without HighPrio.
        sfx.PLAYDETACHED ("sfx_beat", rand (0.8f, 1.2f), rand (merchantVolume, 1));
        // The stem duck runs only while the player is still alive after the hit, so a hit that
        // leaves the player dead skips it.
        if (!GameControls.player.life.DEAD)
        {
            StemHandler.Duck (0.5f);
        }
    }


    public void PlayerDeath ()
    {
        // A random clip out of 3 player death clips, layered with sfx_die.
        sfx.PLAYRANDOMDETACHED ("sfx_player_death_", 3);
        sfx.PLAYDETACHED ("sfx_die");
    }


    public void PlayerTalk (float pitch = 1.0f)
    {
        // The returned handle is raised to high priority straight away.
        sfx.PLAYRANDOMDETACHED ("sfx_voice_", 7, 1.0f, pitch).HighPrio ();
    }


    /// <summary>
    /// The type tests are separate ifs, but a value can match only one, so at most one
    /// type-specific clip plays and sfx_toggle is always added. A head type not listed gets only
    /// the toggle, and skull and ant share sfx_head_pickup_01 with different volume and pitch.
    /// </summary>
    public void HeadPickup (PlayerHead.HeadType type)
    {
        if (type == PlayerHead.HeadType.skull)   sfx.PLAYDETACHED ("sfx_head_pickup_01", 0.3f, 0.8f);
        if (type == PlayerHead.HeadType.brick)    sfx.PLAYDETACHED ("Head_Bighead");
        if (type == PlayerHead.HeadType.teddy)    sfx.PLAYDETACHED ("Head_Cunthead");
        if (type == PlayerHead.HeadType.ghost)    sfx.PLAYDETACHED ("Head_firehead");
        if (type == PlayerHead.HeadType.gun)      sfx.PLAYDETACHED ("Head_GUNFACE");
        if (type == PlayerHead.HeadType.shit)     sfx.PLAYDETACHED ("sfx_poohead");
        if (type == PlayerHead.HeadType.ant)      sfx.PLAYDETACHED ("sfx_head_pickup_01", 1,1.4f);
        sfx.PLAYDETACHED ("sfx_toggle");
    }


    public void HeadDrop (PlayerHead.HeadType type)
    {
        // Same clips as HeadPickup, mostly at pitch 1.5, with sfx_toggle always played last at 1.5
        // as well.
        if (type == PlayerHead.HeadType.skull)   sfx.PLAYDETACHED ("sfx_head_pickup_01", 0.3f, 1.2f);
        if (type == PlayerHead.HeadType.brick)    sfx.PLAYDETACHED ("Head_Bighead", 1, 1.5f);
        if (type == PlayerHead.HeadType.teddy)    sfx.PLAYDETACHED ("Head_Cunthead", 1, 1.5f);
        if (type == PlayerHead.HeadType.ghost)    sfx.PLAYDETACHED ("Head_firehead", 1, 1.5f);
        if (type == PlayerHead.HeadType.gun)      sfx.PLAYDETACHED ("Head_GUNFACE", 1, 1.5f);
        if (type == PlayerHead.HeadType.shit)     sfx.PLAYDETACHED ("sfx_poohead", 1, 1.5f);
        if (type == PlayerHead.HeadType.ant)      sfx.PLAYDETACHED ("sfx_head_pickup_01", 1, 1.6f);
        sfx.PLAYDETACHED ("sfx_toggle", 1, 1.5f);
    }


    public void HeadBounce ()
    {
        // Bounces of heads off camera stay silent.
        if ( ONSCREEN)
        {
            sfx.PLAYRANDOMDETACHED ("sfx_skull_bounce_", 2, 0.3f);
        }
    }


    public void BackpackBounce ()
    {
        // 11 + rand(0, 2) picks sfx_small_detail_11 or _12, at a volume between 0.5 and 1.0.
        sfx.PLAYDETACHED ("sfx_small_detail_" + (11 + rand (0, 2)), rand (0.5f, 1.0f));
    }


    public void BackpackDrop ()
    {
        sfx.PLAYDETACHED ("sfx_throw", 1.0f, merchantVolume);
    }


    public void BackpackPickup (Backpack.Type t)
    {
        // The toggle and detail layers always play first, then one clip for the backpack type; a
        // type with no matching test gets only those two.
        sfx.PLAYDETACHED ("sfx_toggle");
        sfx.PLAYDETACHED ("sfx_small_detail_11");
        if (t == Backpack.Type.reload)          sfx.PLAYDETACHED ("Backpack_small_pickup");
        if (t == Backpack.Type.explosion)       sfx.PLAYDETACHED ("Backpack_chickenleg pickup");
        if (t == Backpack.Type.fastShot)        sfx.PLAYDETACHED ("Backpack_shark_recharge");
        if (t == Backpack.Type.invincibility)   sfx.PLAYDETACHED ("Backpack_Godbox_pickup");
        if (t == Backpack.Type.ankh)            sfx.PLAYDETACHED ("sfx_ankh_put on");
        if (t == Backpack.Type.ball)            sfx.PLAYDETACHED ("sfx_ballbackpack");
    }


    public void BackpackUse (Backpack.Type t)
    {
        // Unlike pickup, there is no common layer here, so a type not listed plays nothing.
        if (t == Backpack.Type.reload)         sfx.PLAYDETACHED ("Backpack_small_pickup");
        if (t == Backpack.Type.explosion)      sfx.PLAYDETACHED ("Backpack_chickenleg pickup");
        if (t == Backpack.Type.fastShot)       sfx.PLAYDETACHED ("Backpack_shark_recharge");
        if (t == Backpack.Type.invincibility)  sfx.PLAYDETACHED ("Backpack_Godbox_pickup");
        if (t == Backpack.Type.ankh)           sfx.PLAYDETACHED ("sfx_ankh_reborn");
        if (t == Backpack.Type.ball)           sfx.PLAYDETACHED ("sfx_ballbackpack_use");
    }


    public void BackpackRecharge (Backpack.Type t)
    {
        // Type-specific clip only, with no toggle layer.
        if (t == Backpack.Type.explosion)      sfx.PLAYDETACHED ("Backpack_chickenleg recharge");
        if (t == Backpack.Type.fastShot)       sfx.PLAYDETACHED ("Backpack_shark_pickup");
        if (t == Backpack.Type.invincibility)  sfx.PLAYDETACHED ("Backpack_Godbox_recharge");
        if (t == Backpack.Type.reload)         sfx.PLAYDETACHED ("Backpack_small_recharge");
        if (t == Backpack.Type.ankh)           sfx.PLAYDETACHED ("sfx_ankh_put on");
        if (t == Backpack.Type.ball)           sfx.PLAYDETACHED ("sfx_ballbackpack");
    }


    public void GodBoxPop (float index)
    {
        // index raises both values: 0 gives volume 0.5 and pitch 1.0, and 3 gives volume 0.8 and
        // pitch 1.6.
        sfx.PLAYDETACHED ("Backpack_Godbox_recharge", 0.5f + index * 0.1f, 1f + index * 0.2f).HighPrio ();
    }


    public void PlayerBlobSweat (int index)
    {
        // Pitch is 0.5 plus 0.2 per index: index 0 gives 0.5, and index 2 gives 0.9.
        sfx.PLAYDETACHED ("sfx_shotgun shot is ready", 0.3f, 0.5f + 0.2f * index);
    }



    public void UnlockedGear ()
    {
        // Invoke finds the method by its string name after one second, so renaming
        // PlayUnlockedGear stops this sound without a compile error. The call is also lost if this
        // GameObject is destroyed before the delay ends.
        Invoke ("PlayUnlockedGear", 1.0f);
    }


    void PlayUnlockedGear ()
    {
        sfx.PLAYDETACHED ("More hearts", 0.3f, 0.5f);
    }


    void EnemyHurtBase(float vol = 1)
    {
        // Shared hurt layer for most enemies outside the Down family, also used by ChestBopped and
        // MerchantGetRune. vol scales a random 0.8 to 1.2, and the pitch is random between
        // merchantVolume and 1.
        sfx.PLAYDETACHED ("sfx_beat", rand (0.8f, 1.2f) * vol, rand (merchantVolume, 1)).HighPrio ();
    }


    void enemyDeathBase ()
    {
        // Generic death layer, which also ducks the stems by 0.5.
        sfx.PLAYDETACHED ("sfx_enemy_death_01", rand (0.8f, 1.2f), rand (merchantVolume, 1)).HighPrio ();
        StemHandler.Duck (0.5f);
    }


    public void EnemyBopped ()
    {
        sfx.PLAYDETACHED ("sfx_enemy_death_04", 0.3f, 2.5f);
        // Ducks with 0 instead of the 0.5 used by enemy deaths.
        StemHandler.Duck (0f);
    }


    public void RandomDeathSound (float vol)
    {
        // Picks one of the four family death layers, each with equal odds, all scaled by vol.
        int r = Random.Range (0, 4);

        int count = 0;
        // count++ compares before it increments, so the four tests check r against 0, 1, 2 and 3
        // in turn and exactly one matches. For r = 2, the third test calls DownEnemyDeathBase.
        // Adding a family needs the Range bound raised too.
        if (r == count ++) CaveEnemyDeathBase (vol);
        if (r == count ++) RobotDeathBase (vol);
        if (r == count ++) DownEnemyDeathBase (vol);
        if (r == count ++) FartEnemyDeathBase (vol);
    }


    

    // waspmole, goblin
    void CaveEnemyDeathBase (float vol = 1)
    {
        // Random volume 0.8 to 1.2 scaled by vol, random pitch from merchantVolume to 1, at high
        // priority.
        sfx.PLAYDETACHED ("sfx_enemy_death_02", rand (0.8f, 1.2f) * vol, rand (merchantVolume, 1.0f)).HighPrio ();
    }


    public void GoblinHurt ()
    {
        EnemyHurtBase();
        // Generic hurt layer plus one of 6 enemy hurt clips at 1.1.
        sfx.PLAYRANDOMDETACHED ("sfx_enemy_hurt_", 6, 1f, 1.1f);
    }


    public void GoblinDeath ()
    {
        // Like most death methods here, this stays silent while the player is dead, and it stacks
        // three layers: cave, generic and goblin.
        if (PLAYERALIVE)
        {
            CaveEnemyDeathBase();
            enemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_death_test_01", rand (0.8f, 1.2f), 1.1f);
        }
    }


    
    // mole, hedgehogtoad
    public void MoleHurt ()
    {
        EnemyHurtBase();
        // One of 3 hedge hurt clips on top of the generic hurt layer.
        sfx.PLAYRANDOMDETACHED ("sfx_hedge_hurt_", 3, 1f, 1.1f);
    }

    public void MoleHitOnShield ()
    {
        // No hurt layer; one of 8 shield-hit clips.
        sfx.PLAYRANDOMDETACHED ("sfx_bullet_hit_shield_", 8, 1f, merchantVolume);
    }


    public void MoleDeath ()
    {
        // Cave layer, generic layer and the hedge death clip at pitch 0.8.
        if (PLAYERALIVE)
        {
            CaveEnemyDeathBase();
            enemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_hedge_death", 1f, 0.8f);
        }
    }


    public void MoleSpikesAway ()
    {
        sfx.PLAYDETACHED ("sfx_hedge_spike_go_back");
    }


    public void MoleSpikes ()
    {
        sfx.PLAYDETACHED ("sfx_hedge_01");
    }

    
    public void MoleReact ()
    {
        // One of 2 react clips at default settings.
        sfx.PLAYRANDOMDETACHED ("sfx_hedge_react_", 2);
    }


    public void BatHurt ()
    {
        EnemyHurtBase();
        // Same layers and arguments as DropperHurt.
        sfx.PLAYRANDOMDETACHED ("sfx_bat_hurt_", 4, 1.0f, merchantVolume);
    }


    public void BatDeath ()
    {
        if (PLAYERALIVE)
        {
            // Ducks again after enemyDeathBase's own duck, with the same 0.5.
            CaveEnemyDeathBase();
            enemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_bat_death_01", rand (0.3f, 0.5f));
            StemHandler.Duck (0.5f);
        }
    }


    public void BatAggro ()
    {
        // DropperAggro plays the same 3 aggro clips at pitch 1 instead of 1.2.
        sfx.PLAYRANDOMDETACHED ("sfx_aggro_", 3, 1f, 1.2f);
    }


    public void BatLoseAggro ()
    {
        // Same clip and settings as DropperHitGround.
        sfx.PLAYDETACHED ("sfx_bat_02", 0.8f, 0.2f);
    }


    public void DropperAggro ()
    {
        sfx.PLAYRANDOMDETACHED ("sfx_aggro_", 3, 1f, 1);
    }


    public void DropperHitGround ()
    {
        sfx.PLAYDETACHED ("sfx_bat_02", 0.8f, 0.2f);
    }


    public void DropperHurt ()
    {
        EnemyHurtBase();
        sfx.PLAYRANDOMDETACHED ("sfx_bat_hurt_", 4, 1.0f, merchantVolume);
    }


    public void DropperDeath ()
    {
        if (PLAYERALIVE)
        {
            // Same sequence as BatDeath.
            CaveEnemyDeathBase();
            enemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_bat_death_01", rand (0.3f, 0.5f));
            StemHandler.Duck (0.5f);
        }
    }



    // devil runner, fatbug,wall canon, biteFly
    void DownEnemyHurtBase ()
    {
        // Range(1, 6) appends 1 to 5, giving sfx_creature_emote_cc_01 to _05.
        string path = "sfx_creature_emote_cc_0";
        path += UnityEngine.Random.Range (1, 6);
        sfx.PLAYDETACHED (path);
        // The blaster layer is added on every Down-family hurt.
        sfx.PLAYDETACHED ("sfx_down_blaster");
    }


    void DownEnemyDeathBase (float vol = 1)
    {
        string n = "sfx_death_0";
        // Range(0, 100) < 50 is a 50/50 split between sfx_death_02 and sfx_death_03.
        if (UnityEngine.Random.Range (0, 100) < 50)
        {
            n += "2";
        }
        else
        {
            n += "3";
        }
        // All five layers take vol, and only the last gets a random pitch, 1.1 to 1.3.
        sfx.PLAYDETACHED (n, vol, 1);
        sfx.PLAYDETACHED ("sfx_death_01", vol);
        sfx.PLAYDETACHED ("sfx_down_candyshot2", vol);
        sfx.PLAYDETACHED ("sfx_down_feed", vol);
        sfx.PLAYDETACHED ("enemydeath_02 downworld", vol, UnityEngine.Random.Range (1.1f, 1.3f));
    }


    // We have the biteFly also called fatbugGranny (fatbugSmall) and fatbug (big) 
    public void BiteFlyAggro ()
    {
        // rand(2, 6) gives sfx_down_shakers2 to 5; BiteFlyAttack uses shakers6.
        sfx.PLAYDETACHED ("sfx_down_shakers" + rand (2, 6));
    }


    public void BiteFlyAttack ()
    {
        sfx.PLAYDETACHED ("sfx_down_shakers6", 1f, rand(1.25f, 1.5f));
    }


    public void BiteFlyDeath ()
    {
        if (PLAYERALIVE)
        {
            DownEnemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_down_shakers" + rand (2, 6));
            // Added after the Down death layer and a random shaker.
            sfx.PLAYDETACHED ("sfx_death_");
        }
    }


    public void DevilRunnerAggro ()
    {
        // One of three cutise clips, each at 1/3.
        int i = rand (0, 3);
        if (i == 0) sfx.PLAYDETACHED ("sfx_cutise_02");
        if (i == 1) sfx.PLAYDETACHED ("sfx_cutise_04");
        if (i == 2) sfx.PLAYDETACHED ("sfx_cutise_07");
    }


    public void DevilRunnerJump ()
    {
        // Clips 19 to 21 of the series; DevilRunnerHurt uses 22 to 24.
        sfx.PLAYDETACHED ("sfx_down_test_v3_" + rand (19, 22));
    }


    public void DevilRunnerHurt ()
    {
        DownEnemyHurtBase();
        sfx.PLAYDETACHED ("sfx_down_test_v3_" + rand (22, 25));
    }


    public void DevilRunnerDeath ()
    {
        if (PLAYERALIVE)
        {
            DownEnemyDeathBase();
            // Each Down-family death adds one fixed clip of the _v3_ series after the shared
            // layer.
            sfx.PLAYDETACHED ("sfx_down_test_v3_17");
        }
    }


    public void FatbugDeath ()
    {
        if (PLAYERALIVE)
        {
            DownEnemyDeathBase();
            sfx.PLAYDETACHED ("sfx_down_test_v3_03");
        }
    }


    public void FatbugHurt ()
    {
        if (PLAYERALIVE)
        {
            DownEnemyHurtBase();
            // Forms sfx_down_test19 to sfx_down_test22, without the _v3_ part; like the other
            // Fatbug methods, this is silent while the player is dead.
            sfx.PLAYDETACHED ("sfx_down_test" + rand (19, 23));
        }
    }


    public void FatbugShoot ()
    {
        if (PLAYERALIVE)
        {
            // "sfx_down_test1" plus 2 to 4 gives sfx_down_test12, 13 or 14; WallCanonShoot builds
            // the same names.
            string n = "sfx_down_test1" + rand (2, 5);
            sfx.PLAYDETACHED (n, 1f, merchantVolume);
        }
    }
 


    public void WallCanonHurt ()
    {
        // Clips 10 to 13 of the _v3_ series, with the blaster layer.
        string n = "sfx_down_test_v3_" + rand (10, 14);
        sfx.PLAYDETACHED (n);
        sfx.PLAYDETACHED ("sfx_down_blaster");
    }


    public void WallCanonDeath ()
    {
        if (PLAYERALIVE)
        {
            DownEnemyDeathBase();
            sfx.PLAYDETACHED ("sfx_down_test_v3_08");
        }
    }


    public void WallCanonShoot (float pitch)
    {
        if (PLAYERALIVE)
        {
            string n = "sfx_down_test1" + rand (2, 5);
            sfx.PLAYDETACHED (n, 1f, pitch);
        }
    }



    public void WallSlugHurt ()
    {
        // This test is case-sensitive on "Down", while WallSlugDeath, the DevilBall methods and
        // IS_DOWNWORLD lower-case the name first. A scene named "downA" therefore gets
        // EnemyHurtBase here and the Down layer on death.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.Contains ("Down"))
        {
            DownEnemyHurtBase ();
        }
        else
        {
            EnemyHurtBase();
        }
        sfx.PLAYRANDOMDETACHED ("sfx_enemy_hurt_", 6, 1f, 1.1f);
    }


    public void WallSlugDeath ()
    {
        if (PLAYERALIVE)
        {
            // Case-insensitive, the same test as IS_DOWNWORLD.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.ToLower().Contains ("down"))
            {
                DownEnemyDeathBase ();
            }
            else
            {
                enemyDeathBase();
            }
            sfx.PLAYDETACHED ("sfx_death_test_01", rand (0.8f, 1.2f), 1.1f);
        }
    }

    

    // walkervision, shooter, blobsmoker, ballerBot, boxbot, 
    void RobotHurtBase (float pitch = 1)
    {
        // i is 0 to 3: 0 keeps the bare name and 1 to 3 append 2 to 4. That gives sfx_robot jump
        // on, on2, on3 or on4, each at 1/4.
        string n = "sfx_robot jump on";
        int i = rand (0, 4);
        if (i == 1) n += 2;
        if (i == 2) n += 3;
        if (i == 3) n += 4;
        // All four layers get their own random pitch from 0.8 to 1.2.
        sfx.PLAYDETACHED (n, 1f, rand (0.8f, 1.2f));
        sfx.PLAYDETACHED ("sfx_machinex_ouch", 0.8f, rand (0.8f, 1.2f));
        sfx.PLAYDETACHED ("sfx_machinex_01", 0.5f, rand (0.8f, 1.2f));
        sfx.PLAYDETACHED ("sfx_machinex_09", 0.5f, rand (0.8f, 1.2f));
    }


    // walker, cave(blob) smoker, shooter, ballerBot, boxbot
    void RobotDeathBase (float vol = 1)
    {
        // Single robot death layer, scaled by vol, at a random pitch from 1.2 to 1.4.
        sfx.PLAYDETACHED ("enemydeath_02 robot_02", vol, UnityEngine.Random.Range (1.2f, 1.4f));
    }


    /// <summary>
    /// Starts a looping amb_radio (fourth argument true) and returns its handle, which the caller
    /// must keep to stop it later.
    /// </summary>
    public SFX RobotSmoking ()
    {
        // The local sfx hides the field, hence this.sfx for the call.
        SFX sfx = this.sfx.PLAYDETACHED ("amb_radio", 1f, rand (0.9f, 1.1f), true);
        // Seeks to a random point between 0 and the clip length, so each call starts the loop at a
        // different position.
        sfx.SOURCE.time = rand (0f, sfx.SOURCE.clip.length);
        return sfx;
    }


    public void RobotWalkerHurt ()
    {
        RobotHurtBase ();
        sfx.PLAYDETACHED ("sfx_machinex_05", 1f, rand (0.8f, 1.2f));
    }


    public void RobotWalkerDeath ()
    {
        if (PLAYERALIVE)
        {
            // Hurt set, robot death layer and two walker-specific clips.
            RobotHurtBase ();
            RobotDeathBase ();
            sfx.PLAYDETACHED ("sfx_machinex_02", 1f, rand (0.8f, 1.2f));
            sfx.PLAYDETACHED ("sfx_beefy part of something", 1f, rand (0.8f, 1.2f));
        }
    }


    public void RobotPanic (float pitch)
    {
        int i = rand (0, 3);
        // pitch is added to the random base: with pitch 0.5, the first branch gives 1.1 to 1.5 and
        // the second gives 1.8 to 2.1.
        if (i == 0) sfx.PLAYDETACHED ("sfx_machine_aggro", 0.3f, rand (0.6f, 1.0f) + pitch);
        if (i == 1) sfx.PLAYDETACHED ("sfx_machine_01", 0.3f, rand (1.3f, 1.6f) + pitch);
        if (i == 2) sfx.PLAYDETACHED ("sfx_machinex_0", 0.3f, rand (1.3f, 1.6f) + pitch);
        if (i == 3) sfx.PLAYDETACHED ("sfx_machinex_03", 0.3f, rand (1.3f, 1.6f) + pitch);
        if (i == 4) sfx.PLAYDETACHED ("sfx_machinex_01", 0.3f, rand (1.3f, 1.6f) + pitch);
    }


    public void RobotShooterHurt ()
    {
        RobotHurtBase ();
        sfx.PLAYDETACHED ("sfx_chattycreature_06", 1f, rand (0.8f, 1.2f));
    }


    public void RobotShooterDeath ()
    {
        if (PLAYERALIVE)
        {
            // Robot death layer, the full hurt set and a chatty clip.
            RobotDeathBase ();
            RobotHurtBase ();
            sfx.PLAYDETACHED ("sfx_chattycreature_01", 1f, rand (0.8f, 1.2f));
        }
    }

    // Shooter about to fire
    public void RobotAboutToFire ()
    {
        if (PLAYERALIVE)
        {
            // Starts at 3 and switches to 5 half the time: sfx_chattycreature_03 or _05.
            int i = 3;
            if (rand(0,2) == 1) i = 5;
            sfx.PLAYDETACHED ("sfx_chattycreature_0" + i, 1f, rand (0.8f, 1.2f));
        }
    }


    public void RobotTurretAggro ()
    {
        if (PLAYERALIVE)
        {
            // sfx_chattycreature_04 or _07, each half the time, at half volume.
            int i = 4;
            if (rand (0, 2) == 1) i = 7;
            sfx.PLAYDETACHED ("sfx_chattycreature_0" + i, 0.5f, rand (1.0f, 1.4f));
        }
    }


    public void RobotTurretShoot ()
    {
        if (PLAYERALIVE)
        {
            // Two layers sharing the same 1.3 to 1.4 pitch range.
            sfx.PLAYDETACHED ("sfx_crunchy", 1f, rand (1.3f, 1.4f));
            sfx.PLAYDETACHED ("sfx_gunner4_01", 1f, rand (1.3f, 1.4f));
        }
    }


    public void BallerBotAggro ()
    {
        sfx.PLAYDETACHED ("sfx_teleport_open", 0.5f, 1.2f);
    }


    public void BallerBotLoseAggro ()
    {
        sfx.PLAYDETACHED ("beast give up");
    }


    public void BallerBotRolling ()
    {
        // One of 12 detail clips at low priority, unlike the high-priority hurt and death layers.
        sfx.PLAYRANDOMDETACHED ("sfx_small_detail_", 12, 0.3f, 0.5f).LowPrio ();
    }


    public void BallerBotStopRolling ()
    {
    }


    public void BallerBotDeath ()
    {
        if (PLAYERALIVE)
        {
            RobotDeathBase ();
            RobotHurtBase (1.5f);
            // Played after the robot death and hurt layers.
            sfx.PLAYDETACHED ("sfx_player_death_02", 1f, 1.4f);
        }
    }



    public void BallerBotHurt ()
    {
        RobotHurtBase ();
        sfx.PLAYDETACHED ("sfx_deebap", 1f, 1.5f);
    }


    public SFX BoxBotFlyingLoop ()
    {
        // Returns a looping handle the caller owns; nothing in this class stops it.
        return sfx.PLAYDETACHED ("sfx_machinex_09", 1f, 1f, true);
    }


    public void BoxBotAggro ()
    {
        sfx.PLAYDETACHED ("machine4");
    }


    public void BoxBotLoseAggro ()
    {
        // Same clip as BoxBotAggro, lowered to pitch merchantVolume.
        sfx.PLAYDETACHED ("machine4", 1f, merchantVolume);
    }


    public void BoxBotDeath ()
    {
        if (PLAYERALIVE)
        {
            RobotDeathBase ();
            RobotHurtBase (2f);
            sfx.PLAYDETACHED ("machine4", 1f, 2);
            sfx.PLAYDETACHED ("sfx_robot wjine");
        }
    }


    public void BoxBotHurt ()
    {
        RobotHurtBase (2f);
        sfx.PLAYDETACHED ("machine4", 1f, 1.5f);
    }



    public void FakePlatVanish ()
    {
        sfx.PLAYDETACHED ("sfx_vinyl slow");
    }


    public void FakePlatStepped ()
    {
        sfx.PLAYDETACHED ("sfx_cute", 0.8f, 0.5f);
    }


    public void FakePlatAppear ()
    {
        sfx.PLAYDETACHED ("sfx_bottletams", 0.8f);
    }


    // Ghost, cloudHead, bigCloudHead,Wallgoober, backWall, Devil Ball, Jumper, FlyingSkull, Bouncheh
    void FartEnemyDeathBase (float vol = 1)
    {
        string s = "sfx_dw_Darkboom";
        // Darkboom or Darkboom2, each half the time.
        if (halfchance()) s += "2";
        // Only these first two layers scale with vol; the deathworld4 layer below always plays at
        // volume 1.
        sfx   .PLAYDETACHED (s, rand (0.8f, 1.2f) * vol, rand (merchantVolume, 1)).HighPrio ();
        sfx.PLAYDETACHED ("sfx_enemy_death_01", rand (0.8f, 1.2f) * vol, rand (merchantVolume, 1)).HighPrio ();
        s = "enemydeath_02 deathworld4";
        sfx.PLAYDETACHED (s, 1, rand (1.1f, 1.3f));
        StemHandler.Duck (0.5f);
    }
     

    // Ghost, cloudHead, bigCloudHead,Wallgoober, backWall, Devil Ball, Jumper, FlyingSkull, Bouncheh
    void FartEnemyHurtBase ()
    {
        // rand(1, 3) appends 1 or 2: sfx_dw_thumpspinnershot_01 or _02.
        sfx.PLAYDETACHED ("sfx_dw_thumpspinnershot_0" + rand(1,3), rand (0.8f, 1.2f), rand (merchantVolume, 1)).HighPrio ();
        sfx.PLAYDETACHED ("sfx_dw_dakkka", rand (0.8f, 1.2f), rand (0.9f, 1.1f)).HighPrio ();
    }


    public void GhostAppear ()
    {
        sfx.PLAYDETACHED ("sfx_ghost_appear");
    }
    public void GhostDisappear ()
    {
        sfx.PLAYDETACHED ("sfx_ghost_hide");
    }


    public void GhostHurt ()
    {
        FartEnemyHurtBase();

        // Same bat hurt clips as BatHurt, over the Fart-family hurt layer.
        sfx.PLAYRANDOMDETACHED ("sfx_bat_hurt_", 4, 1.0f, merchantVolume);
    }


    public void GhostDeath ()
    {
        // The early return has the same effect as the if (PLAYERALIVE) blocks used in earlier
        // death methods.
        if ( !PLAYERALIVE) return;
    
        FartEnemyDeathBase();
        sfx.PLAYDETACHED ("sfx_bat_death_01", rand (0.3f, 0.5f));
        StemHandler.Duck (0.5f);
    }


    public void CloudlingDeath ()
    {
        if ( !PLAYERALIVE) return;
    
        FartEnemyDeathBase (1f);
        StemHandler.Duck(0.5f);

        string dir = "sfx_dw_emote2";
        // Three-way pick: 1/3 for sfx_dw_emote20, and the other 2/3 split by halfchance, so _21
        // and _22 also get 1/3 each.
        if ( rand (0,3) == 0)
        {
            dir += "0";
        }
        else if (halfchance())
        {
            dir += "1";
        }
        else
        {
            dir += "2";
        }
        sfx.PLAYDETACHED (dir, 1.0f, 1.5f);
    }


    public void CloudlingSpawn ()
    {
        // The trailing space is part of the name: sfx_dw_moan 3 or sfx_dw_moan 4.
        string dir = "sfx_dw_moan ";
        if (halfchance())
        {
            dir += "3";
        }
        else
        {
            dir += "4";
        }
        sfx.PLAYDETACHED (dir, 1.0f, rand(1,1.25f));

    }


    public void BigCloudDeath ()
    {
        if ( !PLAYERALIVE) return;
        FartEnemyDeathBase (1f);
        sfx.PLAYDETACHED ("sfx_dw_moan death");
        // rand(0, 4) appends 0 to 3, so sfx_dw_emote23 can play here, which the three-way picks in
        // CloudlingDeath and BigCloudHurt never produce.
        sfx.PLAYDETACHED ("sfx_dw_emote2" + rand(0,4));
        StemHandler.Duck(0.5f);
    }


    public void BigCloudHurt ()
    {
        FartEnemyHurtBase();
        sfx.PLAYDETACHED ("sfx_dw_moan 3", 1, rand(1,1.25f));
        string dir = "sfx_dw_emote2";
        // Same three-way pick as CloudlingDeath, at pitch 1.
        if ( rand (0,3) == 0)
        {
            dir += "0";
        }
        else if (halfchance())
        {
            dir += "1";
        }
        else
        {
            dir += "2";
        }
        sfx.PLAYDETACHED (dir, 1.0f, 1);
    }


    public void BopSkullHurt ()
    {
        FartEnemyHurtBase();
        // Quieter hollow hit pitched up by 1.5 to 1.75.
        sfx.PLAYDETACHED ("sfx_dw_hollowBIG2", 0.5f, rand(1.5f, 1.75f));
    }


    public void BopSkullDeath ()
    {
        if ( !PLAYERALIVE) return;
        FartEnemyDeathBase(1);
        sfx.PLAYDETACHED ("sfx_dw_hollow08", 1, rand(1.5f, 1.75f));
    }


    public void JumpFlyHurt ()
    {
        // JumpFly and WallJumper hurt sounds are also muted while the player is dead, unlike most
        // other hurt methods.
        if ( !PLAYERALIVE) return;
        FartEnemyHurtBase();
        sfx.PLAYDETACHED ("sfx_dw_bumps1mod");
    }


    public void JumpFlyDeath ()
    {
        if ( !PLAYERALIVE) return;
        FartEnemyDeathBase();
        sfx.PLAYDETACHED ("sfx_dw_bumps2mod");
    }


    public void JumpFlyJump ()
    {
        // Jumps and flight starts off camera stay silent.
        if ( ONSCREEN)
        {
            sfx.PLAYDETACHED ("sfx_dw_bopmod");
        }
    }


    public void JumpFlyStartFlying ()
    {
        if ( ONSCREEN)
        {
            sfx.PLAYDETACHED ("sfx_dw_speed2", 0.3f);
        }
    }


    public void WallJumperHurt ()
    {
        if ( !PLAYERALIVE) return;
        FartEnemyHurtBase();
        sfx.PLAYDETACHED ("sfx_dw_bumps1");
    }


    public void WallJumperDeath ()
    {
        if ( !PLAYERALIVE) return;
        FartEnemyDeathBase();
        sfx.PLAYDETACHED ("sfx_dw_bumps2");
    }


    public void WallJumperJump ()
    {
        if ( ONSCREEN)
        {
            sfx.PLAYDETACHED ("sfx_dw_bop");
        }
    }


    public void WallJumperWallJump ()
    {
        if ( ONSCREEN)
        {
            sfx.PLAYDETACHED ("sfx_dw_bop", 0.4f, 1.2f);
        }
    }


    public void DeathTombHurt ()
    {
        // DeathTomb is gated on being on screen, not on the player being alive, for both hurt and
        // death.
        if ( ONSCREEN)
        {
            FartEnemyHurtBase();
            sfx.PLAYDETACHED ("sfx_dw_hollowBIG");
        }
    }


    public void DeathTombDeath ()
    {
        if ( ONSCREEN)
        {
            FartEnemyDeathBase();
            sfx.PLAYDETACHED ("sfx_dw_hollowBIG");
        }
    }


    // Devilball 
    public void DevilBallBounce ()
    {
        // One of 2 frog clips, quiet.
        sfx.PLAYRANDOMDETACHED ("sfx_frog_", 2, 0.2f, 0.5f);
    }


    public void DevilBallHurt ()
    {
        // Down scenes use the Down hurt layer, and every other scene uses the Fart one.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.ToLower().Contains ("down"))
        {
            DownEnemyHurtBase ();
        }
        else
        {
            FartEnemyHurtBase();
        }
        sfx.PLAYDETACHED ("sfx_frog_aggro", 1f, 0.5f);
    }


    public void DevilBallDeath ()
    {
        if (PLAYERALIVE)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.ToLower ().Contains ("down"))
            {
                DownEnemyDeathBase ();
            }
            else
            {
                FartEnemyDeathBase ();
            }
            string n = "sfx_frog_0";
            // sfx_frog_03 or sfx_frog_04, at half pitch.
            if (rand (0, 2) == 0)
            {
                n += "3";
            }
            else
            {
                n += "4";
            }
            sfx.PLAYDETACHED (n, 1f, 0.5f);
            StemHandler.Duck (0.5f);
        }
    }
 


    

    // Bosses
    public void BossDefeated ()
    {
        if (PLAYERALIVE)
        {
            // sfx is a component on this GameObject, so this moves the bank's own object to the
            // camera's x and y; converting the Vector2 back sets z to 0.
            Vector2 pos = (Vector2) Camera.main.transform.position;
            sfx.transform.position = pos;  // make sure we hear all
            sfx.PLAYDETACHED ("sfx_Eleport_").HighPrio ();
            sfx.PLAYDETACHED ("sfx_Eleport").HighPrio ();
            // Ducks with 0, as EnemyBopped does.
            StemHandler.Duck (0);
        }
    }


    public void CaveBossHurt ()
    {
        EnemyHurtBase();
        // Bat hurt clips at 0.35, below the merchantVolume that BatHurt uses.
        sfx.PLAYRANDOMDETACHED ("sfx_bat_hurt_", 4, 1, 0.35f);
    }


    public void CaveBossDeath ()
    {
        if (PLAYERALIVE)
        {
            // No cave layer, only the generic death layer and a low-pitched bat death clip.
            enemyDeathBase ();
            sfx.PLAYDETACHED ("sfx_bat_death_01", rand (0.3f, 0.5f), 0.5f);
            StemHandler.Duck (0.5f);
        }
    }


    public void CaveBossAggro ()
    {
        sfx.PLAYRANDOMDETACHED ("sfx_aggro_", 3, 1, 0.5f);
    }


    public void CaveBossAttack ()
    {
        // CaveBossAttack, CaveBosspoop and CaveBossWallBump play the same clip with the same
        // settings.
        sfx.PLAYDETACHED ("sfx_bat_02", 0.8f, 0.1f);
    }


    public void CaveBosspoop ()
    {
        sfx.PLAYDETACHED ("sfx_bat_02", 0.8f, 0.1f);
    }


    public void CaveBossWallBump ()
    {
        sfx.PLAYDETACHED ("sfx_bat_02", 0.8f, 0.1f);
    }


    // Robotking
    public void RobotBossHurt ()
    {
        sfx.PLAYDETACHED ("sfx_dw_Scream6");
        // Range(7, 10) gives robot boss7 to 9; RobotKingDropHatch uses 2 to 4.
        string n = "sfx_hard_robot boss" + UnityEngine.Random.Range (7, 10);
        sfx.PLAYDETACHED (n);
    }


    public void RobotKingDropHatch ()
    {
        string n = "sfx_hard_robot boss" + UnityEngine.Random.Range (2, 5);
        sfx.PLAYDETACHED (n);
        sfx.PLAYDETACHED ("sfx_dw_Scream4");
    }


    public void RobotKingStep (float vol)
    {
        // One of three kick clips, sharing one random pitch; the volume comes from the caller.
        int i = UnityEngine.Random.Range (0, 3);
        float p = UnityEngine.Random.Range (0.8f, 1.2f);
        if (i == 0) sfx.PLAYDETACHED ("sfx_hard_kick", vol, p);
        if (i == 1) sfx.PLAYDETACHED ("sfx_hard_fu_1", vol, p);
        if (i == 2) sfx.PLAYDETACHED ("sfx_hard_fu6", vol, p);
    }


    public SFX RobotKingAmbience ()
    {
        // Uses PLAY on the bank's own component, starting at volume 0 and looping. The handle
        // returned is that shared component, which other methods also PLAY through: ExplosionPerc,
        // GrenadeShoot, PickupRune, the menu sounds and LootTriggerSwoosh.
        sfx.PLAY ("amb_machineloop trippy", 0f, 1f, true);
        return sfx;
    }


    public void RobotKingSpawnEnemy ()
    {
        sfx.PLAYDETACHED ("sfx_hard_fu7");
        sfx.PLAYDETACHED ("sfx_hard_fu_1");
        sfx.PLAYDETACHED ("sfx_hard_kick2");
    }


    public void RobotKingSmoke ()
    {
        sfx.PLAYDETACHED ("sfx_hard_fu5", 0.3f, UnityEngine.Random.Range (0.8f, 1.2f));
    }


    public void RobotKingDeath ()
    {
        // Both layers play at volume merchantVolume.
        sfx.PLAYDETACHED ("sfx_hard_robot boss10", merchantVolume);
        sfx.PLAYDETACHED ("sfx_hard_robot deat_", merchantVolume);
    }

  
    public void RobotKingEmote ()
    {
    }


    // Deathk
    public void DeathBossHurt (float pitch)
    {
        // The caller's pitch bends the hollow hit and the chosen percussion clip, but not the
        // gattling layer.
        sfx.PLAYDETACHED ("sfx_dw_hollowBIG", 1f, pitch);
        sfx.PLAYDETACHED ("sfx_dw_gattling+1");
        int i = UnityEngine.Random.Range (0, 3);
        if (i == 0) sfx.PLAYDETACHED ("sfx_perc_01", 1f, pitch);
        if (i == 1) sfx.PLAYDETACHED ("sfx_perc_04", 1f, pitch);
        if (i == 2) sfx.PLAYDETACHED ("sfx_perc_05", 1f, pitch);
    }


    public void DeathBossDeath ()
    {
        sfx.PLAYDETACHED ("sfx_dw_melody", 0.5f, 0.5f);
    }


    public void DeathBossLaugh ()
    {
        sfx.PLAYDETACHED ("sfx_dw_laughter");
    }


    public void DeathBossBeforeSweepDown ()
    {
        // The three sweep warnings differ only in the scream clip.
        sfx.PLAYDETACHED ("sfx_dw_Scream3");
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
    }


    public void DeathBossBeforeSweepLeft ()
    {
        sfx.PLAYDETACHED ("sfx_dw_Scream4");
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
    }


    public void DeathBossBeforeSweepUp ()
    {
        sfx.PLAYDETACHED ("sfx_dw_Scream5");
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
    }


    public void DeathBossEnterScreen ()
    {
        sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_07");
    }


    public void DeathBossStopBeingSad ()
    {
        // 0 or 1, with equal odds: attack_06 at half volume and pitch, or attack_05 at half
        // volume.
        int i = UnityEngine.Random.Range (0, 2);
        if (i == 0) sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_06", 0.5f, 0.5f);
        if (i == 1) sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_05", 0.5f);
    }


    public void DeathBossSwoopLeft ()
    {
        // The three swoops share the burning layer and differ in the attack clip.
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
        sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_01");
    }


    public void DeathBossSwoopUp ()
    {
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
        sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_02");
    }


    public void DeathBossSwoopDown ()
    {
        sfx.PLAYDETACHED ("sfx_dw_burning pow");
        sfx.PLAYDETACHED ("sfx_deathtests_begin to attack_03");
    }


    public void DeathBossFeather ()
    {
        sfx.PLAYDETACHED ("sfx_dw_scream_1");
    }


    public SFX WormBossAmbience ()
    {
         // Detached loop starting at volume 0 and pitch 0.3; the caller holds the handle.
         return sfx.PLAYDETACHED ("amb_down", 0f, 0.3f, true);
    }


    public void SpiritDisappears ()
    {
        sfx.PLAYDETACHED ("sfx_rewind2", 1.0f, 0.5f);
        sfx.PLAYDETACHED ("sfx_creature_emote_cc_01", 1.0f, 1.4f);
        sfx.PLAYDETACHED ("sfx_creature_emote_cc_06");
    }


    public void DeathTalk ()
    {
        // Volume merchantVolume, pitch 0.8 to 1.0.
        sfx.PLAYDETACHED ("sfx_death_speak_01", merchantVolume, rand(0.8f,1));
    }



    public void DeathPickupHead ()
    {
        sfx.PLAYDETACHED ("sfx_secret", 0.5f, 1.5f);
    }


    public void SallySpeak (float pitch = 1.0f)
    {
        // Two independent picks from 15 whale clips, each with its own random factor times the
        // caller's pitch; at pitch 1.5 the range is 1.2 to 1.8.
        sfx.PLAYRANDOMDETACHED ("whale_", 15, 1.2f, rand (0.8f, 1.2f) * pitch);
        sfx.PLAYRANDOMDETACHED ("whale_", 15, 1f   , rand (0.8f, 1.2f) * pitch);
    }


	#region WEAPONS

	public void RifleShoot ()
	{
		// Weapon sounds are dropped while the player is dead.
		if (PLAYERALIVE)
        {
            sfx.PLAYDETACHED ("sfx_gunshot_01" , 0.9f, rand (0.9f, 1.0f)).HighPrio ();
            sfx.PLAYDETACHED ("sfx_heavy_impact", 0.3f, 1.0f).HighPrio ();
            // A random bullet clip out of 11 on top, with its last argument drawn from 0.4 to
            // merchantVolume.
            sfx.PLAYRANDOMDETACHED ("sfx_bullet_", 11, 0.4f, rand (0.4f, merchantVolume)).HighPrio();
		}
	}


	public void ShotgunShoot ()
	{
		if (PLAYERALIVE)
        {
            // Lower pitches than RifleShoot, plus an extra impact layer.
            sfx.PLAYDETACHED ("sfx_gunner4_06" , 0.9f, rand (0.65f, 0.75f)).HighPrio ();
            sfx.PLAYDETACHED ("sfx_skeleton impact", 0.9f, rand (0.6f, 0.65f)).HighPrio ();
            sfx.PLAYDETACHED ("sfx_heavy_impact" , 0.3f, 1.0f).HighPrio ();

            sfx.PLAYRANDOMDETACHED ("sfx_bullet_", 11, 0.4f, rand (0.4f, merchantVolume)).HighPrio ();
		}
	}


	public void LasergunShoot ()
	{
		if (PLAYERALIVE)
        {
            sfx.PLAYDETACHED ("sfx_chargeup", 0.9f, rand (1.2f, 1.5f)).HighPrio ();
		}
	}


	public void LaserBulletBoom ()
	{
		if (PLAYERALIVE)
        {
            sfx.PLAYDETACHED ("sfx_chargeup_fire_iterated", 0.9f, rand (1.0f, 1.2f)).HighPrio ();
            sfx.PLAYDETACHED ("sfx_glitchtileReset_01", 0.3f, rand (1.0f, 1.4f)).HighPrio ();
            sfx.PLAYDETACHED ("sfx_heavy_impact", 0.3f, 1.0f).HighPrio ();
		}
	}

    /// <summary>
    /// Case-insensitive scene-name test, the same as the inline checks in WallSlugDeath and the
    /// DevilBall methods; only BulletGunHitExplode uses this property.
    /// </summary>
    bool IS_DOWNWORLD
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.ToLower ().Contains ("down"); }
    }

	public void BulletGunHitExplode ()
	{
		if (PLAYERALIVE)
        {
            if ( IS_DOWNWORLD ) // Downworld
            {
                sfx.PLAYRANDOMDETACHED ("sfx_xplosion_", 5, 0.4f, rand (0.75f, 1.0f));
                // rand(2, 9) gives sfx_downworld_good_02 to _08.
                sfx.PLAYDETACHED ("sfx_downworld_good_0" + rand(2,9), merchantVolume, rand (0.75f, 1.0f));
            }
            else
            {
                // Both branches play the same explosion layer; only the second layer differs.
                sfx.PLAYRANDOMDETACHED ("sfx_xplosion_", 5, 0.4f, rand (0.75f, 1.0f));
                sfx.PLAYRANDOMDETACHED ("sfx_bullet_", 11, 0.4f, rand (0.6f, 1.0f));
            }
		}
	}

	public void GunBounce ()
	{
		// Quiet and low priority.
		sfx.PLAYDETACHED ("sfx_gun_bounce", 0.2f, 1.8f).LowPrio ();
	}

	public void GunOnCanShoot ()
	{
		sfx.PLAYDETACHED ("sfx_back", 0.1f, 0.9f);
	}

	public void GunStartReloading ()
	{
		sfx.PLAYDETACHED ("sfx_gun_nobby", 0.2f, 0.6f);
		sfx.PLAYDETACHED ("sfx_gun_reload", 0.1f, 0.6f);
	}


	public void ShotGunReload ()
	{
		sfx.PLAYDETACHED ("sfx_gun_reload", 0.4f);
	}


	public void GunReload ()
	{
		sfx.PLAYDETACHED ("sfx_gun_reload", 0.4f);
		sfx.PLAYDETACHED ("sfx_upgrade", 1f, 0.8f);
	}
    
    public void GunInstantReload ()
    {
        // GunShootEmpty plays the same clip at 0.3.
        sfx.PLAYDETACHED ("sfx_new deathv2", merchantVolume);
    }
    
    public void GunShootEmpty ()
    {
        sfx.PLAYDETACHED ("sfx_new deathv2", 0.3f);        
    }
    
    
    /// <summary>
    /// Matches exact, case-sensitive gun names; any other string, including null, gets the toggle
    /// at pitch 2. The small detail layer plays for every gun.
    /// </summary>
    public void GunPickup (string gun)
    {
        if (gun == "rifle")
        {
            sfx.PLAYDETACHED ("sfx_toggle");
        }
        else
        if (gun == "lasergun")
        {
            sfx.PLAYDETACHED ("sfx_head_pickup_02");
        }
        else
        if (gun == "shotgun")
        {
            sfx.PLAYDETACHED ("sfx_head_pickup_05", 1, merchantVolume);
        }
        else
        {
            sfx.PLAYDETACHED ("sfx_toggle", 1, 2);
        }
        sfx.PLAYDETACHED ("sfx_small_detail_11", 0.4f, 1.0f);

    }


    // Pyramid
	public void LightningGunShoot ()
	{
        // One of 11 energy gun clips, plus the juice layer.
        sfx.PLAYRANDOMDETACHED ("sfx_powerful energy gun_", 11, merchantVolume, 1.0f);
        sfx.PLAYDETACHED ("sfx_juice");
    }
    
	public void LightningBulletHit ()
	{
        sfx.PLAYDETACHED ("sfx_laser", 1.0f, 0.5f);
        sfx.PLAYDETACHED ("part_gunelement");
	}


	public void Explosion ()
	{
		// Each new explosion pauses the tail started by the previous call, from any instance since
		// the field is static, then stores its own handle.
		if (explosionTail2 != null)
		{
			explosionTail2.PAUSE ();
		}

		explosionTail2 = sfx.PLAYDETACHED ("sfx_chargeup3_fire _iterated"); 
	}


	public void GrammoExploding ()
	{
		// Goes through Explosion, so it also pauses the previous tail.
		Explosion ();
		sfx.PLAYDETACHED ("sfx_dw_scream_1");
	}
	


	public void ExplosionPerc (float scale)
	{
        // Scale 1 gives volume 0.65 and pitch 0.9, and scale 2 gives volume 1.3 and pitch 1.1.
        // Plays with PLAY on the bank's own component.
        float vol = scale * 0.65f;
        float pitch = merchantVolume + scale * 0.2f;
		sfx.PLAY ("sfx_wu perc", vol, pitch);
	}
	

	// Pyramid
    public void GrenadeShoot ()
    {
        // Both layers use PLAY on the shared component instead of detached copies.
        sfx.PLAY ("sfx_xplosion_05", 0.1f, 2.0f);
        sfx.PLAY ("sfx_big explosion");
    }


	#endregion

	public void ChestOpened ()
	{
        sfx.PLAYDETACHED ("sfx_chestpop", merchantVolume);
		sfx.PLAYDETACHED ("mip", 0.2f, 1.25f);
	}


	public void ChestBopped ()
	{
		// Reuses the enemy hurt layer for a bopped chest.
		EnemyHurtBase();
        sfx.PLAYDETACHED ("sfx_chestjump", merchantVolume);
	}


	public void HeartPickup ()
	{
        sfx.PLAYDETACHED ("sfx_hard_good sound", 0.6f);
        sfx.PLAYDETACHED ("sfx_small_detail_12", 0.4f, 0.3f);
        // The bubble layer is low priority, while the two main layers keep their default.
        sfx.PLAYDETACHED ("bubbles02", 0.25f).LowPrio ();
	}


	public void AmmoPickup ()
	{
		sfx.PLAYDETACHED ("sfx_hard_shot", 0.25f);
        sfx.PLAYDETACHED ("sfx_small_detail_12", 0.23f, 0.3f);
        sfx.PLAYDETACHED ("sfx_buttonsback", 0.17f, 1.2f).LowPrio ();
	}

    
    public void AmmoHUDPopup ()
    {
        // Skips playing when sfx is null, as before Awake has run.
        if ( sfx != null)
        {
            sfx.PLAYDETACHED ("sfx_chargeup", 0.2f, 1.5f).LowPrio ();
        }
    }
    

    public void HeartHUDPopup ()
    {
        sfx.PLAYDETACHED ("sfx_chargeup", 0.4f, merchantVolume).LowPrio ();
    }


    public void BackpackHUDPopup ()
    {
        sfx.PLAYDETACHED ("sfx_chargeup", 0.4f).LowPrio ();
    }


    public void HUDSwoosh ()
    {
        // All four HUD pops reuse sfx_chargeup, set apart only by volume and pitch.
        sfx.PLAYDETACHED ("sfx_chargeup", 0.1f, 1.7f).LowPrio ();
    }


    public void AmmoHUDReload ()
    {
        int i = rand (3, 6);
        // rand(3, 6) gives sfx_bullet_03 to _05, quiet and at low priority.
        sfx.PLAYDETACHED ("sfx_bullet_0" + i, 0.15f).LowPrio ();
    }


    public void LootTriggerSwoosh ()
    {
        // Uses PLAY on the shared component, unlike LootPickupSwoosh, which is detached.
        sfx.PLAY ("sfx_bullet whoosh", 0.2f, merchantVolume);
    }


    public void LootPickupSwoosh ()
    {
        sfx.PLAYDETACHED ("sfx_bullet whoosh2", 0.05f, merchantVolume);
    }

    public void RuneSpawn ()
    {
        sfx.PLAYDETACHED ("Rune pickup", 0.5f);
    }


    public void TriggerRune ()
    {
        sfx.PLAYDETACHED ("Rune payment", 0.5f).HighPrio ();
    }


    public void PickupRune ()
    {
        // i is 0 to 3: 0 to 2 append 2 to 4 and 3 leaves the name bare. That gives sfx_gun_nobby,
        // nobby2, nobby3 or nobby4, each at 1/4, played with PLAY on the shared component.
        string n = string.Empty;
        int i = rand (0, 4);
        if (i == 0) n += "2";
        if (i == 1) n += "3";
        if (i == 2) n += "4";
        sfx.PLAY ("sfx_gun_nobby" + n);
        sfx.PLAYDETACHED ("Backpack_ui symbol move");
    }


    public void ContinueSkullPay ()
    {
        // Pays with the same sounds as a rune pickup, plus two more layers.
        PickupRune ();
        sfx.PLAYDETACHED ("sfx_dw_hollowbigmod");
        sfx.PLAYDETACHED ("sfx_perc_04");
    }


    public void ContinueSkullDeny ()
    {
        sfx.PLAYDETACHED ("sfx_buttons");
    }


    public void ContinueSkullCount (float mod)
    {
        // mod lifts both hollow pitches: mod 0.2 gives 0.8 and 0.7.
        sfx.PLAYDETACHED ("sfx_dw_hollow01mod", 1f, 0.6f + mod);
        sfx.PLAYDETACHED ("sfx_dw_hollow02mod", 1f, 0.5f + mod);
        sfx.PLAYDETACHED ("sfx_hard_good sound2", 1.0f, 0.6f);
    }


    public void ContinueSkullRetry ()
    {
        sfx.PLAYDETACHED ("Restart_v1");
    }


    public void ContinueSkullDead ()
    {
        sfx.PLAYDETACHED ("sfx_creature5_laugh");
        sfx.PLAYDETACHED ("sfx_somethingdead4");
    }


    public void ComboPoints ()
    {
        sfx.PLAYDETACHED ("Rune pickup", 0.25f, 0.5f);
    }


    // Merchant
    void MerchantBase (float pitch = 1.0f)
    {
        // Shared spooky layer at 0.35 that every merchant method below adds.
        sfx.PLAYDETACHED ("sfx_spooky_05", 0.35f);
    }


    public void MerchantGreeting ()
    {
        sfx.PLAYDETACHED ("sfx_spooky_06", merchantVolume);
        MerchantBase ();
    }


    public void MerchantGoodBye ()
    {
        sfx.PLAYDETACHED ("sfx_throw");
        MerchantBase ();
    }


    public SFX MerchantBuy ()
    {
        // This local rand hides the rand helper methods for the rest of MerchantBuy. Range(1, 4)
        // picks merchant bought_01 to _03.
        int rand = UnityEngine.Random.Range (1, 4);
        sfx.PLAYDETACHED ("Rune payment", merchantVolume);
        MerchantBase ();
        // Returns the handle of the bought line only, not of the payment or spooky layers.
        return sfx.PLAYDETACHED ("merchant bought_0" + rand, merchantVolume);
    }


    public void MerchantCantAfford ()
    {
        sfx.PLAYDETACHED ("merchant refuse", merchantVolume);
        MerchantBase (0.8f);
    }


    public void MerchantRestock ()
    {
        sfx.PLAYDETACHED ("sfx_spooky_06", merchantVolume, 1.3f);
        MerchantBase (0.8f);
    }


    public void MerchantTellPrice ()
    {
        // Again hides the rand helpers; "a", "b" and "c" each get 1/3.
        int rand = UnityEngine.Random.Range (0, 3);
        string s = "a";
        if (rand == 1) s = "b";
        if (rand == 2) s = "c";
        sfx.PLAYDETACHED ("sfx_spooky_03_" + s, merchantVolume);
        MerchantBase ();
    }


    public void MerchantGetRune ()
    {
        // Passes 1.0 explicitly, the same as EnemyHurtBase's default.
        EnemyHurtBase (1.0f);
        sfx.PLAYDETACHED ("sfx_spooky_02", merchantVolume);
        sfx.PLAYDETACHED ("Rune pickup");
        MerchantBase (1.2f);
    }


    public void MerchantShot ()
    {
        sfx.PLAYDETACHED ("sfx_spookybone_03");
        sfx.PLAYDETACHED ("sfx_spooky_01", merchantVolume);
        sfx.PLAYDETACHED ("merchant refuse");
        MerchantBase (1.2f);
    }


    public void TreeFeathersStartGrowing ()
    {
        sfx.PLAYDETACHED ("sfx_death skull tree sounds", merchantVolume, 0.8f);
    }


    public void TreeFeatherGrow ()
    {
        // Tiny random volume from 0.05 to 0.1, pitch from merchantVolume to 1.2, for each feather.
        sfx.PLAYDETACHED ("bubbles02", UnityEngine.Random.Range (0.05f, 0.1f), UnityEngine.Random.Range (merchantVolume, 1.2f));
    }


    public void TreeFeatherShake ()
    {
        sfx.PLAYDETACHED ("sfx_back", UnityEngine.Random.Range (0.1f, 0.5f), UnityEngine.Random.Range (0.25f, 0.6f));
    }


    public void TreeFeatherFly ()
    {
        // One of five clips with equal odds, each at its own random volume from 0.1 to 1.0 and
        // pitch from 0.5 to 1.0.
        int i = UnityEngine.Random.Range (0, 5);

        if (i == 0) sfx.PLAYDETACHED ("sfx_enemy_death_02", UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (0.5f, 1.0f));
        if (i == 1) sfx.PLAYDETACHED ("enemydeath_02 downworld", UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (0.5f, 1.0f));
        if (i == 2) sfx.PLAYDETACHED ("enemydeath_02 robot_02", UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (0.5f, 1.0f));
        if (i == 3) sfx.PLAYDETACHED ("enemydeath_02 deathworld4", UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (0.5f, 1.0f));
        if (i == 4) sfx.PLAYDETACHED ("sfx_back", UnityEngine.Random.Range (0.1f, 1.0f), UnityEngine.Random.Range (0.5f, 1.0f));

        // The bubble layer plays on every call, whichever clip was picked.
        sfx.PLAYDETACHED ("bubbles02", UnityEngine.Random.Range (0.1f, 0.4f), UnityEngine.Random.Range (1.2f, 1.7f));
    }


    public void BigSkullShrink ()
    {
        sfx.PLAYDETACHED ("sfx_rewind2", 0.8f);
    }


    public void BigSkullPickup ()
    {
        sfx.PLAYDETACHED ("sfx_putting on deathhead_v1", 1.0f, 0.5f);
        sfx.PLAYDETACHED ("sfx_putting on deathhead_v2", 0.3f);
    }
    

    // Bounce
    public void SallyBallPlayerBounce ()
    {
        sfx.PLAYDETACHED ("sfx_hard_kick");
        sfx.PLAYDETACHED ("sfx_perc_15");
    }


    public void SallyBallSallyBounce ()
    {
        sfx.PLAYDETACHED ("sfx_hard_kick");
        sfx.PLAYDETACHED ("sfx_perc_15", 1.0f, merchantVolume);
    }


    public void SallyBallHitGround (float vol = 1f)
    {
        // The caller's volume is clamped to 0 to 1, so a vol of 3 plays at 1.
        sfx.PLAYDETACHED ("sfx_hard_kick", Mathf.Clamp01 (vol));
    }

    // Whale
    public SFX WhaleTalk ()
    {
        // Looping handle owned by the caller.
        return sfx.PLAYDETACHED ("whaletalk", 1.0f, 1.0f, true);
    }


    public void SallyFlap ()
    {
        string s = "sfx_fipfipfip";
        float pitch = rand (0.5f, 0.9f);
        // Volume falls linearly with the distance from this object to the player, from 0.25 at
        // distance 0 to silence at 20 units or more; 10 units gives 0.125.
        float dist = (transform.position - GameControls.player.transform.position).magnitude;
        dist = (1 - Mathf.Clamp01 (dist * 0.05f)) * 0.25f;
        sfx.PLAYDETACHED (s, dist, pitch);
    }

    public void DoorwayEnter ()
    {
        sfx.PLAYDETACHED ("sfx_spawn_juice").HighPrio ();
        sfx.PLAYDETACHED ("sfx_snake_transport", 1, 0.5f).HighPrio ();
        sfx.PLAYDETACHED ("sfx_rewind2", 1, 0.5f).HighPrio ();
    }


    public void DoorwayPoop ()
    {
        sfx.PLAYDETACHED ("sfx_spawn_juice");
        sfx.PLAYDETACHED ("sfx_wood").HighPrio ();
        sfx.PLAYDETACHED ("sfx_gloop2", 1, 0.8f);
        // One of 4 splat clips, on top of three fixed layers.
        sfx.PLAYRANDOMDETACHED ("sfx_Splat", 4);
    }


    public void HanglampDeath ()
    {
        sfx.PLAYDETACHED ("sfx_impact_metal", 1, rand (0.5f, 0.65f));
    }



    public void ThrowStuff ()
    {
        sfx.PLAYDETACHED ("sfx_throw");
    }
    


    public void BulletShellBounce ()
    {
        // rand(1, 3) appends 1 or 2 after "_1": sfx_small_detail_11 or _12.
        int i = rand (1, 3);
        sfx.PLAYDETACHED ("sfx_small_detail_1" + i, 0.1f).LowPrio ();
    }



    /// <summary>
    /// Random integer in [min, max) as text, zero-padded below 10: 7 gives "07", and 12 gives "12".
    /// </summary>
    string number (int min, int max)
    {
        int n = rand (min, max);
        string s = string.Empty;
        if (n < 10) s = "0";
        s += n.ToString ();
        return s;
    }


    /// <summary>
    /// Case-insensitive substring test on the active scene's name, so "Down" and "down" give the
    /// same answer.
    /// </summary>
    bool LevelContains (string s)
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name.ToLower ().Contains (s.ToLower ()))
        {
            return true;
        }
        return false;
    }

    string TileSoundName ()
    {
        // The glitch-tile name is built first, using one random draw, and is then replaced when
        // tileSoundIndex is 1, 2 or 3. The families are glitchtile_01 to 06, worldy_tile01 to 05,
        // worldx_tile01 to 05 and worldz_01 to 06; any other index keeps the glitch name.
        string dir = "sfx_glitchtile_" + number(1, 7);
        if (tileSoundIndex == 1)
        {
            dir = "sfx_worldy_tile" + number(1, 6);
        }
        else
        if (tileSoundIndex == 2)
        {
            dir = "sfx_worldx_tile" + number(1, 6);
        }
        else
        if (tileSoundIndex == 3)
        {
            dir = "sfx_worldz_" + number (1, 7);
        }
        return dir;
    }


    public void TileAlive ()
    {
		if (sfx != null)
        {
            SFX n = sfx.PLAYDETACHED (TileSoundName (), 0.15f);

            // The handle is checked because it is used to set the priority.
            if (n != null)
            {
                // Tiles should be higher prio than rubble sounds
                if ( GameControls.player != null && (GameControls.player.WRECKED || GameControls.player.life.DEAD))
                {
                    n.MidPrio ();
                }
                else
                {
                    n.LowPrio ();
                }
            }
        }
    }


	public void TileDead ()
	{
        // Same priority rule as TileAlive, at volume 0.1 and pitch 0.3.
        SFX n = sfx.PLAYDETACHED (TileSoundName (), 0.1f, 0.3f);
        if ( GameControls.player != null && (GameControls.player.WRECKED || GameControls.player.life.DEAD))
		{
            n.MidPrio ();
		}
		else
		{
            n.LowPrio ();
		}
	}


	public void FakeTileAlive ()
	{
        // Fake tiles never set a priority on their handle.
        sfx.PLAYDETACHED (TileSoundName (), 0.15f);
	}


	public void FakeTileDead ()
	{
        sfx.PLAYDETACHED (TileSoundName (), 0.125f, 0.3f);
    }


    public void FlowerBop (int index)
    {
        if ( ONSCREEN)
        {
            // Cycles the part number from 1 to 14 for any non-negative index: 0 gives Part_1, 13
            // gives Part_14, and 14 wraps to Part_1.
            index = (index % 14) + 1;
            sfx.PLAYDETACHED ("the blueberries - Part_" + index).HighPrio ();
            sfx.PLAYDETACHED ("sfx_snapstick wood", 0.1f, 1.5f).HighPrio ();
        }
    }


    public void FlowerGrow (int index)
    {
        if ( ONSCREEN)
        {
            index = (index % 14) + 1;
            // Same part cycle as FlowerBop, quieter, at a random pitch from 0.4 to 0.9.
            sfx.PLAYDETACHED ("the blueberries - Part_" + index, 0.3f, rand (0.4f, 0.9f));
        }
    }


    public void LeaveSplashScreen ()
    {
        sfx.PLAYDETACHED ("sfx_transition to menu boom");
    }


    public void EnterMenu ()
    {
        sfx.PLAYDETACHED ("sfx_transition to menu boom");
    }


    public void MenuClick ()
    {
        // rand(1, 4) gives crunch01 to crunch03, and MenuDenied plays the same clips pitched up to
        // 1.8 to 2.0. All three menu sounds use PLAY on the shared component.
        sfx.PLAY ("sfx_button_crunch0" + rand(1,4), 1.0f, rand (0.8f, 1.2f));
    }


    public void MenuSelect ()
    {
        sfx.PLAY ("sfx_button_crunches", 1.0f, rand (0.8f, 1.2f));
    }


    public void MenuDenied ()
    {
        sfx.PLAY ("sfx_button_crunch0" + rand(1,4), 1.0f, rand (1.8f, 2.0f));
    }


    public SFX SplashLogo (string name)
    {
        // Plays whatever clip name the caller passes and returns its handle.
        return sfx.PLAYDETACHED (name);
    }


    public void SplashRF ()
    {
        sfx.PLAYDETACHED ("sfx_computer");
    }


    public void SplashGoNNER ()
    {
        // The GoNNER, Caves, Robot, Down and Death splash methods all play sfx_cool.
        sfx.PLAYDETACHED ("sfx_cool");
    }


    public void SplashCaves ()
    {
        sfx.PLAYDETACHED ("sfx_cool");
    }


    public void SplashRobot ()
    {
        sfx.PLAYDETACHED ("sfx_cool");
    }


    public void SplashDown ()
    {
        sfx.PLAYDETACHED ("sfx_cool");
    }


    public void SplashDeath ()
    {
        sfx.PLAYDETACHED ("sfx_cool");
    }


    public void ScoreScreenDisplay ()
    {
        sfx.PLAYDETACHED ("sfx_brunt2", 0.3f);
    }


    public void SkipSallyCutscene ()
    {
        sfx.PLAYDETACHED ("death ideas2", 0.5f, 1.0f);        
    }


    public void SkipBossCutscene ()
    {
        sfx.PLAYDETACHED ("death ideas3", 0.5f);        
    }

}
