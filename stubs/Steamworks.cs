// Stand-in for Steamworks.NET and the SteamManager behaviour: there is no Steam client, so every call fails and no callback fires.
namespace Steamworks
{
    public static partial class SteamAPI
    {
        public static void RunCallbacks() { }
    }

    public static partial class SteamUserStats
    {
        /// <summary>
        /// Always false with data 0 here; Steamworks gives the stored value once the user's stats
        /// have arrived.
        /// </summary>
        public static bool GetStat(string name, out int data) { data = 0; return false; }
        public static bool SetAchievement(string name) { return false; }
        public static bool StoreStats() { return false; }

        /// <summary>
        /// Every call here returns the invalid handle, where Steamworks starts an asynchronous
        /// request, so nothing waiting on it is ever answered.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string leaderboardName) { return SteamAPICall_t.Invalid; }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t leaderboard, ELeaderboardUploadScoreMethod method,
                                                            int score, int[] scoreDetails, int scoreDetailsCount)
        {
            return SteamAPICall_t.Invalid;
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t leaderboard, ELeaderboardDataRequest request,
                                                                int rangeStart, int rangeEnd)
        {
            return SteamAPICall_t.Invalid;
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t entries, int index, out LeaderboardEntry_t entry,
                                                         int[] details, int detailsMax)
        {
            entry = new LeaderboardEntry_t();
            return false;
        }
    }

    public static partial class SteamFriends
    {
        /// <summary>
        /// Both names are empty here, where Steamworks returns the players' display names.
        /// </summary>
        public static string GetPersonaName() { return string.Empty; }
        public static string GetFriendPersonaName(CSteamID friend) { return string.Empty; }
    }

    public static partial class SteamUser
    {
        /// <summary>
        /// Always the zero ID here rather than the signed-in user's.
        /// </summary>
        public static CSteamID GetSteamID() { return new CSteamID(); }
    }

    public partial struct CSteamID
    {
        public ulong m_SteamID;

        public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
        public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
        public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    /// <summary>A handle to an API call; every one here is the invalid zero handle.</summary>
    public partial struct SteamAPICall_t
    {
        public static SteamAPICall_t Invalid { get { return new SteamAPICall_t(); } }
    }

    public partial struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public partial struct SteamLeaderboardEntries_t { }

    public partial struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal,
        k_ELeaderboardDataRequestGlobalAroundUser,
        k_ELeaderboardDataRequestFriends,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest,
    }

    // Callback results: only the fields the scripts read. Flags are bytes, nonzero for true.
    public partial struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public partial struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public partial struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }

    public partial struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public partial struct UserStatsReceived_t { }

    public partial struct UserStatsStored_t { }

    /// <summary>A registered listener for a Steam event; it never fires here.</summary>
    public partial class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        /// <summary>
        /// The handler is dropped and never runs, unlike Steamworks.NET, which registers it to fire
        /// from RunCallbacks.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
    }

    /// <summary>Waits for the result of one API call; it never completes here.</summary>
    public partial class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool ioFailure);

        public void Set(SteamAPICall_t handle, APIDispatchDelegate func) { }
    }
}

/// <summary>Keeps Steam initialised in a real build; here it never is.</summary>
public partial class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized { get { return false; } }
}
