/*
 * Checks that the language tables of the player running in this process load in the order of the
 * Phrases enum, that the campaign, level and achievement names agree with the level manifest, and
 * how two system languages map to game language codes.
 */
using Xunit;

public class LangUtilTests
{
	[Fact]
	public void PhrasesFollowThePhrasesOrder()
	{
		InProcess.Start();
		Assert.Equal(82, LangUtil.phrases.Length);
		Assert.Equal("PLAY", LangUtil.phrases[(int)Phrases.PLAY_BUTTON]);
		Assert.Equal("LOADING...", LangUtil.phrases[(int)Phrases.LOADING]);
		Assert.Equal("1P of 2P Successes    3P pts", LangUtil.phrases[(int)Phrases.ACH_EARNED]);
		// A fraction of 0.559 shows as "55%", so the fraction is cut down to a whole percent
		// rather than rounded.
		Assert.Equal("55% COMPLETE", CommonFunctions.GeneratePercentCompletePhrases(0.559f));
		// Both arguments count from zero and are shown one higher: 0 becomes 1 and 4 becomes 5.
		Assert.Equal("Level 1.5", CommonFunctions.GenerateLevelIndexString(0, 4));
	}

	[Fact]
	public void CampaignLevelAndAchievementNamesLoadForTheLanguage()
	{
		InProcess.Start();
		Assert.Equal(new string[] { "Sunny Skies", "Dusk", "Starlight" }, LangUtil.campaignNames.ToArray());
		Assert.Equal(60, LangUtil.levelNames.Count);
		// The manifest's level name for id 101 is the one from the language table.
		Assert.Equal(LangUtil.levelNames["101"], LevelManifestManager.Instance.GetLevelById("101").levelName);
		Assert.Equal(21, LangUtil.achievementNames.Count);
		Assert.Equal(2, LangUtil.achievementNames["21"].Length);
	}

	[Fact]
	public void SystemLanguagesMapToTheGamesLanguages()
	{
		// This test skips InProcess.Start because the mapping reads only the enum value it is
		// given.
		Assert.Equal("zh", LangUtil.GetLanguageFromSystemLanguage(UnityEngine.SystemLanguage.Chinese));
		Assert.Equal("en", LangUtil.GetLanguageFromSystemLanguage(UnityEngine.SystemLanguage.Swedish));
	}
}
