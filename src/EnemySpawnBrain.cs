/*
 * Spawns snake spawner prefabs over time once an enemy has died, and picks enemy prefabs with
 * spawn points near the player. SomethingDied, hooked onto each EnemyBrain found by
 * FindAllEnemies, opens the countdown in UpdateCountdown; PrepareSpawn chooses a grounded or
 * airborne prefab and writes a LevelChunks position through its ref argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnBrain : MonoBehaviour {

    public GameObject snakeSpawnerPrefab;

    private LevelChunks lc;
    private int maximum;
    private float countdown;
    private List<EnemySnakeSpawner> snakes = new List<EnemySnakeSpawner>();
    public List<GameObject> grounded = new List<GameObject>();
    public List<GameObject> airborn = new List<GameObject>();

    private bool somethingDied;

	// Use this for initialization
	void Start () {
        lc = GetComponent<LevelChunks>();
        countdown = 20f;
	}

    private void FindAllEnemies()
    {
        var aba = FindObjectsOfType<EnemyBrain>();
        foreach (var e in aba)
        {
            e.life.OnDeath += SomethingDied;
        }
    }

    private void SomethingDied()
    {
        somethingDied = true;
    }

    void UpdateCountdown()
    {
        // Needs a death and fewer snakes than a quarter of the level width; width 40 allows up to
        // 10.
        if(somethingDied && snakes.Count < lc.LevelWidth / 4)
        {
            // The countdown halts while paused, in a cinematic, or while the player is wrecked or
            // dead.
            if (GameControls.PAUSED || GameControls.CINEMATIC || GameControls.player.WRECKED || GameControls.player.life.DEAD)
            {
                return;
            }
            countdown -= Time.deltaTime;
            if(countdown < 0)
            {
                maximum = Mathf.Max(lc.LevelWidth, lc.LevelHeight) / 3;
                SpawnSnake();
                // First spawn after 20 counted seconds, later ones every 10.
                countdown = 10f;
            }
        }
    }

    void SpawnSnake()
    {
        GameObject snake = Instantiate(snakeSpawnerPrefab);
        var snakeBrain = snake.GetComponent<EnemySnakeSpawner>();
        snakes.Add(snakeBrain);
    }

    public GameObject PrepareSpawn(ref Vector2 pos)
    {
        // Range(0, 2) yields 0 or 1; if the picked list is empty it returns null and pos stays
        // unchanged.
        var r = Random.Range(0, 2);
        if (r == 0 && grounded.Count > 0)
        {
            pos = PosCloseToPlayer(true);
            return grounded[Random.Range(0, grounded.Count)];
        }
        if(r == 1 && airborn.Count > 0)
        {
            pos = PosCloseToPlayer(false);
            return airborn[Random.Range(0, airborn.Count)];
        }
        return null;
    }

    Vector2 PosCloseToPlayer(bool ground)
    {
        Vector2 pp = GameControls.player.POSITION;
        Vector2 newpos = lc.RandomAirPosition(false);
        // Up to 20 samples looking for one within 15 units of the player; otherwise the last
        // sample is used.
        for (int i = 0; i < 20; i++)
        {
            if (ground) { newpos = lc.RandomGroundPosition(false);   }
            else        { newpos = lc.RandomAirPosition(false);      }
            if((pp - newpos).magnitude < 15f)
            {
                return newpos;
            }
        }
        return newpos;
    }
}
