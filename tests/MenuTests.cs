/*
 * Runs the built player in a process of its own for each command script, then reads its echoed
 * output and the prefs file it saved. After cuts the output at the first match of a marker, so
 * each check looks only at what came after a given command. Some runs reuse the prefs file of an
 * earlier run, so that they start with the choices and progress that run saved.
 */
using Xunit;

// The menu screens as a new user meets them, through the player's start.
public class MenuTests
{
	/// <summary>
	/// Waits for the social prompt, declines it with Ignore, then waits for the main menu.
	/// </summary>
	const string ToMenu = "wait 7\nclick Ignore\nwait 3\n";

	static string After(string output, string marker)
	{
		// The cut starts at the first match and keeps the marker itself. A missing marker fails
		// the test and names the marker.
		int at = output.IndexOf(marker);
		Assert.True(at >= 0, marker + " not in the output");
		return output.Substring(at);
	}

	[Fact]
	public void SocialPromptKeepsTheChoiceInitialisesAndGoesOnToTheMenu()
	{
		PlayerRun declined = PlayerRun.Run(ToMenu + "quit\n");
		// Declining saves platform option 1 and starts social media with False.
		Assert.Equal("1", declined.Option("SOCIAL_MEDIA_PLATFORM"));
		Assert.Contains("Activity.initSocialMedia(False)", declined.output);

		PlayerRun chosen = PlayerRun.Run("wait 7\nshow\nclick OpenFeint\nwait 1\nquit\n");
		string shown = After(chosen.output, "scene: IntroSocialMedia");
		Assert.Contains("Prompt Title: ONLINE SCORES", shown);
		Assert.Contains("[Ignore]", shown);
		// Choosing the platform button saves option 2, and the click starts social media with True
		// before the menu loads.
		Assert.Equal("2", chosen.Option("SOCIAL_MEDIA_PLATFORM"));
		string clicked = After(chosen.output, "> click OpenFeint");
		Assert.Contains("Activity.initSocialMedia(True)", clicked);
		Assert.Contains("Social Media Initialized.", clicked);
		Assert.Contains("Loading scene MainMenu", clicked);

		// Reusing this prefs file, a third run skips the prompt and starts social media with the
		// saved option.
		PlayerRun again = PlayerRun.Run("wait 10\nshow\nquit\n", chosen.prefsFile);
		Assert.DoesNotContain("[OpenFeint]", again.output);
		Assert.Contains("StartSocialMedia: User Option: 2", again.output);
		Assert.Contains("scene: MainMenu", again.output);
	}

	[Fact]
	public void MainMenuButtonsKeysAndTogglesLeadOn()
	{
		// The single three-second wait becomes wait 1, show, wait 2, show, so the menu is listed
		// twice: before and after its buttons become usable.
		PlayerRun run = PlayerRun.Run(ToMenu.Replace("wait 3", "wait 1\nshow\nwait 2\nshow") +
			"click Play\nshow\nclick Instructions Box OK\nwait 2\nkey Escape\nwait 5\n" +
			"click Achievements\nwait 3\nclick Back\nwait 4.5\n" +
			"click Music\nclick Sound\nclick Social\nwait 0.6\nclick Facebook\nclick More Games\n" +
			"key Escape\nwait 2\nquit\n");
		string blocked = After(run.output, "scene: MainMenu");
		// In the listing taken before the two-second wait, Play is not yet among the buttons.
		Assert.DoesNotContain("[Play]", blocked.Substring(0, blocked.IndexOf("> wait 2")));
		string open = After(blocked, "> wait 2");
		Assert.Contains("[Achievements]", open);
		// Play on first use asks whether to read the instructions first.
		Assert.Contains("Instructions Box Label: Would you like to read the instructions first?", After(open, "> click Play"));
		Assert.Contains("Loading scene Instructions", After(open, "> click Instructions Box OK"));
		Assert.Contains("Loading scene MainMenu", After(open, "> key Escape"));
		Assert.Contains("Loading scene Achievements", After(open, "> click Achievements"));
		Assert.Contains("Loading scene MainMenu", After(open, "> click Back"));
		// Clicking Music and Sound saved both options as off.
		Assert.Equal("0", run.Option("OPTION_MUSIC"));
		Assert.Equal("0", run.Option("OPTION_SOUNDFX"));
		string social = After(open, "> click Social");
		Assert.Contains("Activity.openDashboard()", social);
		// About 0.6 s after Social opens the dashboard, the player checks whether the user is
		// logged in.
		Assert.Contains("Activity.isUserLoggedIn()", After(social, "> wait 0.6"));
		Assert.Contains("OpenURL http://www.facebook.com/examplegamepage", social);
		Assert.Contains("OpenURL http://www.games.example/blocks_android/", social);
		Assert.Contains("Application.Quit", After(social, "> key Escape"));
		// Escape on the main menu quits the application, so the script's own quit is never
		// reached.
		Assert.DoesNotContain("> quit", run.output);
		Assert.Equal("0", run.Pref("Screenmanager Is Fullscreen mode"));

		// Play once the instructions were offered, and the Menu key, leave for scenes this
		// project lacks.
		PlayerRun play = PlayerRun.Run("wait 10\nkey Return\nwait 1.5\nquit\n", run.prefsFile);
		Assert.Contains("Level 'CampaignSelect' (-1) couldn't be loaded", play.output);
		// The Menu key also leads to a scene this build cannot load.
		PlayerRun options = PlayerRun.Run("wait 10\nkey Menu\nwait 1.5\nquit\n", run.prefsFile);
		Assert.Contains("Level 'Options' (-1) couldn't be loaded", options.output);
	}

