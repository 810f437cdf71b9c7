/*
 * Runs xUnit tests against the example host. Each test resets the static flags of Parking and
 * gameplay and the stored total score, builds a level, then drives, waits in 0.1-second frames and
 * checks objects, texts, the loaded scene and the MadLevel state. Parallel runs are disabled
 * because the engine state, PlayerPrefs and Console are all static and shared. Complete plays a
 * two-stop level through, and Output captures console text.
 */
using System;
using System.IO;
using MadLevelManager;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the example's scene and the stand-in's frames.</summary>
public class JobTests {

	static void Start(string level, int score = 0) {
		// These statics survive scene loads, because Load only builds new objects, so they must be
		// cleared before the level is built.
		Parking.park = Parking.doubleCondition = Parking.MissionCompleted = false;
		gameplay.switcCamTrig = false;
		PlayerPrefs.SetInt("Totalscore", score);
		Host.Start(level);
	}

	/// <summary>Plays a two-stop level up to its last drop-off.</summary>
	static void Complete() {
		Host.Drive();
		Host.Wait(5);
		Host.Drive();
		// 2.3 s covers the two-second frozen drop-off checked in
		// DropOffWaitsTwoSecondsWithTheBusFrozen, with three frames to spare.
		Host.Wait(2.3f);
	}

	/// <summary>What act prints to the console, standard output and errors alike.</summary>
	static string Output(Action act) {
		// One writer takes both streams so their text keeps its order. The finally block restores
		// the real console even if act throws.
		TextWriter output = Console.Out, error = Console.Error, text = new StringWriter();
		Console.SetOut(text);
		Console.SetError(text);
		try { act(); } finally { Console.SetOut(output); Console.SetError(error); }
		return text.ToString();
	}

	[Theory]
	[InlineData("Level 1", 2)] [InlineData("Level 2", 4)] [InlineData("Level 3", 4)] [InlineData("Level 4", 4)] [InlineData("Level 5", 6)]
	[InlineData("Level 6", 2)] [InlineData("Level 7", 4)] [InlineData("Level 8", 4)] [InlineData("Level 9", 6)] [InlineData("Level 10", 6)]
	public void StopsOfALevel(string level, int stops) {
		Start(level);
		for (int n = 1; n <= stops; n++) {
			Assert.False(Host.play.completed);
			// The expected name requires that after each touch the next stop in array order is the
			// first active one.
			Assert.Equal("the bus touches Stop " + (n - 1), Host.Drive());
			Host.Wait(n % 2 == 1 ? 0.2f : 2.3f);
			// Odd n are pickups and even n are drop-offs: n = 1 checks pickups[0], n = 2 checks
			// DropPasenger[0] and n = 3 checks pickups[1]. A drop-off needs 2.3 s to appear
			// because of its two-second freeze.
			Assert.True((n % 2 == 1 ? Host.parking.pickpassengers : Host.parking.DropPasenger)[(n - 1) / 2].activeSelf);
			Host.Wait(5);
		}
		Assert.True(Host.play.completed);
	}

	[Fact]
	public void DropOffWaitsTwoSecondsWithTheBusFrozen() {
		Start("Level 1");
		Host.Drive();
		Host.Wait(5);
		Host.Drive();
		Host.Wait(1.9f);
		Assert.False(Host.parking.DropPasenger[0].activeSelf);
		Assert.Equal("the bus is frozen and can't move", Host.Drive());
		Assert.True(Host.parking.cameraParking.activeSelf);
		Assert.False(Host.parking.mainCam.activeSelf);
		Host.Wait(0.4f);
		Assert.True(Host.parking.DropPasenger[0].activeSelf);
	}

	[Fact]
	public void PassengerWalksThenLeavesAndTheBusGoesOn() {
		Start("Level 1");
		Host.Drive();
		Host.Wait(0.3f);
		var walker = Host.parking.pickpassengers[0];
		Assert.True(walker.GetComponent<Animation>().IsPlaying("WalkForward"));
		// The pickup starts at (4, 0, 30), exactly 4 units from the bus parked on Stop 0, so a
		// distance under 4 shows it has moved toward the bus.
		Assert.True((walker.transform.position - Host.parking.Bus.transform.position).magnitude < 4);
		Host.Wait(3.5f);
		// 3.8 s after the touch the passenger is still there; by 4.4 s it is gone.
		Assert.True(walker.activeSelf);
		Host.Wait(0.6f);
		Assert.False(walker.activeSelf);
		Assert.True(walker.GetComponent<DropPassenger>().stopWalk);
		Assert.Equal(RigidbodyConstraints.None, Host.parking.Bus.rigidbody.constraints);
		Assert.True(Host.parking.mainCam.activeSelf);
		Assert.False(Host.parking.cameraParking.activeSelf);
	}

