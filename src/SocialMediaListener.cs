/*
 * Receives platform messages on one persistent object and forwards each to SocialMedia.Instance or
 * to the matching achievement. Every handler takes a single string argument, and most of them
 * ignore it.
 */
using UnityEngine;

public class SocialMediaListener : MonoBehaviour
{
	private static SocialMediaListener _inst;
	
	void Awake()
    {
        // Keeps one listener across scene loads: a later copy destroys its own GameObject and
        // returns before DontDestroyOnLoad is reached.
        if (_inst != null && _inst != this)
        {
			Destroy(gameObject);
			return;
        }
        else
        {
			_inst = this;
        }
		
		DontDestroyOnLoad(gameObject);
    }
	
	public void OnInitialize( string error ){		
		SocialMedia.Instance.OnInitialized();
	}
	
	public void OnUserLoginEvent(string isLoggedIn){		
		// Convert.ToBoolean accepts "True" or "False" in any letter case and maps null to false;
		// any other text throws FormatException.
		if( System.Convert.ToBoolean(isLoggedIn) ){
			SocialMedia.Instance.OnUserLoggedIn();			
		}
		else{
			SocialMedia.Instance.OnUserLoggedOut();
		}
	}
	
	public void OnDashboardEvent(string isOpened){
	}
	
	public void OnLeaderboardLoaded( string boardId ){		
		SocialMedia.Instance.OnLeaderboardLoaded();
	}
	
	public void OnLeaderboardUserLoaded( string args ){		
		SocialMedia.Instance.OnLeaderboardUserLoaded( args );
	}
	
	/// <summary>
	/// Load results name the achievement by its local id.
	/// </summary>
	public void OnAchievementLoadSucceeded( string id ){		
		IAchievement achievement = AchievementManager.Instance.GetAchievement( id );
		achievement.OnDownloadFromOnlineSuccess();
	}
	
	public void OnAchievementLoadFailed( string id ){
		IAchievement achievement = AchievementManager.Instance.GetAchievement( id );
		achievement.OnDownloadFromOnlineFail();
	}
	
	public void OnAchievementNotification( string info ){	
		// Notifications name the achievement by its ofId; an id that matches no achievement is
		// dropped.
		IAchievement achievement = AchievementManager.Instance.GetAchievementFromOFID( info );
		if( achievement != null ){
			SocialMedia.Instance.OnAchievementNotification( achievement );
		}
	}
	
	public void OnHighScoreNotification( string info ){	
		SocialMedia.Instance.OnHighScoreNotification();
	}
	
	public void FacebookLogin( string args ){	
		SocialMedia.Instance.OnFacebookLogin();
	}
	
	public void FacebookLogout( string args ){		
		SocialMedia.Instance.OnFacebookLogout();
	}
	
	public void FacebookPost( string postID ){	
		SocialMedia.Instance.OnFacebookPost();
	}
	
	public void FacebookPostCancel( string args ){		
		SocialMedia.Instance.OnFacebookPostCancel();
	}
	
	public void FacebookError( string err ){
	}
}
