using UnityEngine;

/// <summary>
/// Base achievement; progress lives in currCount and is persisted per player through UserData under
/// localId.
/// </summary>
public class IAchievement {

	// MEMBER DATA	
	public string localId = string.Empty;
	public string ofId = string.Empty;			// OpenFeint ID
	public string title = string.Empty;			// user-displayed title
	public string englishTitle = string.Empty;	// english version of title
	public string description = string.Empty;
	public int value;		// gamer score value
	private int _currCount;	// Counter.  Updated by OS.
	public int totalCount = 1;
	
	public bool notifyProgress = true;	// Will we push a notification if only partially unlocked?
	public bool isOnline;				// Is unlocked online too?
	public bool isDownloaded;			// Has been downloaded from OpenFeint -- this is different than unlocked
	
	
	// PROPERTIES
	
	public float percentage { 
		// No zero guard: totalCount defaults to 1, and a totalCount of 0 gives infinity or NaN.
		get{ return (float)currCount/totalCount; } 	
	}
	
	public bool isAchieved {	
		get{ return currCount >= totalCount; }
		// Empty setter: writes are ignored and the value always comes from currCount against
		// totalCount.
		set{}
	}
	
	public virtual int currCount {	
		get{ return _currCount; }
		set{
			// Progress only moves forward; equal or lower values are dropped, so nothing is saved
			// or notified.
			if( value > _currCount ){
				_currCount = value;
				// Unlock runs once the new value reaches totalCount; an overshoot is stored as
				// totalCount.
				if( _currCount >= totalCount ){
					_currCount = totalCount;
					Unlock();
				}
				UpdateProgression();
			}
		}
	}
	
	
	// CUSTOM FUNCTIONS

	// Not Overloaded by Child Class

	public void UserChanged(){
		// Reads the raw field directly so a player switch can lower the count without the
		// forward-only setter blocking it.
		_currCount = UserData.Instance.GetAchievementCount( localId );
	}
	
	
	// Overloaded by Child Class
	
	// Initialize the achievement (like grabbing it from PlayerPrefs, or calling the Social Media API to init), etc.
	public virtual void Initialize(){		
	}
	
	// Call Social Media Plugin to download the achievement online
	public virtual void DownloadFromOnline(){
	}
	
	// ON Online Download Success
	public virtual void OnDownloadFromOnlineSuccess(){
	}
	
	// On Online Download Fail
	public virtual void OnDownloadFromOnlineFail(){
	}
	
	public virtual void SetProgression( int progression ){
		currCount = progression;
	}
	
	public virtual void UpdateProgression(){		
		Debug.Log( "Update progression" );
		if( SocialMedia.Instance.isInitialized ){
			Debug.Log( "Is Initialized" );
			if( !SocialMedia.Instance.capabilities.autoNotificationSupport || 
			!SocialMedia.Instance.isNetworkConnected() || 
			!SocialMedia.Instance.IsUserLoggedIn() ){
				Debug.Log( "Support is not automatic or network is not connected or user is not logged in" );
				// Notifies only when the stored count differs, so the local notification fires
				// once per change while the platform cannot push its own.
				if( UserData.Instance.GetAchievementCount( localId ) != _currCount ){
					Debug.Log( "Previous achievement count is worse than current achievement count" );
					SocialMedia.Instance.OnAchievementNotification( this );
				}
			}			
		}
		
		// Saves after the check above; reversing the two would make the stored and current counts
		// always match and suppress the notification.
		UserData.Instance.SetAchievementCount( localId, _currCount );
	}
	
	public virtual void Unlock(){
		
	}
}