	[Fact]
	public void TrafficFollowsTheBus() {
		Start("Level 1");
		Host.Drive();
		Host.Wait(0.1f);
		// After one frame the traffic's destination is the bus position on Stop 0.
		Assert.Equal(new Vector3(0, 0, 30), Host.traffic.destination);
	}

	[Fact]
	public void LevelStartShowsScoreAndTheChosenVehicle() {
		Start("Level 1", 3000);
		Assert.Equal("3000", Host.play.txtscore.text);
		Assert.Equal("3000", Host.play.successScore.text);
		Assert.False(Host.play.success.enabled || Host.play.failed.enabled || Host.play.paused.enabled);
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(Host.play.plyrCar, c => c.activeSelf));
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(Host.play.plyrCamera, c => c.activeSelf));
		inappurchase.count = 2;
		// The finally block restores the default vehicle even when the start fails, so later tests
		// see count 0.
		try { Start("Level 1"); } finally { inappurchase.count = 0; }
		Assert.Equal(new[] { false, false, true }, Array.ConvertAll(Host.play.plyrCar, c => c.activeSelf));
		Assert.Equal(new[] { false, false, true }, Array.ConvertAll(Host.play.plyrCamera, c => c.activeSelf));
	}

	[Fact]
	public void CountdownFailsAtZeroUnlessSucceeded() {
		Start("Level 1");
		Host.Wait(100);
		// These expectations fit a 400-second clock shown rounded down: 400 minus 100.1 s elapsed
		// (including Start's frame) is 299.9, shown as 299.
		Assert.Equal("299", Host.play.txtTime.text);
		Assert.False(Host.play.failed.enabled);
		Host.Wait(300);
		Assert.True(Host.play.failed.enabled);
		Assert.Equal(0, Time.timeScale);
		Start("Level 1");
		// The level is completed at about 397 s, before the clock runs out, and the success screen
		// rather than failure follows.
		Host.Wait(390);
		Complete();
		Host.Wait(7);
		Assert.True(Host.play.success.enabled);
		Host.play.nextlevel();
		Host.Wait(2.1f);
		Assert.Equal("Level 2", Application.loadedLevelName);
		// Resuming after success must not restart the countdown toward failure.
		Start("Level 1");
		Complete();
		Host.Wait(7);
		Host.play.Resume();
		Host.Wait(400);
		Assert.False(Host.play.failed.enabled);
	}

	[Fact]
	public void MissionSuccessCreditsOnceAndShowsLater() {
		Start("Level 1", 100);
		Complete();
		// Starting from 100, the level adds 1500, which is stored at once, before the success
		// screen appears.
		Assert.Equal(1600, PlayerPrefs.GetInt("Totalscore"));
		Assert.True(MadLevelProfile.IsCompleted("Level 1"));
		Host.Wait(5.5f);
		Assert.False(Host.play.success.enabled);
		Host.Wait(1);
		Assert.True(Host.play.success.enabled);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("1600", Host.play.successScore.text);
	}

	[Fact]
	public void PauseStopsTheClockAndResumeRunsIt() {
		Start("Level 1");
		// The key is pressed before the frame so that Update sees it during that frame; the stub
		// clears it afterwards.
		Input.Press(KeyCode.Escape);
		Host.Wait(0.1f);
		Assert.True(Host.play.paused.enabled);
		Host.Wait(5);
		// While paused, the clock stays at its value from 0.2 s elapsed.
		Assert.Equal("399", Host.play.txtTime.text);
		Host.play.Resume();
		Assert.False(Host.play.paused.enabled);
		Host.Wait(5);
		Assert.Equal("394", Host.play.txtTime.text);
		Host.play.pause();
		Assert.True(Host.play.paused.enabled);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void NextLevelLoadsTheNextOrTheSelectScreen() {
		Start("Level 1");
		Complete();
		Host.play.nextlevel();
		// The load happens between 1.9 s and 2.1 s after the button press.
		Host.Wait(1.9f);
		Assert.Equal("Level 1", Application.loadedLevelName);
		Host.Wait(0.2f);
		Assert.Equal("Level 2", Application.loadedLevelName);
		Assert.Equal("L2", MadLevel.arguments);
		// Level 10 has no later Level in its group. Level 3 below is never completed. Both end on
		// the select screen.
		Start("Level 10");
		Host.play.completed = true;
		Host.play.nextlevel();
		Host.Wait(2.1f);
		Assert.Equal("Level Select", Host.other);
		Start("Level 3");
		Host.play.nextlevel();
		Host.Wait(2.1f);
		Assert.Equal("Level Select", Host.other);
	}

	[Fact]
	public void SelectScreenIsMainLevelElseTheGroupsFirstOther() {
		Start("Level 1");
		// Host.Start builds a fresh configuration, so each level added here is undone by the next
		// Start.
		MadLevel.activeConfiguration.levels.Add(new MadLevelConfiguration.Level { name = "Other", type = MadLevel.Type.Other, groupId = 1, order = 11 });
		Host.play.LoadLevelSelectScreen();
		Assert.Equal("Level Select", Host.other);
		Start("Level 1");
		MadLevel.activeConfiguration.levels.Add(new MadLevelConfiguration.Level { name = "MainLevel", type = MadLevel.Type.Other, groupId = 1, order = 12 });
		Host.play.LoadLevelSelectScreen();
		Assert.Equal("MainLevel", Host.other);
		Start("Level 1");
		MadLevel.activeConfiguration.levels.RemoveAll(l => l.type == MadLevel.Type.Other);
		// With no Other scenes, an error is printed and the current level stays loaded.
		Assert.Contains("Cannot found level", Output(Host.play.LoadLevelSelectScreen));
		Assert.Equal("Level 1", Application.loadedLevelName);
	}

	[Fact]
	public void RestartReloadsTheLevel() {
		Start("Level 4");
		Host.Drive();
		var before = Host.parking;
		Host.play.Restart();
		Assert.NotSame(before, Host.parking);
		Assert.Equal("Level 4", Application.loadedLevelName);
		// A reload builds a new Parking whose score starts over, although the bus has already
		// driven.
		Assert.Equal(0, Host.parking.levelScore);
	}

	[Fact]
	public void MainmenuLoadsTheMainMenu() {
		Start("Level 1");
		Host.play.mainmenu();
		// mainmenu has no configuration entry, so Load treats it as another scene.
		Assert.Equal("mainmenu", Host.other);
	}

	[Fact]
	public void RateusOpensTheStorePage() {
		Start("Level 1");
		// The stub's OpenURL prints the address instead of opening it.
		Assert.Contains("OpenURL market://details?id=" + AdNetworkID_Android.PACKAGE_NAME, Output(Host.play.rateus));
	}

	[Fact]
	public void ButtonSoundPlaysOnceThenTheMusicLoops() {
		Start("Level 1");
		var audio = Host.play.GetComponent<AudioSource>();
		var music = audio.clip;
		Host.play.Resume();
		Assert.Same(Host.play.sound_touch, audio.clip);
		Assert.False(audio.loop);
		Assert.True(audio.isPlaying);
		Host.Wait(0.2f);
		Assert.Same(music, audio.clip);
		Assert.True(audio.loop && audio.isPlaying);
		Host.play.pause();
		Host.Wait(1);
		// At timeScale 0 the stub's clock stands still, which fits the touch clip still being set
		// a second after pause.
		Assert.Same(Host.play.sound_touch, audio.clip);
		Host.play.Resume();
		Host.Wait(0.2f);
		Assert.Same(music, audio.clip);
	}

	[Fact]
	public void SwitchCameraButtonRaisesTheTrigger() {
		Start("Level 1");
		Host.play.SwitcVehCam();
		// The trigger is static, so Start clears it for the next test.
		Assert.True(gameplay.switcCamTrig);
	}
}
