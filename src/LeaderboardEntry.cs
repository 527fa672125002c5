/*
 * Holds one leaderboard row. Its three used-gear arrays each have N (16) slots, and the
 * constructor fills every slot with 666, which HighscoreMenu.Gear skips as empty.
 */
using UnityEngine;

public class LeaderboardEntry {
    const int N = 16;

    public string name;
    public int score;
    public PlayerHead.HeadType head;
    public Gun.Type gun;
    public Backpack.Type backpack;
    public int time;
    public int rank;
    public int enemycount;
    public int kills;
    public int levelindex;
    public int retries;
    public bool myScore = false;

    public int headbops;
    public int shotsfired;
    public int wreckedCount;

    public int[] usedHeads = new int[N];
    public int[] usedGuns = new int[N];
    public int[] usedBackpacks = new int[N];
    
    public LeaderboardEntry(){
        for(int i = 0; i<N; i++){
            usedHeads[i] = 666;
            usedGuns[i] = 666;
            usedBackpacks[i] = 666;
        }
    }
}
