/*
 * Checks the player's start. A run in its own process must save the first-run defaults and count
 * plays. In this process, the two intro logos must fade in turn and a tap must skip ahead.
 * Commands whose argument cannot be read must be skipped without moving the clock.
 */
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void FirstRunSetsDefaultsAndGoesOnToTheSocialPrompt()
	{
		PlayerRun run = PlayerRun.Run("wait 7\nshow\nquit\n");

		Assert.Equal("1", run.Option("PLAY_COUNT"));
		Assert.Equal("en", run.Option("LANGUAGE"));
		Assert.Equal("0", run.Option("OPTION_INVERTED"));
		Assert.Equal("1", run.Option("OPTION_DAMPENING"));
		Assert.Equal("1", run.Option("HUD_ON_TOP"));
		Assert.Equal("1", run.Option("OPTION_SOUNDFX"));
		Assert.Equal("1", run.Option("OPTION_MUSIC"));
		Assert.Equal("2", run.Option("DISPLAY_QUALITY"));
		int first = run.output.IndexOf("Movie ended");
		// "Movie ended" appears twice, and the social prompt comes after the first of them.
		Assert.True(first > 0 && run.output.IndexOf("Movie ended", first + 1) > first);
		Assert.Contains("IntroSocialMedia", run.output.Substring(first));

		PlayerRun second = PlayerRun.Run("wait 1\nquit\n", run.prefsFile);
		// A second run on the same prefs file raises the play count to 2.
		Assert.Equal("2", second.Option("PLAY_COUNT"));
	}

	[Fact]
	public void LogosFadeOneAfterTheOtherAndATapSkipsOne()
	{
		InProcess.Start();
		Host.LoadScene("Intro");
		SimpleSprite firstLogo = GameObject.Find("First Logo").GetComponent<SimpleSprite>();
		UVSprite secondLogo = GameObject.Find("Second Logo").GetComponent<UVSprite>();

		Host.RunSeconds(1.0f);
		Assert.False(firstLogo.IsHidden());
		Assert.True(secondLogo.IsHidden());

		Host.RunSeconds(1.85f);
		// At 2.85 s the first logo is more than half faded. By 3.25 s it is hidden and the second
		// logo is showing.
		Assert.True(firstLogo.renderer.material.color.a < 0.5f);

		Host.RunSeconds(0.4f);
		Assert.True(firstLogo.IsHidden());
		Assert.False(secondLogo.IsHidden());

		Host.Tap();
		Assert.Equal(Color.white, secondLogo.renderer.material.color);
		Assert.Equal(Color.clear, secondLogo.color);
		// The tap resets the second logo's colours and loads the social prompt at once, without
		// waiting out the fade.
		Assert.Equal("IntroSocialMedia", Application.loadedLevelName);
	}

	[Fact]
	public void ACommandWhoseArgumentCantBeReadIsSkipped()
	{
		InProcess.Start();
		float time = Time.realtimeSinceStartup;
		Program.Run("key Foo");
		Program.Run("wait x");
		Program.Run("hold LeftArrow");
		// None of the three unreadable commands advanced the real-time clock.
		Assert.Equal(time, Time.realtimeSinceStartup);
	}
}
