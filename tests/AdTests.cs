/*
 * Exercises the ad path from the game's side. Logged swaps Console.Out for a StringWriter, so
 * every call that reaches the activity comes back as one line, and a test can compare them in
 * order. The first test drives AdManager, AppStore and AndroidAdProvider, checks that the show and
 * request ages run on real time, and checks what a disabled manager still passes through. The
 * second test sends TestAdProvider requests to an AdAnswers object that is found by its name. Each
 * test starts with ComponentStage.Load, which gives it a fresh scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Stands where the game's ad listener would: counts the provider's answers.
public class AdAnswers : MonoBehaviour
{
	/// <summary>
	/// The counts are public so that the test can read them after the provider has answered.
	/// </summary>
	public int failed;
	public int succeeded;
	public string error;

	/// <summary>
	/// Nothing in this class calls these methods; they are reached by message name. Only the latest
	/// failure message is kept.
	/// </summary>
	void AdFailed(string message)
	{
		failed++;
		error = message;
	}

	void AdSucceeded()
	{
		succeeded++;
	}
}

public class AdTests
{
	// What the calls log (the activity stand-in logs every call it gets).
	static string[] Logged(Action calls)
	{
		// The old writer is restored in finally, so a call that throws does not leave later tests
		// writing into this log.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			calls();
		}
		finally
		{
			Console.SetOut(console);
		}
		// Blank lines are dropped, so each logged call is exactly one array entry.
		return log.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void AdManagerAndTheStoreCallTheActivityAndAdsAgeInRealTime()
	{
		ComponentStage.Load(delegate { });
		AdManager ads = AdManager.Instance;
		ads.Enabled = true;
		string[] log = Logged(delegate
		{
			ads.ListenerName = "GameStateGUI";
			ads.Testing = true;
			ads.UseLocation = false;
			// Setting TOP and then BOTTOM logs setAnchorTop(True) and then setAnchorTop(False).
			ads.Anchor = AdManager.TOP;
			ads.Anchor = AdManager.BOTTOM;
			ads.RequestAd();
			ads.ShowAd();
			AppStore.openAppStore(true);
			new AndroidAdProvider().SetUseGender(true, AdManager.MALE);
		});
		Assert.Equal(new string[] {
			"Activity.setListenerName(GameStateGUI)", "Activity.setTesting(True)", "Activity.setUseLocation(False)",
			"Activity.setAnchorTop(True)", "Activity.setAnchorTop(False)", "Activity.requestAd()", "Activity.showAd()",
			"Activity.openAppStore(True)", "Activity.setUseGender(True, True)" }, log);
		Assert.True(ads.Visible);

		// The ages count on while the game is paused.
		Host.RunSeconds(1);
		// With timeScale at 0 the second second still counts, so each age ends near 1 + 1 = 2,
		// within 0.01.
		Time.timeScale = 0;
		Host.RunSeconds(1);
		Time.timeScale = 1;
		Assert.InRange(ads.ShowAge, 1.99f, 2.01f);
		Assert.InRange(ads.RequestAge, 1.99f, 2.01f);

		// Disabling hides and cancels; then nothing reaches the activity until it is enabled again.
		log = Logged(delegate
		{
			ads.Enabled = false;
			ads.RequestAd();
			ads.ShowAd();
			ads.HideAd();
		});
		// Only the hide and the cancel reach the activity; RequestAd, ShowAd and HideAd log
		// nothing while the manager is disabled.
		Assert.Equal(new string[] { "Activity.hideAd()", "Activity.cancelAd()" }, log);
		Assert.False(ads.Visible);
		// The request age did not restart, so the RequestAd made while disabled was dropped.
		Assert.InRange(ads.RequestAge, 1.99f, 2.01f);
		ads.Enabled = true;
		Assert.Equal(new string[] { "Activity.hideAd()" }, Logged(ads.HideAd));
	}

	[Fact]
	public void TestAdProviderAnswersItsListenerEitherWay()
	{
		AdAnswers answers = null;
		ComponentStage.Load(delegate { answers = Scenes.Make<AdAnswers>("AdListener", null); });
		TestAdProvider provider = new TestAdProvider();
		provider.SetListenerName("AdListener");
		// Each of the 20 requests is answered once, either way, and the assertions expect both
		// kinds of answer to appear.
		for (int i = 0; i < 20; i++)
			provider.RequestAd();
		Assert.Equal(20, answers.failed + answers.succeeded);
		Assert.True(answers.failed > 0 && answers.succeeded > 0);
		Assert.Equal("generic error", answers.error);
		// With a name that no object has, a further request changes neither count.
		provider.SetListenerName("Nobody");
		provider.RequestAd();
		Assert.Equal(20, answers.failed + answers.succeeded);
	}
}
