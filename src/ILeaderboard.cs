/*
 * Holds one leaderboard's state and score lists for the social layer, with virtual members that
 * platform subclasses can override. Initialize marks the board ready and reports through
 * SocialMedia.Instance, which raises the static ready event that UserData waits on before it
 * compares userScore with local times. UpdateLeaderboard records the requested page and tells the
 * GUI object that scores are loaded. ScoreMetaData carries one row of results.
 */
using UnityEngine;
using System.Collections.Generic;

public class ILeaderboard
{	
	// ENUMS
	
	public enum PageType
	{
	    ALL_TIME = 1,
		WEEK=2,
		DAY=3,
		FRIENDS=4,
		USER=5
	}
	
	public static int PAGE_SIZE = 25;
	
		
	// DATA	
	public string title;
	public string description;
	public PageType currPageType;
	
	protected string _id;
	protected List<ScoreMetaData> _allScores;
	public List<ScoreMetaData> allScores{
		get{ return _allScores; }
	}
	protected List<ScoreMetaData> _friendScores;
	public List<ScoreMetaData> friendScores{
		get{ return _friendScores; }
	}
	protected ScoreMetaData _userScore;
	public virtual ScoreMetaData userScore{
		get{ return _userScore; }
	}
	
	public int page;
	public bool friendsOnly;
	public bool hasUser;
	public bool hasUserScore;
	
	public LeaderboardCapabilities capabilities = new LeaderboardCapabilities();
	
	public bool isReady;
	public string err;	
	public int numResults;
	
	public virtual string id{
		get{return _id;}
	}
	
	public ILeaderboard( string id ){
		this._id = id;
	}
	
	// Initialize the Leaderboard -- the OS's plugin will take care of it if we add platform capability here
	public virtual void Initialize(){
		// Set before notifying, because ready-event handlers check isReady on every board, so this
		// board must already count as ready when the event fires.
		isReady = true;
		SocialMedia.Instance.OnLeaderboardReady();
	}
	
	public virtual void UpdateLeaderboard( PageType pt, int page ){
		currPageType = pt;
		this.page = page;
		// Without an object named "GUI Components" in the scene, the page type and number are
		// still recorded but no message is sent.
		GameObject guiComponents = GameObject.Find( "GUI Components" );
		if( guiComponents == null ){
			return;	
		}
		guiComponents.BroadcastMessage( "OnLeadersLoaded", string.Empty );
	}
	
	public virtual void RebuildScores(){
		_allScores = new List<ScoreMetaData>();
		ScoreMetaData metaData;
		// Fills 200 rows ranked "0" to "199", flags row 20 as the user's, and leaves the friend
		// list empty.
		for( int i=0; i<200; i++ )
		{
			metaData = new ScoreMetaData();
			metaData.rank = i + string.Empty;
			
			metaData.name = "Test User" + i;
			metaData.time = "0:10:00";
			metaData.profileImage = "null";
			metaData.isUser = false;
			_allScores.Add(metaData);
		}
		
		_allScores[20].isUser = true;
		
		_friendScores = new List<ScoreMetaData>();
	}
	
	public virtual ScoreMetaData GetUserScore(){	
		return _userScore;
	}
	
	public virtual void Destroy(){
	}
}

public class ScoreMetaData
{
	public bool perfection;
	public bool isUser;
	public bool isFriend;	
	public string rank = string.Empty;
	public string name = string.Empty;
	public string time = string.Empty;
	public string profileImage = string.Empty;
	/// <summary>
	/// Starts at 9999, so a row without a real time compares as slower than any lower local time in
	/// UserData.SyncLeaderboards.
	/// </summary>
	public float timeFloat = 9999f;
	
	public string timestamp = string.Empty;
	public string customData = string.Empty;
	public string displayText = string.Empty;
}

public class LeaderboardCapabilities
{
	public bool supportsTime;
	public bool supportsFriends;
}
