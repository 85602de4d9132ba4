/*
 * Defines the default social platform: capability flags, login state, and callbacks that
 * SocialMediaListener and other code invoke on SocialMedia.Instance. Each callback updates state
 * where needed, then raises a matching static event after checking for subscribers, since raising
 * an event with none would throw. Because the events are static, subscribers attach to the type
 * and are called whichever instance raises them. The defaults report no network, no approval and
 * no login, and hand out plain ILeaderboard objects that become ready as soon as they are
 * initialized.
 */
using UnityEngine;

public class ISocialMedia
{
	// DELEGATES
	
	public delegate void SocialHandler();
	public delegate void SocialAchievementNotificationHandler( IAchievement a );
	public delegate void SocialLeaderboardHandler( string boardId );
	
	
	// EVENTS
	
	public static event SocialHandler OnInitializedEvt;
	public static event SocialHandler OnProfileLoggedInEvt;
	public static event SocialHandler OnProfileLoggedOutEvt;
	public static event SocialHandler OnDashboardOpenedEvt;
	public static event SocialHandler OnDashboardClosedEvt;
	public static event SocialHandler OnLeaderboardReadyEvt;
	public static event SocialHandler OnLeaderboardLoadedEvt;
	public static event SocialHandler OnFacebookLoginEvt;
	public static event SocialHandler OnFacebookLogoutEvt;
	public static event SocialHandler OnFacebookPostEvt;
	public static event SocialHandler OnFacebookPostCancelEvt;
	public static event SocialHandler OnHighScoreNotificationEvt;
	public static event SocialAchievementNotificationHandler OnAchievementNotificationEvt;
	public static event SocialLeaderboardHandler OnLeaderboardUserLoadedEvt;
	
	
	// DATA
	
	public SocialMediaCapabilities capabilities;
	public bool userWantsLogin;
	public bool userApprovedSocialMedia;
	public bool isUserLoggedIn;
	public bool isInitialized;
	public string userName = string.Empty;
	
	public ISocialMedia()
	{
		// Every capability starts false with platform NONE; SocialMediaPlaybook replaces the whole
		// object in its own constructor.
		capabilities = new SocialMediaCapabilities();
		capabilities.platformType = SocialMedia.PlatformType.NONE;
	}
	
	public virtual void Init( bool login ){
		// Only records the request; nothing here logs in or calls OnInitialized.
		userWantsLogin = login;
	}
	
	public virtual void SubmitScore( string leaderboard, float score, bool perfection ){
	}
	
	public virtual bool isNetworkConnected(){
		return false;
	}
	
	public virtual bool IsUserApproved(){
		return false;
	}
	
	public virtual bool IsUserLoggedIn(){
		return isUserLoggedIn;
	}
	
	
	// CALLBACKS
	
	public virtual void OnInitialized(){
		// Set before raising the event so that handlers, and IAchievement.UpdateProgression,
		// already see the platform as initialized.
		isInitialized = true;
		if( OnInitializedEvt != null ){
			OnInitializedEvt();
		}
	}
	
	public virtual void OnUserLoggedIn(){
		isUserLoggedIn = true;
		// Order matters: setting userName rebuilds UserData's key prefixes for the new user before
		// OnUserChanged reloads levels and achievement counts under them. The name is read from
		// the SocialMedia.Instance singleton, not from this object.
		UserData.Instance.userName = SocialMedia.Instance.GetUserName();
		UserData.Instance.OnUserChanged();
		if( OnProfileLoggedInEvt != null ){
			OnProfileLoggedInEvt();
		}
	}
	
	public virtual void OnUserLoggedOut(){
		isUserLoggedIn = false;
		// Switches back to the local save slot and reloads progress from it, in the same order as
		// login.
		UserData.Instance.userName = UserData.LocalUserName;
		UserData.Instance.OnUserChanged();
		if( OnProfileLoggedOutEvt != null ){
			OnProfileLoggedOutEvt();
		}
	}
	
	public virtual void OnLeaderboardReady(){
		if( OnLeaderboardReadyEvt != null ){
			OnLeaderboardReadyEvt();
		}
	}
	
	public virtual void OnLeaderboardLoaded(){
		if( OnLeaderboardLoadedEvt != null ){
			OnLeaderboardLoadedEvt();
		}
	}
	
	public virtual void OnLeaderboardUserLoaded(){
		// The parameterless form forwards an empty board id.
		OnLeaderboardUserLoaded( string.Empty );
	}
	
	public virtual void OnLeaderboardUserLoaded( string boardId ){
		if( OnLeaderboardUserLoadedEvt != null ){
			OnLeaderboardUserLoadedEvt( boardId );
		}
	}
	
	public virtual void OnFacebookLogin(){
		if( OnFacebookLoginEvt != null ){
			OnFacebookLoginEvt();
		}
	}
	
	public virtual void OnFacebookLogout(){
		if( OnFacebookLogoutEvt != null ){
			OnFacebookLogoutEvt();
		}
	}
	
	public virtual void OnFacebookPost(){
		if( OnFacebookPostEvt != null ){
			OnFacebookPostEvt();
		}
	}
	
	public virtual void OnFacebookPostCancel(){
		if( OnFacebookPostCancelEvt != null ){
			OnFacebookPostCancelEvt();
		}
	}
	
	public virtual void OnHighScoreNotification(){
		Debug.Log( "ISocialMedia - OnHighScoreNotification" );
		if( OnHighScoreNotificationEvt != null ){
			OnHighScoreNotificationEvt();
		}
	}
	
	public virtual void OnAchievementNotification( IAchievement a ){
		Debug.Log( "ISocialMedia - OnAchievementNotification" );
		// Partial progress is passed on only for achievements with notifyProgress set; a completed
		// achievement is passed on either way.
		if( a.notifyProgress || a.isAchieved ){
			if( OnAchievementNotificationEvt != null ){
				OnAchievementNotificationEvt( a );
			}
		}
	}
	
	
	// QUERIES AND ACTIONS
	
	public virtual ILeaderboard GetLeaderboard( string id ){
		// The base leaderboard's Initialize marks it ready and raises the ready event
		// synchronously.
		return new ILeaderboard( id );
	}
	
	public virtual string GetUserName(){
		// An unconnected player reads and writes the local save slot.
		return UserData.LocalUserName;
	}
	
	public virtual void OpenDashboard(){
	}
	
	public virtual void UserApprovedSocialMedia(){
		userApprovedSocialMedia = true;
	}
	
	public virtual void UserDeclinedSocialMedia(){
		userApprovedSocialMedia = false;
	}
	
	public virtual void LogIn(){
	}
	
	public virtual void LogOut(){
	}
	
	public virtual void TrySubmitOfflineData(){
	}
}

public class SocialMediaCapabilities
{
	public bool requiresApproval;
	public bool requiresLogin;
	public SocialMedia.PlatformType platformType;
	public bool twitterSupport;
	public bool facebookSupport;
	public bool leaderboardSupport;
	public bool achievementSupport;
	public bool autoNotificationSupport;
}