	[Fact]
	public void InstructionsTurnFourPagesGrantTopOfTheClassAndGoBack()
	{
		PlayerRun run = PlayerRun.Run(ToMenu + "click Instructions\nwait 2.5\nshow\n" +
			"click Right Arrow\nkey RightArrow\nkey RightArrow\nshow\nkey LeftArrow\nshow\nclick Back\nwait 2\nquit\n");
		string first = After(run.output, "scene: Instructions");
		Assert.Contains("Instructions Title: THE GOAL", first);
		Assert.Contains("Instructions Text: Fly your platform", first);
		// The first page offers no Left Arrow.
		Assert.DoesNotContain("[Left Arrow]", first.Substring(0, first.IndexOf("> click")));
		// One click and two key presses turn three pages, which reaches the fourth and last page.
		// That page offers no Right Arrow and grants Top of the Class.
		string last = After(first, "> key RightArrow\n> key RightArrow");
		Assert.Contains("Notification Label: Top of the Class", last);
		Assert.Contains("Instructions Title: STARS", last);
		Assert.DoesNotContain("[Right Arrow]", last.Substring(0, last.IndexOf("> key LeftArrow")));
		Assert.Contains("Instructions Title: BE CAREFUL", After(last, "> key LeftArrow"));
		Assert.Contains("Loading scene MainMenu", After(last, "> click Back"));
		// The award is saved as achievement pref 21 with a value of 1.
		Assert.Equal("1", run.Pref("BRATARA_BLOCKS_ACHIEVEMENT_0_21"));
	}

	[Fact]
	public void AchievementsListEveryAchievementWithTheEarnedLine()
	{
		// Reading all four pages first earns Top of the Class, so the list shows one earned
		// achievement worth 5 points.
		PlayerRun run = PlayerRun.Run(ToMenu + "click Instructions\nwait 2.5\nkey RightArrow\nkey RightArrow\nkey RightArrow\n" +
			"key Escape\nwait 5\nclick Achievements\nwait 3\nshow\nclick Back\nwait 2\nquit\n");
		string shown = After(run.output, "scene: Achievements");
		Assert.Contains("Achievements Title: ACHIEVEMENTS", shown);
		Assert.Contains("Points: 1 of 21 Successes    5 pts", shown);
		Assert.Contains("Row Title: Boom Goes the Dynamite (0%)\nRow Description: Blow up 20 explosives.\nRow Points: 15", shown);
		Assert.Contains("Row Title: Top of the Class\nRow Description: Read all the instructions.\nRow Points: 5", shown);
		// Splitting on the row marker gives one more piece than there are rows, so 21 rows are
		// listed.
		Assert.Equal(21, shown.Split("Row Title:").Length - 1);
		Assert.Contains("Loading scene MainMenu", After(shown, "> click Back"));
	}

	[Fact]
	public void LeaderboardPagesTabsAndBack()
	{
		// The script loads the leaderboard directly, without passing through the start of the
		// game.
		PlayerRun run = PlayerRun.Run("load Leaderboard\nwait 1\nshow\nclick Next\nshow\nclick All-Time Tab\nshow\nclick Back\nwait 1.5\nquit\n");
		string first = After(run.output, "scene: Leaderboard");
		Assert.Contains("Level Title: First Flight", first);
		Assert.Contains("Leaderboard Title: LEADERBOARD (ALL-TIME PAGE: 1)", first);
		Assert.Contains("[All-Time Tab]", first);
		Assert.DoesNotContain("[Daily Tab]", first);
		Assert.Contains("Score Name: Test User20", first);
		string next = After(first, "> click Next");
		Assert.Contains("LEADERBOARD (ALL-TIME PAGE: 2)", next);
		Assert.Contains("[Previous]", next);
		// The All-Time tab goes back to page 1, and Back tries a level selection scene this build
		// cannot load.
		Assert.Contains("LEADERBOARD (ALL-TIME PAGE: 1)", After(next, "> click All-Time Tab"));
		Assert.Contains("Level 'LevelSelection' (-1) couldn't be loaded", After(next, "> click Back"));
	}
}
