/*
 * Drives the example through Program.Run with the same typed commands as the console. Each test
 * then checks the returned state line, PlayerPrefs, or components fetched by name. The helpers
 * chain commands: Start picks a mode and stage and waits, and Laps builds a car's checkpoint
 * passes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//the engine's state is static: all tests in one class, each from the example's start
public class GameTests {

	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test.
	/// PlayerPrefs, volume and time scale are static and would otherwise carry over.
	/// </summary>
	public GameTests() {
		PlayerPrefs.DeleteAll();
		AudioListener.volume = 1;
		Time.timeScale = 1;
		Program.Start();
	}

	/// <summary>
	/// Only the last command's reply is kept, so a trailing wait yields the state line.
	/// </summary>
	static string Play(params string[] lines) {
		string shown = "";
		foreach (string line in lines) shown = Program.Run(line);
		return shown;
	}

	static string Start(string mode, int stage, double wait) {
		// Start("Race", 1, 4.5) sends "click Race", "click Stage1", "wait 4.5". GameScene is built
		// in the first of those 45 frames.
		return Play("click " + mode, "click Stage" + stage, "wait " + wait);
	}

	static string[] Laps(string car, int laps) {
		// Laps("Player", 1) gives "pass Player 1", "pass Player 2", "pass Player 0", the order
		// RacePositionHandler accepts; the final Checkpoint0 ends the lap.
		return Enumerable.Repeat(new[] { " 1", " 2", " 0" }, laps).SelectMany(l => l).Select(c => "pass " + car + c).ToArray();
	}

	static T Get<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void MenuPicksModeAndStageAndStartsTheGame() {
		// A 0.1 s wait is one frame, enough to build the pending GameScene.
		Assert.StartsWith("GameScene", Start("TimeTrial", 2, 0.1));
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
		Assert.Equal(2, PlayerPrefs.GetInt("Stage"));
	}

	[Fact]
	public void RaceSetUpShowsTheRaceHudMusicAndSound() {
		Assert.Contains("Time2= Standing=4 SoundSwitch=ON", Start("Race", 1, 1.2));
		Assert.True(GameObject.Find("HUD0") && !GameObject.Find("HUD1") && GameObject.Find("Enemy1_MinimapAvatar"));
		Assert.Equal("Stage1Music", Get<AudioSource>("ScoreAndMusicManager").clip.name);
	}

	[Fact]
	public void CountdownLightsTheStartThenTheCarsGoAndTheClockTicks() {
		// At 3.9 s the countdown is expected to still hold the cars, with the clock at zero.
		Assert.Contains("Time=00'00\"", Start("Race", 1, 3.9));
		Assert.True(Get<Car>("Player").paused);
		Assert.Contains("Time=00'02\"", Play("wait 2"));
		for (int i = 0; i < 4; i++) {
			Assert.True(GameObject.Find("StartLight" + i).renderer.enabled && Get<Halo>("StartLight" + i).enabled);
			Assert.Equal(0, GameObject.Find("Countdown" + i).transform.localScale.x);
		}
		Assert.True(Get<Animation>("Enemy1").enabled);
	}

	[Fact]
	public void HudShowsSpeedAndTime() {
		// Waiting 4.5 s gets past the countdown, so Run's paused check no longer drops the drive.
		Start("Race", 1, 4.5);
		Assert.Contains("Speed=54 Time=01'06\"", Play("drive 20", "wait 65"));
	}

	[Fact]
	public void PauseStopsClockAndCarsBackGivesTheSpeedBackAndSoundSwitches() {
		Start("Race", 1, 4.5);
		// A pressed key only counts in the next frame, which the wait provides.
		string paused = Play("drive 20", "wait 1", "key P", "wait 2");
		Assert.Contains("Speed=0 Time=00'02\"", paused);
		Assert.EndsWith("ON PauseMenu=shown\n", paused);
		Assert.Contains("OFF", Play("click SoundSwitch", "wait 0.1"));
		Assert.Equal(0, AudioListener.volume);
		// Leaving the pause must restore the stored velocity, so Speed returns to its value from
		// before the pause.
		Assert.Contains("Speed=54 Time=00'03\" Time2= Standing=4 SoundSwitch=ON PauseMenu=hidden", Play("click SoundSwitch", "key Escape", "wait 1"));
	}

	[Fact]
	public void PauseBeforeTheStartAndBackDoesNotSetTheCarsGoing() {
		Start("Race", 1, 1);
		// Pausing and resuming during the countdown must leave the player held; the later 2.5 s
		// wait lets the countdown release it.
		Play("click Pause", "wait 1", "click Back", "wait 1");
		Assert.True(Get<Car>("Player").paused);
		Assert.False(Get<Animation>("Enemy2").enabled);
		Play("wait 2.5");
		Assert.False(Get<Car>("Player").paused);
	}

	[Fact]
	public void ExitGoesToTheMenuAndResetReloadsWithOutcomeZero() {
		Start("Race", 1, 6);
		// Outcome is set by hand so that Reset can be seen to clear it.
		PlayerPrefs.SetInt("Outcome", 4);
		Assert.Contains("Time=00'00\"", Play("click Reset", "wait 0.1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Outcome"));
		Assert.Equal("MenuScene\n", Play("click Pause", "click Exit", "wait 0.1"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CheckpointsCountOnlyInOrderAndCheckpoint0EndsALap() {
		Start("Race", 1, 4.5);
		RacePositionHandler player = Get<RacePositionHandler>("Player");
		// Checkpoint2 and Checkpoint0 arrive before Checkpoint1, so both are ignored and the count
		// stays 0.
		Play("pass Player 2", "pass Player 0");
		Assert.Equal(0, player.checkpoints);
		Play("pass Player 1", "pass Player 2");
		Assert.Equal(0, player.laps);
		Play("pass Player 0");
		Assert.Equal(1, player.laps);
	}

	[Fact]
	public void StandingsFollowThePassesATieKeepingTheEarlierOrder() {
		Start("Race", 1, 4.5);
		// Enemy3 and Player both have one checkpoint. OrderByDescending is stable, so grid order
		// Enemy1, Enemy2, Enemy3, Player puts Enemy3 first and Player second. One more pass puts
		// the player in the lead.
		Assert.Contains("Standing=2", Play("pass Enemy3 1", "pass Player 1", "wait 1.2"));
		Assert.Contains("Standing=1", Play("pass Player 2", "wait 1.2"));
	}

	[Fact]
	public void RaceWonByThePlayer() {
		Start("Race", 1, 4.5);
		// Nine passes bring the player's laps to PositionManager's three.
		Play(Laps("Player", 3));
		Assert.StartsWith("GameScene", Play("wait 4.5"));
		Assert.Equal("MenuScene\n", Play("wait 1"));
		Assert.Equal(4, PlayerPrefs.GetInt("Outcome"));
		Assert.Equal(1, PlayerPrefs.GetInt("Position"));
	}

	[Fact]
	public void RaceWonOnTheLastStage() {
		Start("Race", 3, 4.5);
		Play(Laps("Player", 3));
		Play("wait 6");
		Assert.Equal(5, PlayerPrefs.GetInt("Outcome"));
	}

	[Fact]
	public void RaceLostToAnEnemy() {
		Start("Race", 2, 4.5);
		Play("pass Player 1", "pass Player 2");
		Play(Laps("Enemy2", 3));
		Play("wait 6");
		// The player has 2 checkpoints and Enemy2 has 9, so the order is Enemy2, Player, Enemy1,
		// Enemy3, giving position 2.
		Assert.Equal(3, PlayerPrefs.GetInt("Outcome"));
		Assert.Equal(2, PlayerPrefs.GetInt("Position"));
	}

	[Fact]
	public void TimeTrialSavesTheBestTimeOnlyWhenFasterAndShowsIt() {
		Assert.Contains("Time2=00:00", Start("TimeTrial", 1, 6.5));
		// The scene builds every enemy, but in a time trial they are expected to be hidden; Find
		// skips inactive objects.
		Assert.False(GameObject.Find("Enemy1") || GameObject.Find("Enemy3_MinimapAvatar"));
		Play(Laps("Player", 3));
		Play("wait 6");
		Assert.Equal(1, PlayerPrefs.GetInt("Outcome"));
		// The best time is stored per stage, here under BestTime1.
		Assert.Equal(3, PlayerPrefs.GetInt("BestTime1"));
		// This run waits a second longer before the same laps, so it finishes slower and BestTime1
		// must stay 3.
		Assert.Contains("Time2=00'03\"", Start("TimeTrial", 1, 7.5));
		Play(Laps("Player", 3));
		Play("wait 6");
		Assert.Equal(2, PlayerPrefs.GetInt("Outcome"));
		Assert.Equal(3, PlayerPrefs.GetInt("BestTime1"));
	}
}
