/*
 * Runs against the player in this process, whose singletons carry over between tests. For that
 * reason the achievement tests clear saved achievements at the start and again at the end. The
 * checks cover progress and points, the notification bar's queue, muting, and the leaderboard's
 * offline state.
 */
using UnityEngine;
using Xunit;

// The rules the menu screens rest on, with the player started in this process.
public class MenuRuleTests
{
	[Fact]
	public void AchievementProgressPointsAndEarnedCount()
	{
		InProcess.Start();
		AchievementManager mgr = AchievementManager.Instance;
		UserData.Instance.ClearAchievements();
		mgr.RecalculateUserPoints();
		Assert.Equal(21, mgr.achievementList.Count);
		Assert.Equal(0, mgr.earnedCount);
		// The list has 21 entries, yet "17" is not one of them, so the ids do not simply run from
		// 1 to 21.
		Assert.Null(mgr.GetAchievement("17"));

		IAchievement boom = mgr.GetAchievement("12");
		Assert.Equal("Boom Goes the Dynamite", boom.title);
		boom.SetProgression(5);
		// Progress only rises: 3 after 5 leaves 5 stored. Five out of the 20 that earn the
		// achievement gives 0.25.
		boom.SetProgression(3);
		Assert.Equal(0.25f, boom.percentage);
		Assert.False(boom.isAchieved);
		Assert.Equal(5, UserData.Instance.GetAchievementCount("12"));
		mgr.GetAchievement("21").SetProgression(1);
		mgr.RecalculateUserPoints();
		Assert.Equal(1, mgr.earnedCount);
		// Earning "21" gives 5 points. Finishing "12" raises the total to 20, so "12" is worth 15.
		Assert.Equal(5, mgr.userPoints);

		boom.SetProgression(20);
		mgr.RecalculateUserPoints();
		Assert.Equal(2, mgr.earnedCount);
		Assert.Equal(20, mgr.userPoints);

		// The screen lights the earned rows only.
		Host.LoadScene("Achievements");
		Host.RunFrames(3);
		UIScrollList list = GameObject.Find("Achievement List").GetComponent<UIScrollList>();
		// Item 12 of the list is the row for achievement "12".
		AchievementIcon boomRow = list.GetItem(12).GetComponent<AchievementIcon>();
		Assert.Equal("Boom Goes the Dynamite (100%)", boomRow.titleText.Text);
		Assert.Equal(AchievementIcon.activeTextColor, boomRow.bgSprite.color);
		Assert.Equal(AchievementIcon.inactiveTextColor, list.GetItem(0).GetComponent<AchievementIcon>().bgSprite.color);
		// Clearing again keeps this progress from reaching later tests.
		UserData.Instance.ClearAchievements();
	}

	[Fact]
	public void NotificationsShowOneAtATimeOldestFirstAndClearOnALoad()
	{
		InProcess.Start();
		Host.LoadScene("MainMenu");
		NotificationBar bar = NotificationBar.Instance;
		IAchievement boom = AchievementManager.Instance.GetAchievement("12");
		UserData.Instance.ClearAchievements();
		// 9 out of 20 is shown as "45%".
		boom.SetProgression(9);

		SocialMedia.Instance.OnAchievementNotification(boom);
		bar.AddNotification(NotificationType.HIGH_SCORE, "Best", 3);
		Assert.Equal("Boom Goes the Dynamite", bar.labelText.Text);
		Assert.Equal("45%", bar.percText.Text);
		Host.RunSeconds(2f);
		Assert.Equal("Boom Goes the Dynamite", bar.labelText.Text);
		Host.RunSeconds(0.6f);
		// The first notification stays up at 2.0 s, and by 2.6 s the queued one has replaced it.
		Assert.Equal("Best", bar.labelText.Text);
		Assert.Equal("3", bar.percText.Text);

		bar.AddNotification(NotificationType.ACHIEVEMENT_UNLOCKED, "Dropped", 5);
		Host.LoadScene("MainMenu");
		Host.RunSeconds(3f);
		// A notification still queued when a scene loads is dropped, so "Dropped" never appears.
		Assert.Equal("Best", bar.labelText.Text);
		bar.AddNotification(NotificationType.ACHIEVEMENT_UNLOCKED, "Next", 5);
		Assert.Equal("Next", bar.labelText.Text);
		// With nothing queued, a new notification shows at once. An unlock notification shows no
		// value text.
		Assert.Equal(string.Empty, bar.percText.Text);
		UserData.Instance.ClearAchievements();
	}

	[Fact]
	public void AudioManagerMutesSourcesByClipLength()
	{
		InProcess.Start();
		Host.LoadScene("MainMenu");
		AudioSource music = GameObject.Find("/AudioManager/MusicPlayer").GetComponent<AudioSource>();
		AudioSource effects = GameObject.Find("/AudioManager/EffectsPlayer").GetComponent<AudioSource>();
		AudioSource minute = new GameObject("Minute").AddComponent<AudioSource>();
		minute.clip = new AudioClip("Minute", 60);
		AudioSource oneShot = new GameObject("One Shot").AddComponent<AudioSource>();

		AudioManager.Instance.musicEnabled = false;
		Assert.True(music.mute);
		// Turning music off mutes only the music player and saves the option as false.
		Assert.False(effects.mute || minute.mute);
		Assert.False(UserData.Instance.GetBoolOption("OPTION_MUSIC"));

		AudioManager.Instance.sfxEnabled = false;
		AudioManager.Instance.musicEnabled = true;
		Assert.False(music.mute);
		// Turning effects off mutes the effects player, the source with a 60-second clip and the
		// source with no clip, and leaves the music alone.
		Assert.True(effects.mute && minute.mute && oneShot.mute);
		AudioManager.Instance.sfxEnabled = true;
		Assert.False(effects.mute);
	}

	[Fact]
	public void LeaderboardSaysSoWhenTheNetworkIsOff()
	{
		InProcess.Start();
		Host.networkOnline = false;
		try
		{
			Host.LoadScene("Leaderboard");
			Host.RunFrames(3);
			Assert.Equal("NO INTERNET CONNECTION", GameObject.Find("Status").GetComponent<SpriteText>().Text);
			Assert.Null(GameObject.Find("All-Time Tab"));
		}
		finally
		{
			// The network is turned back on even if an assert fails, so later tests see it online.
			Host.networkOnline = true;
		}
	}
}
