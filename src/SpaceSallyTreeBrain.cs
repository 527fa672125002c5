/*
 * Runs a tree ending scene. Start adds two TreeFeather objects at each tree limb whose index is
 * above 10, sets the level index to 501 when arriving from level 430 and to 500 otherwise, and
 * starts the music stems. Update pins the player once the cutscene is not hidden and turns the
 * camera off to a fixed point while the player is wrecked. It also mixes stem volumes, and once
 * the skull head is on the player it stops stem looping. When every feather reports REACHED, it
 * loads the last score screen.
 */
using UnityEngine;
using System.Collections.Generic;

using Rewired;

public class SpaceSallyTreeBrain : MonoBehaviour {

    bool pickedUpPlayer;
    bool pickedUpSkull;
    Vector2 playerstartpos;

    CameraBrain cam;

    List<TreeFeather> feathers = new List<TreeFeather>();

    bool allFeathersReached;
    int reachedcount;

    void Start()
    {
        cam = FindObjectOfType<CameraBrain>();

        DeathTreeLimb[] limbs = FindObjectsOfType<DeathTreeLimb>();
        for (int i = 0; i < limbs.Length; i++)
        {
            if (limbs[i].index > 10)
            {
                // Two feathers per qualifying limb, both starting at the limb's position.
                for (int f = 0; f < 2; f++)
                {
                    Vector2 pos = limbs[i].transform.position;
                    GameObject go = new GameObject("treefeather");
                    TreeFeather feather = go.AddComponent<TreeFeather>();
                    feather.limb = limbs[i].transform;
                    feathers.Add(feather);
                    go.transform.position = limbs[i].transform.position;
                }
            }
        }

        FlowerBall[] flowers = FindObjectsOfType<FlowerBall>();

        if (StateSaver.LEVELINDEX != 430)
            StateSaver.SetLevelIndex(500);
        else
            StateSaver.SetLevelIndex(501);

        StemHandler.Nothing(0.1f);
        StemHandler.Activate(3);
    }

    void Update()
    {
        if (!pickedUpSkull)
        {
            if (!CutsceneManager.CUTSCENE)
            {
                StemHandler.Deactivate(0);
            }
        }

        BringUpScoreScreen();
        ControlCameraAndIkk();
        KeepTrackOfLeaves();

        if (!pickedUpPlayer)
        {
            // Until the player is pinned, stem 0 is kept at the complement of stem 3's volume.
            // When stem 3 is at 0.75, stem 0 is set to 0.25.
            StemHandler.SetVolumes(0, 1 - StemHandler.VolumeOf(3));
        }
        else
        {
        }

        // pickedUpSkull latches, so the stem changes happen once.
        if (!pickedUpSkull && BigSkullHead.ONPLAYER)
        {
            pickedUpSkull = true;
            StemHandler.Nothing(0.2f);
            StemHandler.SetLooping(false, 1);
        }
    }

    void KeepTrackOfLeaves()
    {
        if (!allFeathersReached)
        {
            bool reached = true;
            int prev = reachedcount;
            // The loop stops at the first unreached feather, so reachedcount is the number of
            // leading reached feathers in list order, not the total.
            reachedcount = 0;
            for (int i = 0; i < feathers.Count; i++)
            {
                if (!feathers[i].REACHED)
                {
                    reached = false;
                    break;
                }
                reachedcount++;
            }

            // Each rise shakes the camera in proportion to progress: 3 of 6 feathers gives a shake
            // of 1.0. With no feathers, the count never rises, so there is no division by zero.
            if (reachedcount > prev)
            {
                float amount = (float)reachedcount / (float)feathers.Count;
                CAM.SHAKE(amount * 2);
            }

            // Latches so the level load happens once. With an empty feather list, this happens on
            // the first frame.
            if (reached)
            {
                allFeathersReached = true;
                CurrentLevelCounter.LoadSpecialLevel("LastScoreScreen");
            }
        }
    }
    
    void BringUpScoreScreen()
    {
        if (allFeathersReached)
        {
        }
    }

    void ControlCameraAndIkk()
    {
        if (!CutsceneManager.HIDDEN)
        {
            Player player = GameControls.player;
            // The start position is taken only the first time. After that, every frame forces the
            // player back to it with zero velocity.
            if (!pickedUpPlayer)
            {
                playerstartpos = player.POSITION;
            }

            player.POSITION = playerstartpos;
            player.plat.VELOCITY = Vector2.zero;
            pickedUpPlayer = true;
        }
        cam.activated = !GameControls.player.WRECKED;
        CAM.inst.activated = cam.activated;

        // While the player is wrecked, the camera is parked at a fixed point.
        if (!cam.activated)
        {
            Vector3 dp = new Vector3(-10, 4, -10);
            Camera.main.transform.position = dp;
            CAM.SET(dp);
        }
    }

    bool gotAchieve = false;
    /// <summary>
    /// Sets the achievement once the player is past x = 49, then latches so it is not set again.
    /// </summary>
    void NoMoreAchievement()
    {
		if (!gotAchieve)
		{
			if (GameControls.player.POSITION.x > 49)
			{
				SteamHandler.SetAchievement("no_more");
				gotAchieve = true;
			}
		}
    }
}
