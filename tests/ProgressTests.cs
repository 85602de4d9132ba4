/*
 * Checks level progress in the player running in this process. Campaign fetches a manifest
 * campaign by index, and the tests share one UserData, so each clears level data before it starts.
 * Best times, stars and perfection are kept per level and read back from the saved prefs.
 * Unlocking, the next level and the campaign percent follow from those times. A change of user
 * merges local times into the user's own keys.
 */
using UnityEngine;
using Xunit;

// The progress rules that a level's success rests on: best times and stars, unlock groups, the
// next level, campaign percent, user change and clearing.
public class ProgressTests
{
	static CampaignData Campaign(int i)
	{
		return LevelManifestManager.Instance.GetCampaign(i);
	}

	[Fact]
	public void OnlyAFasterTimeIsKeptAndStarsNeedTimesUnderTheThresholds()
	{
		InProcess.Start();
		// The thresholds are 20 and 40. Finishing gives one star, a time below 40 gives a second
		// and a time below 20 a third: 45 gives 1, exactly 40 still gives 1, 20 gives 2 and 19.5
		// gives 3.
		UserDataLevel level = new UserDataLevel("test", 20, 40);
		level.Clear();
		Assert.Equal(0, level.starCount);
		Assert.True(level.SetScore(45, false));
		Assert.Equal(1, level.starCount);
		Assert.True(level.SetScore(40, true));
		Assert.Equal(1, level.starCount);
		// A slower time is refused. The best time stays 40, and perfection, once set, stays set.
		Assert.False(level.SetScore(41, false));
		Assert.Equal(40, level.time);
		Assert.True(level.perfection);
		Assert.True(level.SetScore(20, false));
		Assert.Equal(2, level.starCount);
		Assert.True(level.SetScore(19.5f, false));

		// A new object for the same level name reads back what the first one saved.
		UserDataLevel loaded = new UserDataLevel("test", 20, 40);
		Assert.True(loaded.isComplete);
		Assert.Equal(19.5f, loaded.time);
		Assert.True(loaded.perfection);
		Assert.Equal(3, loaded.starCount);
		loaded.Clear();
		Assert.False(loaded.isComplete);
		Assert.False(loaded.perfection);
	}

	[Fact]
	public void FourLevelsOfAGroupUnlockTheNextGroupWhichTheNextLevelAndThePercentFollow()
	{
		InProcess.Start();
		UserData data = UserData.Instance;
		GlobalSettings settings = GlobalSettings.Instance;
		data.ClearLevelData();
		CampaignData sunny = Campaign(0);
		// With fresh data, Sunny's levels 0 to 9 and Dusk's levels 0 to 4 are open.
		Assert.True(sunny.levels[9].userDataLevel.isUnlocked);
		Assert.False(sunny.levels[10].userDataLevel.isUnlocked);
		Assert.True(Campaign(1).levels[4].userDataLevel.isUnlocked);
		Assert.False(Campaign(1).levels[5].userDataLevel.isUnlocked);

		settings.level = sunny.levels[9];
		Assert.Null(settings.GetNextLevel());
		for (int i = 5; i < 8; i++)
			sunny.levels[i].userDataLevel.SetScore(30, false);
		// CalculateUnlockedLevels reports true only when a call opens something new. Three
		// finished levels of the group 5 to 9 open nothing, the fourth opens 10 to 14, and a
		// repeated call reports false.
		Assert.False(data.CalculateUnlockedLevels());
		sunny.levels[8].userDataLevel.SetScore(30, true);
		Assert.True(data.CalculateUnlockedLevels());
		Assert.False(data.CalculateUnlockedLevels());
		Assert.True(sunny.levels[14].userDataLevel.isUnlocked);
		Assert.False(sunny.levels[15].userDataLevel.isUnlocked);
		Assert.Same(sunny.levels[10], settings.GetNextLevel());
		settings.level = sunny.levels[19];
		// After the last level of a campaign comes the first level of the next campaign, and after
		// the last campaign there is none.
		Assert.Same(Campaign(1).levels[0], settings.GetNextLevel());
		settings.level = Campaign(2).levels[19];
		Assert.Null(settings.GetNextLevel());
		// The current level is cleared so later tests do not inherit it.
		settings.level = null;

		// Four levels of two stars, one of them perfect, out of 20 levels of 4 points.
		data.UpdateCampaigns();
		Assert.Equal(9f / 80f, sunny.percentComplete, 4);
		Assert.Equal(0f, Campaign(1).percentComplete);
	}

	[Fact]
	public void ASignedInPlayerTakesTheLowerOfTheLocalAndOwnTimesAndClearingForgetsThem()
	{
		InProcess.Start();
		UserData data = UserData.Instance;
		data.ClearLevelData();
		UserDataLevel first = Campaign(0).levels[0].userDataLevel;
		UserDataLevel second = Campaign(0).levels[1].userDataLevel;
		first.SetScore(30, true);
		second.SetScore(35, false);
		// This saves a time for level 102 under the user's own key before the switch.
		PlayerPrefs.SetFloat("BRATARA_BLOCKS_LEVEL_TIME_alice_102", 25);
		try
		{
			data.userName = "alice";
			data.OnUserChanged();
			Assert.Equal(30, first.time);
			Assert.True(first.perfection);
			// On the switch, each level keeps the lower of the local and the user's time: 30 for
			// level 101 with its perfection, and 25 rather than 35 for level 102. The result moves
			// to the user's keys, and the local key is removed.
			Assert.Equal(25, second.time);
			Assert.Equal(30, PlayerPrefs.GetFloat("BRATARA_BLOCKS_LEVEL_TIME_alice_101"));
			Assert.False(PlayerPrefs.HasKey("BRATARA_BLOCKS_LEVEL_TIME_0_101"));

			// Signed out (the stand-in's answer), so there is nothing to sync.
			data.SyncLocalData();
			Assert.False(data.isSyncingData);
			Assert.Equal(30, first.time);

			data.ClearLevelData();
			Assert.False(first.isComplete);
			// Clearing also removes the times saved under the user's keys.
			Assert.False(PlayerPrefs.HasKey("BRATARA_BLOCKS_LEVEL_TIME_alice_102"));
		}
		finally
		{
			data.userName = UserData.LocalUserName;
			// Switching back to the local user comes after every outcome, so later tests start
			// from local data.
			data.OnUserChanged();
		}
	}
}
