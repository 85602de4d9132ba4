/*
 * PlayerRun takes a script of load, wait, hold, click, show and quit lines, and its tests search
 * the printed output and the saved prefs. The in-process tests call InProcess.Start, load the Game
 * or LevelEditor scene through Host, move objects by their scene path, and read LevelManager,
 * GameStateGUI, GameHUD and UserData directly. Play is the shared setup: it clicks Start and waits
 * out the 3 s countdown before returning the HUD's GameStateGUI.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// Playing a level: level 1 flown through the player, and the rules it rests on in-process.
public class GameTests
{
	// From GO: tilt right on the left thruster, then alternate to fly over the gap onto the island.
	static readonly string Fly = "hold LeftArrow 0.6\n" + Repeat("hold RightArrow 0.2\nhold LeftArrow 0.2\n", 5) + "hold RightArrow 0.2\nwait 5\n";

	/// <summary>
	/// Joins n copies of s; for n of 0 the result is empty.
	/// </summary>
	static string Repeat(string s, int n)
	{
		string all = string.Empty;
		for (int i = 0; i < n; i++)
			all += s;
		return all;
	}

	[Fact]
	public void FlyingLevelOneToTheIslandSavesTheBestTimeAndOpensTheNextLevel()
	{
		PlayerRun run = PlayerRun.Run("load Game\nwait 1\nshow\nclick Start Button\nshow\nwait 3\nshow\n" + Fly + "show\nclick Next Level Button\nwait 1\nshow\nquit\n");
		string o = run.output;
		Assert.Contains("Analytics /Levels 1.00 First Flight LoadLevel", o);
		Assert.Contains("Intro Level Index: Level 1.1\nIntro Level Name: First Flight\nIntro Best Time: NO RECORD SET", o);
		Assert.Contains("Countdown Text: 3", o);
		Assert.Contains("Countdown Text: GO", o);
		Assert.Contains("PlayOneShot Success", o);
		// The invariant culture is used so the saved time parses the same on every machine. The
		// same time, formatted, must appear in the success screen.
		float time = float.Parse(run.Pref("BRATARA_BLOCKS_LEVEL_TIME_0_101"), CultureInfo.InvariantCulture);
		Assert.Contains("Success Time: " + CommonFunctions.GenerateTimeString(time) + "\nSuccess New Best: NEW BEST TIME!", o);
		Assert.Equal("1", run.Pref("BRATARA_BLOCKS_LEVEL_PERF_0_101"));
		Assert.Contains("Intro Level Index: Level 1.2\nIntro Level Name: Easy Does It", o);

		// The second run reads the first run's prefs file, so the saved best time shows on the
		// intro.
		PlayerRun again = PlayerRun.Run("load Game\nwait 1\nshow\nquit\n", run.prefsFile);
		Assert.Contains("Intro Best Time: YOUR BEST TIME " + CommonFunctions.GenerateTimeString(time), again.output);
	}

	[Fact]
	public void LeavingTheLevelFailsItAndARestartFliesFromTheStartAgain()
	{
		// 40 rounds of 0.4 s give about 16 s of climbing, long enough for the level to fail.
		string climb = Repeat("hold LeftArrow 0.2\nhold RightArrow 0.2\n", 40);
		PlayerRun run = PlayerRun.Run("load Game\nwait 1\nclick Start Button\nwait 3\nclick Pause Button\nshow\nclick Continue Button\nwait 3\n" + climb + "show\nclick Failure Restart Button\nshow\nwait 3\n" + Fly + "show\nquit\n");
		string o = run.output;
		Assert.Contains("Analytics /Levels 1.00 First Flight Pause", o);
		Assert.Contains("Paused Title: PAUSED", o);
		int failed = o.IndexOf("Failure Title: FAILED");
		Assert.True(failed > 0);
		// The failure sound must be logged before the failure title.
		Assert.Contains("PlayOneShot Failure", o.Substring(0, failed));
		Assert.Matches("Analytics /Levels 1.00 First Flight Failure \\S+ 2\n", o);
		// Everything after this point is searched only from the restart onward, so matches from
		// the first attempt cannot count.
		string restarted = o.Substring(o.IndexOf("Analytics /Levels 1.00 First Flight Restart"));
		Assert.Contains("HUD Time: 00:00:00\n[Pause Button]\nCountdown Text: 3", restarted);
		Assert.Contains("Success Title: SUCCESS!", restarted);
	}

	// The Game scene on the first level, counted down to play.
	static GameStateGUI Play()
	{
		InProcess.Start();
		GlobalSettings.Instance.level = null;
		Host.LoadScene("Game");
		Host.RunFrames(1);
		Host.Click("Start Button");
		Host.RunSeconds(3);
		return GameObject.Find("Game HUD").GetComponent<GameStateGUI>();
	}

	static void Put(string name, Vector3 position)
	{
		GameObject.Find(name).transform.position = position;
	}

	// The platform set down on the middle of the island with the crate in it.
	static void Land()
	{
		Bounds island = GameObject.Find("/Island").collider.bounds;
		// The platform goes just above the island's top at its centre, and the crate 2.6 higher.
		Vector3 top = new Vector3(island.center.x, island.max.y + 0.55f, 0);
		Put("/Platform", top);
		Put("/Crate", top + new Vector3(0, 2.6f, 0));
	}

	[Fact]
	public void OnlyThePlatformAtRestOnTheIslandWithTheCrateSucceedsAndOnlyAPerfectRunIsPerfect()
	{
		InProcess.Start();
		// The cleared data lets the prefs checks below see only this test's results.
		UserData.Instance.ClearLevelData();
		GameStateGUI gui = Play();
		LevelManager level = LevelManager.Instance;
		Host.RunSeconds(1);
		Assert.False(level.success);

		Land();
		// With the crate moved off the platform there is neither a success nor a failure.
		Put("/Crate", new Vector3(0, 1.6f, 0));
		Host.RunSeconds(1);
		Assert.False(level.success);
		Assert.False(level.failed);

		Land();
		// The platform must rest a while: there is no success at 0.3 s, but there is one by 0.7 s.
		Host.RunSeconds(0.3f);
		Assert.False(level.success);
		Host.RunSeconds(0.4f);
		Assert.True(level.success);
		Assert.Equal(GameStateGUI.GameState.Success, gui.currentState);
		Assert.True(PlayerPrefs.HasKey("BRATARA_BLOCKS_LEVEL_TIME_0_101"));
		// This success followed the crate being moved away, and it saves a time but no perfect
		// flag; the clean run after the restart sets the flag to 1.
		Assert.False(PlayerPrefs.HasKey("BRATARA_BLOCKS_LEVEL_PERF_0_101"));

		Host.Click("Success Restart Button");
		Host.RunSeconds(3);
		Assert.False(level.success);
		Land();
		Host.RunSeconds(1);
		Assert.True(level.success);
		Assert.Equal(1, PlayerPrefs.GetInt("BRATARA_BLOCKS_LEVEL_PERF_0_101"));
	}

	[Fact]
	public void PauseFreezesPlayAndTheTimerAndLeavingTheBoundsFails()
	{
		GameStateGUI gui = Play();
		LevelManager level = LevelManager.Instance;
		GameObject platform = GameObject.Find("/Platform");
		GameHUD hud = gui.hud;
		Host.RunSeconds(0.5f);
		// The platform is given a velocity just before the pause, so its unchanged position shows
		// that motion froze.
		platform.rigidbody.velocity = new Vector3(0, 5, 0);
		Host.Click("Pause Button");
		float time = hud.GetTime();
		Vector3 position = platform.transform.position;
		Assert.Equal(hud.GetTimeString(), GameObject.Find("Paused Time").GetComponent<SpriteText>().Text);
		Host.RunSeconds(2);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(time, hud.GetTime());
		Assert.Equal(position, platform.transform.position);

		Host.Click("Continue Button");
		Host.RunSeconds(2.9f);
		Assert.Equal(GameStateGUI.GameState.Countdown, gui.currentState);
		// An application pause during the countdown still ends in Paused with the timer unchanged.
		gui.SendMessage("OnApplicationPause", true);
		Host.RunSeconds(3);
		Assert.Equal(GameStateGUI.GameState.Paused, gui.currentState);
		Assert.True(level.paused);
		Assert.Equal(time, hud.GetTime());

		Host.Click("Continue Button");
		Host.RunSeconds(3.5f);
		Assert.True(hud.GetTime() > time);
		// A crate far below the level fails it within one frame.
		Put("/Crate", new Vector3(0, -500, 0));
		Host.RunFrames(1);
		Assert.Equal(LevelManager.FailType.CrateOutOfBounds, level.failType);
		Assert.Equal(GameStateGUI.GameState.Failure, gui.currentState);

		Host.Click("Failure Restart Button");
		// The restart resets at once: the level is no longer failed and the platform stands at
		// /Start.
		Assert.False(level.failed);
		Assert.Equal(GameObject.Find("/Start").transform.position, platform.transform.position);
		Host.RunSeconds(3);
		Put("/Platform", new Vector3(1000, 0, 0));
		Host.RunFrames(1);
		Assert.Equal(LevelManager.FailType.PlatformOutOfBounds, level.failType);
	}

	[Fact]
	public void TwentyRestartsAndASpeedOf250GrantTheirAchievements()
	{
		Play();
		for (int i = 0; i < 20; i++)
		{
			// The count stays 0 before each restart and is 1 after the twentieth.
			Assert.Equal(0, UserData.Instance.GetAchievementCount("13"));
			Host.Click("Pause Button");
			Host.Click("Paused Restart Button");
		}
		Assert.Equal(1, UserData.Instance.GetAchievementCount("13"));

		Host.RunSeconds(3);
		// A speed of 300 is over the 250 that the test name sets.
		GameObject.Find("/Platform").rigidbody.velocity = new Vector3(300, 0, 0);
		Host.RunFrames(1);
		Assert.Equal(1, UserData.Instance.GetAchievementCount("14"));
	}

	[Fact]
	public void ALoadedAdShowsAtTheCountdownAndHidesAfterFiveSecondsOfPlay()
	{
		InProcess.Start();
		GlobalSettings.Instance.requestAds = true;
		Host.adsFill = true;
		try
		{
			AdManager.Instance.adAvailable = false;
			Host.LoadScene("Game");
			// The intro stays up for 31 s; the ad is not visible when Start is clicked, but is
			// available by the pause.
			Host.RunSeconds(31);
			Host.Click("Start Button");
			Assert.False(AdManager.Instance.Visible);

			Host.Click("Pause Button");
			Assert.True(AdManager.Instance.adAvailable);
			Host.Click("Continue Button");
			Assert.True(AdManager.Instance.Visible);
			// The countdown of 3 s plus 5 s of play puts the hide between 7.8 s and 8.2 s after
			// Continue.
			Host.RunSeconds(7.8f);
			Assert.True(AdManager.Instance.Visible);
			Host.RunSeconds(0.4f);
			Assert.False(AdManager.Instance.Visible);

			GameObject.Find("Game HUD").SendMessage("AdFailed", "no_fill");
			Assert.False(AdManager.Instance.adAvailable);
		}
		finally
		{
			// Both settings are reset in finally, so later tests run without ads.
			GlobalSettings.Instance.requestAds = false;
			Host.adsFill = false;
		}
	}

	// The turn after a thrust: positive is counter-clockwise.
	static float Turn(GameObject platform)
	{
		// DeltaAngle maps the Euler angle to -180 to 180; for example, 350 becomes -10.
		return Mathf.DeltaAngle(0, platform.transform.eulerAngles.z);
	}

	[Fact]
	public void ArrowsAndTouchesThrustTheirSideInvertedSwapsAndBothDampTheTurn()
	{
		InProcess.Start();
		Touch left = new Touch();
		// The touch is on the left of the screen, the side opposite the right arrow.
		left.position = new Vector2(100, 300);
		try
		{
			foreach (bool inverted in new bool[] { false, true })
			{
				UserData.Instance.SetBoolOption("OPTION_INVERTED", inverted);
				Host.LoadScene("LevelEditor");
				GameObject platform = GameObject.Find("/Platform");
				Host.RunSeconds(1);

				// With inverted controls each expected turn flips its sign.
				float side = inverted ? -1 : 1;
				Host.HoldKeys(0.3f, KeyCode.RightArrow);
				Assert.True(side * Turn(platform) > 1);
				// R puts the platform back before the touch half begins.
				Host.PressKey(KeyCode.R);
				Host.SetTouches(left);
				Host.RunSeconds(0.3f);
				Host.SetTouches();
				Assert.True(side * Turn(platform) < -1);
			}

			Host.PressKey(KeyCode.R);
			Rigidbody body = GameObject.Find("/Platform").rigidbody;
			float drag = body.angularDrag;
			// Both arrows held together set angularDrag to 8, and it returns to its old value
			// within four frames of release.
			Host.HoldKeys(0.3f, KeyCode.LeftArrow, KeyCode.RightArrow);
			Assert.Equal(8, body.angularDrag);
			Host.RunFrames(4);
			Assert.Equal(drag, body.angularDrag);
		}
		finally
		{
			// The inverted option and the touches are reset even if an assertion fails.
			UserData.Instance.SetBoolOption("OPTION_INVERTED", false);
			Host.SetTouches();
		}
	}
}
