using UnityEngine;

/// <summary>
/// Platform with achievements only, and no login, leaderboards or auto notifications.
/// </summary>
public class SocialMediaPlaybook : ISocialMedia
{
	public SocialMediaPlaybook()
	{
		// initialized call goes back into plugin, so it is not handled here
		isInitialized = true;
		
		// Init Capabilities
		capabilities = new SocialMediaCapabilities();
		capabilities.requiresApproval = false;
		capabilities.requiresLogin = false;
		capabilities.autoNotificationSupport = false;
		capabilities.twitterSupport = false;
		capabilities.facebookSupport = false;
		capabilities.achievementSupport = true;
		capabilities.leaderboardSupport = false;
		capabilities.platformType = SocialMedia.PlatformType.NONE;				
	}
}
