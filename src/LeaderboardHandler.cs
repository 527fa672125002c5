/*
 * Wraps the Steamworks leaderboard named "global_highscore" behind static state. A leaderboard
 * handle must first be found, through FindLeaderboard or DownloadLeaderboardEntries. Each Steam
 * call returns a handle that a CallResult ties to a callback. Downloading chains two steps: find
 * the board, then fetch entries. The entries are unpacked into LeaderboardEntry objects. UI code
 * polls the public flags to learn whether loading succeeded, failed or returned nothing. Uploads
 * send the score together with 64 detail ints that describe the run.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;
using Rewired;

public class LeaderboardHandler : MonoBehaviour {

    private const string lbname = "global_highscore";
    /// <summary>
    /// KeepBest makes Steam retain the better of the stored score and the new one.
    /// </summary>
    private const ELeaderboardUploadScoreMethod lbmethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
    /// <summary>
    /// Set by DownloadLeaderboardEntries and read later in OnLeaderboardDownloaded, because the
    /// find callback cannot receive it as an argument.
    /// </summary>
    private static ELeaderboardDataRequest requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
    private static SteamLeaderboard_t lb;
    private static bool initialized = false;

    private static CallResult<LeaderboardFindResult_t> dl_results = new CallResult<LeaderboardFindResult_t>();
    private static CallResult<LeaderboardScoreUploaded_t> ul_results = new CallResult<LeaderboardScoreUploaded_t>();
    private static CallResult<LeaderboardScoresDownloaded_t> scores_results = new CallResult<LeaderboardScoresDownloaded_t>();

    private static List<LeaderboardEntry> loadedLeaderboardEntries = new List<LeaderboardEntry>();

    /// <summary>
    /// hasgotentries, cantgetentries and noentries record how the last download ended.
    /// isdownloading marks that a request is in flight.
    /// </summary>
    private static bool hasgotentries = false, cantgetentries = false, noentries = false, isdownloading = false;
    public static bool HASLOADEDENTRIES { get { return hasgotentries; } }
    public static bool CANTLOADENTRIES { get { return cantgetentries; } }
    public static bool NOENTRIES{ get { return noentries; } }

    /// <summary>
    /// Reports true only while a request is pending and no outcome flag is set yet. A failure does
    /// not clear isdownloading, but this still turns false because cantgetentries is set.
    /// </summary>
    public static bool ISDOWNLOADING { get { return !hasgotentries && !cantgetentries && !noentries && isdownloading; } }

    public static List<LeaderboardEntry> LEADERBOARDENTRIES { get { return loadedLeaderboardEntries; } }

    /// <summary>
    /// Final step of a download. On failure it sets cantgetentries and keeps the previous list. On
    /// success it builds a new list, so references taken earlier from LEADERBOARDENTRIES keep the
    /// old entries.
    /// </summary>
    private static void OnScoresDownloaded(LeaderboardScoresDownloaded_t t, bool failure) {
        if(failure) {
            cantgetentries = true;            
            return;
        }

        print("trying to store leaderboard entries: " + t.m_cEntryCount);

        loadedLeaderboardEntries = new List<LeaderboardEntry>();

        LeaderboardEntry_t entry = new LeaderboardEntry_t();
        for (int i = 0; i < t.m_cEntryCount; i++) {
            // Every slot is pre-filled with 666 so that slots Steam does not overwrite can be
            // recognised later as empty.
            int[] details = new int[64];
            for(int d = 0; d < 64; d++) {
                details[d] = 666;
            }
            SteamUserStats.GetDownloadedLeaderboardEntry(t.m_hSteamLeaderboardEntries, i, out entry, details, 64);
            CSteamID user = entry.m_steamIDUser;
            string name = SteamFriends.GetFriendPersonaName(user);
            print("leaderboard entry downloaded! " + name + ", score: " + entry.m_nScore);

            LeaderboardEntry e = new LeaderboardEntry();
            e.name = name;
            e.score = entry.m_nScore;
            // Detail layout is: 0 head, 1 gun, 2 backpack, 3 time in seconds, 4 level index, 6
            // enemy count, 8 wrecked count, 9 shots fired, 10 head bops. Slots 16–31, 32–47 and
            // 48–63 hold the used heads, guns and backpacks.
            e.head = (PlayerHead.HeadType)details[0];
            e.gun = (Gun.Type)details[1];
            e.backpack = (Backpack.Type)details[2];

            e.time = details[3];
            e.levelindex = details[4];
            e.retries = details[5];
            e.enemycount = details[6];

            e.retries = details[7];

            e.rank = entry.m_nGlobalRank;
            e.myScore = entry.m_steamIDUser == SteamUser.GetSteamID();

            // 666 serves as the "unknown" value for the extended statistics until the detail block
            // fills them in.
            e.wreckedCount = 666;
            e.shotsfired = 666;
            e.headbops = 666;
            string str = "deeets: ";
            for (int det = 0; det < 16; det++) {
                e.usedHeads[det] = 666;
                e.usedBackpacks[det] = 666;
                e.usedGuns[det] = 666;
                str += details[det + 16] + " ";
            }
            print(str);

            if (details.Length > 8) {
                string s = "downloaded ug: ";
                // Builds a log line that puts a comma before each 16-slot group and skips slots
                // that still hold the 666 filler.
                for (int j = 16; j < details.Length; j++) {
                    if (j % 16 == 0) {
                        s += ", ";
                    }
                    if (details[j] != 666) {
                        s += details[j] + " ";
                    }
                }
                print(s);

                e.wreckedCount = details[8];
                e.shotsfired = details[9];
                e.headbops = details[10];

                for (int j = 0; j < 16; j++) {
                    e.usedHeads[j] = details[16 + j];
                    e.usedGuns[j] = details[32 + j];
                    e.usedBackpacks[j] = details[48 + j];
                }
            }

            loadedLeaderboardEntries.Add(e);

        }

        isdownloading = false;
        hasgotentries = true;

        // An empty result sets both hasgotentries and noentries.
        if(loadedLeaderboardEntries.Count == 0) {
            noentries = true;
        }
    }

    /// <summary>
    /// Second step of a download. It stores the found board handle, then requests entries relative
    /// to the user: 4 before to 5 after. A global request instead asks for the range 0 to 10.
    /// </summary>
    private static void OnLeaderboardDownloaded(LeaderboardFindResult_t pCallback, bool failure) {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        lb = pCallback.m_hSteamLeaderboard;

        int before = -4; int after = 5;
        if (requestType == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal) {
            before = 0;
            after = 10;
        }

        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(lb, requestType, before, after);
        scores_results.Set(handle, OnScoresDownloaded);

        // Marks the handle as usable, which UploadScore requires.
        initialized = true;
    }

    /// <summary>
    /// Only stores the board handle so that later uploads can proceed, without fetching any
    /// entries.
    /// </summary>
    private static void OnLeaderboardDownloadedShort(LeaderboardFindResult_t pCallback, bool failure) {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        lb = pCallback.m_hSteamLeaderboard;
        initialized = true;
    }

    private static bool newhighscore = false;
    public static bool NEWHIGHSCORE { get { return newhighscore; } }

    private static void OnUploaded(LeaderboardScoreUploaded_t pCallback, bool failure) {
        if (failure) {
            print("failed to upload to leaderboard");
            return;
        }
        Debug.Log("STEAM LEADERBOARDS: Completed: " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score: " + pCallback.m_nScore + " HasChanged: " + pCallback.m_bScoreChanged);

        // Steam reports m_bScoreChanged as nonzero when the stored score was replaced. Under
        // KeepBest that means the new score beat the old one.
        if (pCallback.m_bScoreChanged != 0) {
            newhighscore = true;
        }
    }

    /// <summary>
    /// Uploading is skipped while cheating, without Steam, or before a board handle has been found.
    /// newhighscore is cleared first so that NEWHIGHSCORE only reflects this upload's result.
    /// </summary>
    public static void UploadScore(int score) {
        if (DebugControls.CHEATING) {
            return;
        }

        if (!SteamManager.Initialized) { return; }

        if(!LeaderboardHandler.initialized) {
            Debug.Log("Can't upload to the leaderboard because isn't loadded yet");
            return;
        }

        newhighscore = false;

        //send custom details
        int[] details = StateSaver.ScoreDetails();
        string s = "uploading ug: ";
        for (int j = 16; j < details.Length; j++) {
            if (j % 16 == 0) {
                s += ", ";
            }
            if (details[j] != 666) {
                s += details[j] + " ";
            }
        }

        Debug.Log("Uploading score: " + score + "( " + details[3] + "seconds ) to 'global_highscore', h: " + details[0] + ", g: " + details[1] + ", b: " + details[2] + ", li: " + details[4]);

        // Passes 64 detail ints, matching the layout that OnScoresDownloaded unpacks.
        SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(LeaderboardHandler.lb, lbmethod, score, details, 64);
        ul_results.Set(handle, OnUploaded);
    }
    
    /// <summary>
    /// Without Steam, the failure flag is set at once so that the UI stops waiting. With
    /// resetflags, previous outcomes are cleared so ISDOWNLOADING can report true again.
    /// </summary>
    public static void DownloadLeaderboardEntries(HighscoreType ht, bool resetflags) {
        if (!SteamManager.Initialized) {
            cantgetentries = true; hasgotentries = false; noentries = false;
            return;
        }

        if (resetflags) { noentries = cantgetentries = hasgotentries = false; }

        // This local shadows the static field, so the field has to be written through the class
        // name below. Any HighscoreType not matched falls back to the friends request.
        ELeaderboardDataRequest requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;

        if (ht == HighscoreType.friends) {
            requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
        }
        if (ht == HighscoreType.arounduser) {
            requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
        }
        if (ht == HighscoreType.global) {
            requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
        }

        isdownloading = true;

        LeaderboardHandler.requestType = requestType;

        SteamAPICall_t handle = SteamUserStats.FindLeaderboard(lbname);
        dl_results.Set(handle, OnLeaderboardDownloaded);
    }

    public static void FindLeaderboard() {
        if (!SteamManager.Initialized) { return; }

        SteamAPICall_t handle = SteamUserStats.FindLeaderboard(lbname);
        dl_results.Set(handle, OnLeaderboardDownloadedShort);
    }

    public enum HighscoreType {
        global, friends, arounduser
    }
}
