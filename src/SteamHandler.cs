/*
 * Connects the game to Steam stats and achievements through a single static instance. The first
 * Awake claims the instance, registers overlay and stats callbacks, and reads the high-score and
 * games-played stats. Update pumps Steam callbacks once per real-time second. The static helpers
 * do nothing while cheating or when Steam is not initialized.
 */
using UnityEngine;
using System.Collections;
using Steamworks;

public class SteamHandler : MonoBehaviour {

	const string _HIGHSCORE = "highest_score";
	const string _GAMESPLAYED = "games_played";

	private static SteamHandler inst;

	protected Callback<GameOverlayActivated_t> overlayActivated;
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;


    private bool shouldStoreStats;

	private int highscore;
	private int gamesplayed;

	private float callbacktimer;

	public static int HIGHSCORE { get { return inst.highscore; } }
	public static int GAMESPLAYED { get { return inst.gamesplayed; } }

	void Awake () {
		// Later copies leave the static instance alone and register nothing.
		if (inst != null){
			return;
		}
		inst = this;
		if (SteamManager.Initialized) {
			print (string.Empty + SteamFriends.GetPersonaName());
			overlayActivated = Callback<GameOverlayActivated_t>.Create(OnOverlayActivated);
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            LoadStats();
		}
	}
	
	void Update () {
		// Unscaled time keeps callbacks flowing while the game is paused or slowed.
		callbacktimer += Time.unscaledDeltaTime;
		if (callbacktimer > 1f){
			callbacktimer = 0;
			if (SteamManager.Initialized) {
				SteamAPI.RunCallbacks();		
			} else {
				print ("can't get callbacks, not initialized");
			}
		}
	}

	private void LoadStats(){
		SteamUserStats.GetStat(_HIGHSCORE, out highscore);
		SteamUserStats.GetStat(_GAMESPLAYED, out gamesplayed);
	}

	void OnOverlayActivated(GameOverlayActivated_t t){
		// Opening the overlay pauses the game when pausing is allowed and the game is not already
		// paused.
		if (t.m_bActive != 0) {
			if (GameControls.god.canpause && !GameControls.PAUSED){
				GameControls.god.PauseGame();
			}
			Debug.Log("Steam Overlay has been ACTIVATED!! 666");
		} else {
			Debug.Log("Steam Overlay has been closed");
		}
	}

	void OnUserStatsReceived( UserStatsReceived_t s )
	{
		if ( !SteamManager.Initialized )
			return;
	}

	void OnUserStatsStored( UserStatsStored_t s){
	}
	
	IEnumerable GetCallbacks(){
		yield return null;
		while (true){
			if (SteamManager.Initialized) {
				SteamAPI.RunCallbacks();	
				print ("running callbacks");
			} else {
				print ("steam manager not set up ..:<");
			}
			yield return new WaitForSeconds(1);
		}
	}


	public static void SetAchievement(string s){
		if (DebugControls.CHEATING){
			return;
		}
		if (SteamManager.Initialized){
			SteamUserStats.SetAchievement(s);
			// Stats are stored right after the achievement is set so that it is sent to Steam.
			SteamUserStats.StoreStats();
		}
	}

	public static void UploadHighscore(int score){
		if (DebugControls.CHEATING){
			return;
		}
		if (!SteamManager.Initialized){
			return;
		}
		LeaderboardHandler.UploadScore(score);
		
		// Stats are re-read first; then games played goes up by one, and the high score only
		// rises. For example, a stored 120 and a score of 90 leaves 120.
		inst.LoadStats();
		inst.gamesplayed++;
		if (inst.highscore < score){
			inst.highscore = score;
		}
		inst.shouldStoreStats = true;
	}

}
