/*
 * Stores the player's progress and options in PlayerPrefs and works out which levels are unlocked.
 * Save keys include the current user name, so changing userName sends every later read and write
 * to another save slot, after which OnUserChanged reloads levels and achievements. The lazy
 * singleton's constructor sets the prefixes, gives each level a UserDataLevel and computes
 * unlocks. SyncLocalData loads one leaderboard per level and waits until all are ready, then
 * SyncLeaderboards merges best times and perfection in both directions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData
{
	// SINGLETON
	
	private static UserData _inst;
	
	public static UserData Instance{
		
		get{
						
			if( _inst == null ){
				_inst = new UserData();
			}
			
			return _inst;
		}
	}
	
	
	// DATA
	
	public bool isSyncingData;
	
	public static string LevelTimePrefix = "BRATARA_BLOCKS_LEVEL_TIME_0_";
	public static string LevelPerfPrefix = "BRATARA_BLOCKS_LEVEL_PERF_0_";
	public static string AchievementPrefix = "BRATARA_BLOCKS_ACHIEVEMENT_0_";
	
	private static string LevelTimePrefixBase = "BRATARA_BLOCKS_LEVEL_TIME_";
	private static string LevelPerfPrefixBase = "BRATARA_BLOCKS_LEVEL_PERF_";
	private static string AchievementPrefixBase = "BRATARA_BLOCKS_ACHIEVEMENT_";
	
	public static string LevelTimePrefixLocal;
	public static string LevelPerfPrefixLocal;
	public static string AchievementPrefixLocal;
	
	public static string PlayCount = "PLAY_COUNT";
	
	public static string LocalUserName = "0";
	
	public UserData()
	{		
		UpdatePrefix();
		
		LoadLevels();
		CalculateUnlockedLevels();
	}
	
	private void UpdatePrefix(){
		LevelTimePrefix = LevelTimePrefixBase + userName + "_";
		LevelPerfPrefix = LevelPerfPrefixBase + userName + "_";
		AchievementPrefix = AchievementPrefixBase + userName + "_";
		LevelTimePrefixLocal = LevelTimePrefixBase + LocalUserName + "_";
		LevelPerfPrefixLocal = LevelPerfPrefixBase + LocalUserName + "_";
		AchievementPrefixLocal = AchievementPrefixBase + LocalUserName + "_";
	}
	
	public string userName{
		get{
			// An empty or absent name is replaced with LocalUserName and saved, so the getter
			// returns LocalUserName instead of an empty string.
			if( GetStringOption("USERNAME") == string.Empty )
			{
				SetStringOption( "USERNAME", LocalUserName );
				
			}
			
			return GetStringOption( "USERNAME" );
		}
		
		set{
			SetStringOption("USERNAME", value);			
			UpdatePrefix();
		}
	}
	
	public bool GetBoolOption( string name ){
		if( PlayerPrefs.HasKey( "BRATARA_BLOCKS_OPTION_" + name ) ){
			// Any stored non-zero int reads as true; a missing key reads as false.
			return PlayerPrefs.GetInt( "BRATARA_BLOCKS_OPTION_" + name ) == 0 ? false : true;
		}
		return false;
	}
	
	public void SetBoolOption( string name, bool value ){
		if( value ){
			PlayerPrefs.SetInt( "BRATARA_BLOCKS_OPTION_" + name, 1 );
		}
		else{
			PlayerPrefs.SetInt( "BRATARA_BLOCKS_OPTION_" + name, 0 );
		}
	}
	
	public void SetIntOption( string name, int value ){
		PlayerPrefs.SetInt( "BRATARA_BLOCKS_OPTION_" + name, value );
	}
	
	public int GetIntOption( string name ){
		if( PlayerPrefs.HasKey( "BRATARA_BLOCKS_OPTION_" + name ) ){
			return PlayerPrefs.GetInt( "BRATARA_BLOCKS_OPTION_" + name );
		}
		return 0;
	}
	
	public void SetFloatOption( string name, float value ){
		PlayerPrefs.SetFloat( "BRATARA_BLOCKS_OPTION_" + name, value );
	}
	
	public float GetFloatOption( string name ){
		if( PlayerPrefs.HasKey( "BRATARA_BLOCKS_OPTION_" + name ) ){
			return PlayerPrefs.GetFloat( "BRATARA_BLOCKS_OPTION_" + name );
		}
		return 0;
	}
	
	public void SetStringOption( string name, string value ){
		PlayerPrefs.SetString( "BRATARA_BLOCKS_OPTION_" + name, value );
	}
	
	public string GetStringOption( string name ){
		if( PlayerPrefs.HasKey( "BRATARA_BLOCKS_OPTION_" + name ) ){
			return PlayerPrefs.GetString( "BRATARA_BLOCKS_OPTION_" + name );
		}
		return string.Empty;
	}
	
	public int GetAchievementCount( string id ){
		// Uses the current user's prefix, so an achievement never stored for this user counts as
		// 0.
		if( PlayerPrefs.HasKey( AchievementPrefix + id ) ){
			return PlayerPrefs.GetInt( AchievementPrefix + id );
		}
		return 0;
	}
	
	public void SetAchievementCount( string id, int value ){
		PlayerPrefs.SetInt( AchievementPrefix + id, value );
	}
	
	
	/// <summary>
	/// Reloads all progress after the user name, and with it the key prefixes, has changed. Each
	/// level and achievement re-reads its stored values, points are totalled again, and the unlock
	/// flags are rebuilt from scratch rather than added to.
	/// </summary>
	public void OnUserChanged(){
		// Sync Level Data
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ )
		{
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			for( int j=0; j<campaign.levels.Count; j++ ){
				campaign.levels[j].userDataLevel.SyncLocalData();
			}
		}
		
		// Sync Achievements
		foreach( IAchievement a in AchievementManager.Instance.achievementList )
		{
			a.UserChanged();
		}
		
		AchievementManager.Instance.RecalculateUserPoints();
		
		ResetUnlockedLevels();
		CalculateUnlockedLevels();
	}
	
	private void LoadLevels(){		
		LevelManifestManager.Instance.LoadLevelData();
		
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ )
		{			
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			for( int j=0; j<campaign.levels.Count; j++ )
			{
				LevelData levelData = campaign.levels[j];
				if( levelData.userDataLevel == null ){
					levelData.userDataLevel = new UserDataLevel( levelData.id, levelData.goldTime, levelData.silverTime );
				}
			}
		}	
	}
	
	public void UpdateCampaigns(){
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ )
		{			
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			float percentageScore = 0;
			float totalScore = 0;
			for( int j=0; j<campaign.levels.Count; j++ )
			{				
				LevelData levelData = campaign.levels[j];
				if( levelData != null ){
					totalScore += 4;	// hard-coded maximum score per level
					
					percentageScore += levelData.userDataLevel.starCount;										
					if( levelData.userDataLevel.perfection ){
						percentageScore++;
					}
				}			
			}
			
			// Each level is worth 4: its stars plus one for perfection. Two levels, one with 3
			// stars plus perfection and one with 2 stars, give (4 + 2) / 8 = 0.75. If a campaign
			// has no non-null levels, the result is 0/0, which is NaN.
			campaign.percentComplete = percentageScore/totalScore;
		}
	}
	
	/// <summary>
	/// Holds four unlock flags per campaign, one for each group of five levels, where flag g covers
	/// level indices 5g to 5g+4.
	/// </summary>
	private List<List<bool>> _unlockedCampaigns; 
	
	public bool CalculateUnlockedLevels(){
		if( _unlockedCampaigns == null ){
			ResetUnlockedLevels();
		}

		bool unlockedLevel = false;
		
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ ){
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			
			// Group j opens once at least 4 of the 5 levels in group j-1 are complete. The first
			// group that falls short stops the scan for its campaign, so later flags keep their
			// values. In campaign 0, levels 0 to 4 count as complete, so group 1 needs only that 4
			// of them exist.
			for( int j=1; j<4; j++ ){
				int levelsComplete = 0;
				for( int k=0; k<5; k++ ){
					int levelIndex = (j-1)*5+k;
					if( levelIndex < campaign.levels.Count ){
						LevelData testLevelData = campaign.levels[ levelIndex ];
						if( testLevelData.userDataLevel.isComplete || ((i == 0) && (j==1)) ){
							levelsComplete++;
						}
					}
				}
				
				// Only a flag that flips from false to true here makes the return value true.
				if( levelsComplete >= 4 ){
					if( !_unlockedCampaigns[i][j] ){
						unlockedLevel = true;
						_unlockedCampaigns[i][j] = true;
					}
				}
				else{
					break;
				}
			}			
		}
		
		// Walks the campaigns counted at the last reset. With restrictLevels set, only the first
		// ten levels of campaign 0 follow the flags and every other level is locked; otherwise
		// every level follows its group's flag.
		for( int i=0; i<_unlockedCampaigns.Count; i++ ){
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			for( int j=0; j<campaign.levels.Count; j++ ){
			
				bool forceUnlock = true;
				
				if( GlobalSettings.Instance.restrictLevels ){
					forceUnlock = false;

					if( i == 0 && j < 10 ){
						forceUnlock = true;	
					}
				}
			
				if( forceUnlock ){
					// Integer division floors: level 7 reads group 1. A campaign with more
					// than 20 levels would index past the four flags.
					campaign.levels[j].userDataLevel.isUnlocked = _unlockedCampaigns[i][ j/5 ];
				}
				else{
					campaign.levels[j].userDataLevel.isUnlocked = false;
				}
			}
		}
		
		return unlockedLevel;
	}
	
	
	// SYNCING
	
	List<ILeaderboard> _leaderboards;
		
	public void SyncLocalData(){
		
		// Syncing needs a network connection, a logged-in platform user and a non-local user name;
		// without them nothing changes and isSyncingData keeps its value.
		if( !SocialMedia.Instance.isNetworkConnected() || !SocialMedia.Instance.IsUserLoggedIn() ){
			return;	
		}
		
		if( this.userName == LocalUserName ){
			return;
		}
		
		isSyncingData = true;		
		
		// Try to submit other scores that havent been submitted yet
		SocialMedia.Instance.TrySubmitOfflineData();
		
		_leaderboards = new List<ILeaderboard>();
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ )
		{
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			for( int j=0; j<campaign.levels.Count; j++ )
			{
				_leaderboards.Add( SocialMedia.Instance.GetLeaderboard( campaign.levels[j].id ));
			}
		}
		
		// Subscribed before Initialize, because the base leaderboard raises its ready event inside
		// Initialize and a later subscription would miss it. With no levels, none of these calls
		// raise the event and isSyncingData stays true.
		ISocialMedia.OnLeaderboardReadyEvt += OnLeaderboardReady;
		
		for( int i=0; i<_leaderboards.Count; i++ ){
			_leaderboards[i].Initialize();
		}				
	}
	
	private void OnLeaderboardReady(){
				
		// Each ready event rechecks the whole list, and only the call that finds every board ready
		// unsubscribes and starts the merge, so the merge runs once per sync.
		bool finishedLoading = true;
		for( int i=0; i<_leaderboards.Count; i++ ){
			if( !_leaderboards[i].isReady ){
				finishedLoading = false;
				break;
			}
		}
		
		if( finishedLoading ){
			ISocialMedia.OnLeaderboardReadyEvt -= OnLeaderboardReady;
			
			SyncLeaderboards();
		}
	}
	
	/// <summary>
	/// Expects the _leaderboards list built by SyncLocalData; the list is set to null at the end,
	/// so each sync merges once.
	/// </summary>
	public void SyncLeaderboards(){
		
		for( int i=0; i<_leaderboards.Count; i++ ){
			ILeaderboard leaderboard = _leaderboards[i];
						
			if( leaderboard.userScore == null ){
				// nothing submitted
				continue;
			}
			
			LevelData level = LevelManifestManager.Instance.GetLevelById( leaderboard.id );
			if( level == null ){
				continue;
			}
			
			// Check which scores are better locally
			if( level.userDataLevel.time < leaderboard.userScore.timeFloat || 
				(level.userDataLevel.perfection && !leaderboard.userScore.perfection)
			){	// Submit Score
				// The lower time wins and perfection is ORed, so both sides end with the best of
				// each. Both branches can run: a local 10 s without perfection against an online
				// 12 s with perfection submits 10 s with perfection and also stores it locally.
				float time = level.userDataLevel.time < leaderboard.userScore.timeFloat ? level.userDataLevel.time : leaderboard.userScore.timeFloat;
				bool perfection = level.userDataLevel.perfection || leaderboard.userScore.perfection;
				SocialMedia.Instance.SubmitScore( level.id, time, perfection );
			}
			
			if( leaderboard.userScore.timeFloat < level.userDataLevel.time ||
				(leaderboard.userScore.perfection && !level.userDataLevel.perfection)
			){
				// Update User Data
				float time = leaderboard.userScore.timeFloat < level.userDataLevel.time ? leaderboard.userScore.timeFloat : level.userDataLevel.time;
				bool perfection = level.userDataLevel.perfection || leaderboard.userScore.perfection;
				level.userDataLevel.SetScore( time, perfection );
			}
		}
		
		for( int i=0; i<_leaderboards.Count; i++ ){
			_leaderboards[i].Destroy();
		}
		_leaderboards.Clear();
		_leaderboards = null;
		
		ResetUnlockedLevels();
		CalculateUnlockedLevels();
		
		isSyncingData = false;
	}
	
	public void ResetUnlockedLevels(){
		// Starting flags: group 0 is open in every campaign, and group 1 is also open in campaign
		// 0. CalculateUnlockedLevels only adds to these.
		_unlockedCampaigns = new List<List<bool>>();
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ ){
			List<bool> campaign = new List<bool>();
			for( int j=0; j<4; j++ ){
				campaign.Add( (j==0) || ((j==1) && (i==0)) );
			}
			_unlockedCampaigns.Add( campaign );
		}
	}
	
	public void ClearLevelData() {
		// Clear Level Data
		for( int i=0; i<LevelManifestManager.Instance.NumCampaigns(); i++ )
		{			
			CampaignData campaign = LevelManifestManager.Instance.GetCampaign( i );
			for( int j=0; j<campaign.levels.Count; j++ )
			{
				if( campaign.levels[j].userDataLevel != null ){
					campaign.levels[j].userDataLevel.Clear();
				}
			}
		}
		
		ResetUnlockedLevels();
		CalculateUnlockedLevels();
	}
	
	public void ClearAchievements() {
		foreach( IAchievement a in AchievementManager.Instance.achievementList )
		{
			// Zeroes the stored count under the current user's prefix, then UserChanged reads that
			// 0 back into the achievement.
			PlayerPrefs.SetInt( AchievementPrefix + a.localId, 0 );
			a.UserChanged();
		}
	}
}
