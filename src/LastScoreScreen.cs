/*
 * Sets up the final score screen. Start builds a small level with five snakes, queues the credits
 * intro for the next level load and sets an achievement. On the first frame with no cutscene
 * running, it opens the score menu in its death state with its continue, last-score, timer and
 * upload flags preset.
 */
using UnityEngine;

public class LastScoreScreen : MonoBehaviour
{
    public GameObject creditsIntro;
    bool loadedScore;

    ScoreMenu sm;

    LevelGenHelper gen;

    void Start()
    {
        gen = FindObjectOfType<LevelGenHelper>();
        gen.CHUNK.Room(-1, -1, false);
        gen.CHUNK.GenerateLevel(0, 1);
        gen.SpawnSnakes(5);

        if (creditsIntro)
            IntroLoaderBrain.SetIntro(creditsIntro);

		SteamHandler.SetAchievement("killed_death");
    }

    void Update()
    {
        // loadedScore latches, so the menu is opened only once.
        if (!CutsceneManager.CUTSCENE && !loadedScore)
        {
            loadedScore = true;
            if (sm == null)
                sm = FindObjectOfType<ScoreMenu>();
            DebugControls.controllingSally = true;
            sm.SetActive();
            sm.OnDeath();
            sm.showedContinue = true;
            sm.lastscore = true;
            sm.deathtimer = -1;
            sm.uploadedScore = false;
        }
    }
}
