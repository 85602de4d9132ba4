/*
 * Presents the current Android activity as a social-media platform. The constructor fixes the
 * capability flags. The actions (initialising, submitting a score, opening the dashboard) go to
 * the activity through CallActivity, and the queries go through AskActivity, which returns the
 * Java method's result as the requested type. Each helper looks up UnityPlayer.currentActivity
 * afresh and disposes both Java handles after its one call.
 */
using UnityEngine;

/// <summary>
/// The Android platform: a leaderboard and achievement network behind the activity's social plugin.
/// Calls go to the activity; its answers come back as messages to the SocialMediaListener object.
/// </summary>
public class SocialMediaAndroid : ISocialMedia {
	
	public SocialMediaAndroid() {
		capabilities = new SocialMediaCapabilities();
		capabilities.requiresApproval = true;
		capabilities.requiresLogin = true;
		capabilities.autoNotificationSupport = true;
		capabilities.twitterSupport = false;
		capabilities.facebookSupport = false;
		capabilities.achievementSupport = true;
		capabilities.leaderboardSupport = true;
		capabilities.platformType = SocialMedia.PlatformType.OPEN_FEINT;
	}
	
	public override void Init(bool login) {
		userWantsLogin = login;
		CallActivity("initSocialMedia", login);
	}
	
	public override bool isNetworkConnected() {
		return AskActivity<bool>("isNetworkConnected");
	}
	
	public override bool IsUserLoggedIn() {
		return AskActivity<bool>("isUserLoggedIn");
	}
	
	public override string GetUserName() {
		return AskActivity<string>("getUserName");
	}
	
	public override void SubmitScore(string leaderboard, float score, bool perfection) {
		CallActivity("submitScore", leaderboard, score, perfection);
	}
	
	public override void OpenDashboard() {
		CallActivity("openDashboard");
	}
	
	private void CallActivity(string method, params object[] args) {
		using (AndroidJavaClass plugin = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = plugin.GetStatic<AndroidJavaObject>("currentActivity")) {
				// args is passed on as the params array itself, so each value reaches the Java
				// method as its own parameter; SubmitScore's leaderboard, score and perfection
				// arrive as three arguments.
				activity.Call(method, args);
			}
		}
	}
	
	private T AskActivity<T>(string method) {
		using (AndroidJavaClass plugin = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = plugin.GetStatic<AndroidJavaObject>("currentActivity")) {
				return activity.Call<T>(method);
			}
		}
	}
}
