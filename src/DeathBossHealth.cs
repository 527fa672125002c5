/*
 * Counts hits for the death boss: each GetHurt lowers health by one, raises a one-shot LOSTHEALTH
 * flag and restarts a 0.75 s stun timer. Start records the starting health as the maximum.
 */
using UnityEngine;

public class DeathBossHealth : MonoBehaviour {

    [SerializeField]
    private int health;
    public bool STUNNED { get { return !stun.DONE; } }
    private Cooldown stun;

    private bool triggered;
    /// <summary>
    /// True down to 0, so a starting health of 10 takes 11 hits.
    /// </summary>
    public bool ALIVE { get { return health > -1; } }
    public int HEALTH { get { return health; } }
    public int MAXHEALTH { get { return maxhealth; } }
    public bool LOSTHEALTH {
        // Reading the flag clears it, so only the first reader after a hit sees true.
        get { if (triggered) { triggered = false;return true; }return false;}
    }

    private int maxhealth;

    private void Start()
    {
        stun = new Cooldown(0.75f, false);
        stun.Stop();
        maxhealth = health;
    }

    private void Update()
    {
        stun.Count();
    }

    public void GetHurt()
    {
        health--;
        triggered = true;
        stun.Reset(-1);
    }
}
