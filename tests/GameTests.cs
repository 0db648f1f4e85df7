/*
 * xUnit tests that drive the game's Unity scenes through a scripted Host and then assert on scene
 * objects, PlayerPrefs and captured console text. Each test builds a fresh Host and console
 * writer, sets preferences, and loads a scene. It then feeds text commands such as wait, stay, hit
 * and click, which move simulated time or trigger game methods. The static helpers reach the
 * active bus and mission through GamePlay.ins, so they only hold after a level scene has loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// A new Host per test instance, since xUnit builds a fresh class instance for every test.
	/// </summary>
	readonly Host host = new Host();
	/// <summary>
	/// Collects everything the game writes to the console, such as analytics, ad and Application
	/// calls, so tests can search it with Contains.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Redirected per test so that each test's captured text starts empty.
		Console.SetOut(output);
	}

	/// <summary>
	/// Sends each line to the host in order and returns only the last answer, or null when no lines
	/// are given.
	/// </summary>
	string Do(params string[] lines)
	{
		string answer = null;
		foreach (var line in lines)
		{
			answer = host.Do(line);
		}
		return answer;
	}

	// A fresh load of the host's MainScene at that level with bus 1, PlayerPrefs cleared and timeScale 1.
	GamePlay Level(int level, params string[] commands)
	{
		// Preferences are cleared and reset before the load line, because the scene reads
		// CurrentLevel and carIndex as it starts.
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Do("pref CurrentLevel " + level, "pref carIndex 1", "load MainScene");
		Do(commands);
		return GamePlay.ins;
	}

	// timeScale is still 1 after that many seconds, and 0 a little later.
	void AssertTimeStopsAfter(float seconds)
	{
		Do("wait " + seconds);
		Assert.Equal(1, Time.timeScale);
		Do("wait 0.2");
		Assert.Equal(0, Time.timeScale);
	}

	/// <summary>
	/// Index 1 matches the carIndex 1 that Level stores.
	/// </summary>
	static BusController Bus { get { return GamePlay.ins.bus[1].GetComponent<BusController>(); } }
	static bool EngineOn { get { return GamePlay.ins.bus[1].GetComponent<RCC_CarControllerV3>().engineRunning; } }
	static RigidbodyConstraints Constraints { get { return GamePlay.ins.bus[1].GetComponent<Rigidbody>().constraints; } }
	/// <summary>
	/// Missions are indexed from zero while levelNo starts at one, so level 2 reads _Missions[1].
	/// </summary>
	static float TimeLeft { get { return GamePlay.ins._Missions[GamePlay.ins.levelNo - 1].myTimer; } }
	/// <summary>
	/// The y component of the arrow's rotation, which the tests compare to one decimal place.
	/// </summary>
	static float ArrowHeading { get { return Bus.dirctionalArrow.transform.rotation.y; } }

	[Fact]
	public void StartLevelOne_ShowsTheMissionAndTypesTheInstruction()
	{
		var game = Level(1, "wait 0.1");
		var mission = game._Missions[0];
		Assert.True(game.bus[1].activeSelf);
		Assert.False(game.bus[0].activeSelf);
		Assert.Equal(mission.busPosition.position, game.bus[1].transform.position);
		Assert.True(mission.passangers.All(p => p.activeSelf) && mission.pickPoint.gameObject.activeSelf);
		Assert.True(game.Station1.activeSelf && game.instruction_pnl.activeSelf);
		// At 0.1 s the instruction is still being typed out, so only part of it is shown.
		Assert.InRange(game.instruction_txt.text.Length, 1, mission.instruction.Length - 1);
		Assert.True(game.GetComponent<AudioSource>().isPlaying);
		Assert.False(game.busControls.activeSelf || EngineOn);
		// A level opens with the fuel bar at 0.4, which the fuel tests count down from.
		Assert.Equal(0.4f, Bus.fuel_bar.fillAmount);
		Do("wait 3");
		Assert.Equal(mission.instruction, game.instruction_txt.text);
		Assert.Equal(180, TimeLeft);
	}

	[Fact]
	public void StartLevelTwo_ShowsTheFirstCheckpointOnly()
	{
		var game = Level(2, "wait 0.1");
		Assert.Equal(new[] { true, false, false }, game._Missions[1].checkPoints.Select(c => c.activeSelf));
		Assert.True(game.checkPoint_pnl.activeSelf && game.OffRoad.activeSelf);
		Assert.Equal("0/3", game.checkPoint_txt.text);
	}

	[Fact]
	public void UnusableLines_AreAnsweredAndChangeNothing()
	{
		Level(1, "wait 0.1");
		var before = host.Status();
		// Malformed or inapplicable lines: a non-numeric wait, an unknown object, an unknown
		// method, a garage method on the level scene, a load with no scene and an unknown verb.
		foreach (var line in new[] { "wait x", "stay Nowhere 1", "click NoSuchMethod", "click SetR 0.5", "load", "fly 3" })
		{
			Assert.StartsWith("cannot", Do(line));
		}
		// Status is compared as a whole, so no line may have changed anything the host reports.
		Assert.Equal(before, host.Status());
	}

	[Fact]
	public void Play_CountsTheTimerDownInWholeSeconds_AndFailsTheLevelAtZero()
	{
		var game = Level(1, "click Play", "wait 10");
		Assert.False(game.instruction_pnl.activeSelf);
		Assert.True(game.busControls.activeSelf);
		// 180 s minus 10 s of play gives 170 s, shown as 02:50.
		Assert.Equal("02:50", game.timerTxt.text);
		// 119.6 s shows as 01:59, so the display drops the fraction instead of rounding to 02:00.
		game._Missions[0].myTimer = 119.6f;
		game.ConvertTimer();
		Assert.Equal("01:59", game.timerTxt.text);
		// From 0.5 s the timer reaches zero about half a second later; the fail panel is still
		// hidden at 2.4 s and shown by 2.6 s.
		game._Missions[0].myTimer = 0.5f;
		Do("wait 2.4");
		Assert.False(game.LevelFail_pnl.activeSelf);
		Do("wait 0.2");
		Assert.True(game.LevelFail_pnl.activeSelf);
		Assert.Contains("GameAnalytics: Fail Levels Level1", output.ToString());
		Assert.True(game.GetComponent<AudioSource>().enabled);
		// The fail panel stops time roughly 2.85 to 3.05 s after it opens.
		AssertTimeStopsAfter(2.85f);
	}

	[Fact]
	public void BusStart_RunsTheEngineAtOnceAndHidesItsButtonLater()
	{
		var game = Level(1, "click Play", "click BusStart");
		Assert.True(EngineOn);
		// The button is still shown at 0.26 s and hidden by 0.32 s.
		Do("wait 0.26");
		Assert.True(game.busStart_btn.activeSelf);
		Do("wait 0.06");
		Assert.False(game.busStart_btn.activeSelf);
	}

	[Fact]
	public void Pause_FreezesTheLevelAndUnpauseBringsItBack()
	{
		var game = Level(1, "click Play", "click BusStart", "wait 1");
		var warning = Bus.outOfFuelWarrning_pnl;
		// The warning is switched on by hand so pause and resume can be seen disabling and
		// re-enabling its sound.
		warning.SetActive(true);
		Do("click PauseUnPause");
		Assert.True(game.Pause_pnl.activeSelf);
		Assert.False(game.busControls.activeSelf || EngineOn || warning.GetComponent<AudioSource>().enabled);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Constraints);
		Assert.Equal(0.1f, game.GetComponent<AudioSource>().volume);
		// Time stops about a second after pausing, not at once.
		Do("wait 1.02");
		Assert.Equal(0, Time.timeScale);
		var timeLeft = TimeLeft;
		Do("wait 2", "click PauseUnPause");
		Assert.Equal(timeLeft, TimeLeft);
		Assert.False(game.Pause_pnl.activeSelf);
		Assert.True(game.busControls.activeSelf && EngineOn && warning.GetComponent<AudioSource>().enabled);
		Assert.Equal(RigidbodyConstraints.None, Constraints);
		Assert.Equal(0.6f, game.GetComponent<AudioSource>().volume);
		Assert.Equal(1, Time.timeScale);
		// A pause undone after half a second must not stop time once the game has resumed.
		Do("click PauseUnPause", "wait 0.5", "click PauseUnPause", "wait 1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SoundButtons_MuteAndUnmute_AndTheHornPlaysWhileHeld()
	{
		var game = Level(1, "click triggerAudio");
		var icon = game.volumeBtn.GetComponent<UnityEngine.UI.Image>();
		Assert.Equal(0, AudioListener.volume);
		Assert.Same(game.volImg[0], icon.sprite);
		Do("click triggerAudio");
		Assert.Equal(1, AudioListener.volume);
		Assert.Same(game.volImg[1], icon.sprite);
		Do("click HornOn");
		Assert.True(game.Horn.isPlaying);
		Do("click HornOff");
		Assert.False(game.Horn.isPlaying);
	}

	[Fact]
	public void SteeringModes_SetTheSettingsAndTheButtons()
	{
		var game = Level(1);
		var settings = RCC_Settings.Instance;
		Do("click Tilt");
		Assert.Equal((true, false, true, true), (settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering, game.buttons.interactable, game.steering.interactable));
		Do("click Stearing");
		Assert.Equal((false, true, true, false), (settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering, game.buttons.interactable, game.steering.interactable));
		Do("click Buttons");
		Assert.Equal((false, false, false, true), (settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering, game.buttons.interactable, game.steering.interactable));
	}

	[Fact]
	public void ResetPosition_PutsTheBusBackOnTheMissionStart()
	{
		var game = Level(1, "click Play", "stay PickPoint 1");
		var start = game._Missions[0].busPosition;
		Assert.NotEqual(start.position, game.bus[1].transform.position);
		// Sets a rotation different from the start so the reset of rotation is observable too.
		game.bus[1].transform.rotation = new Quaternion(0, 90, 0, 1);
		Do("click ResetPosition");
		Assert.Equal(start.position, game.bus[1].transform.position);
		Assert.Equal(start.rotation, game.bus[1].transform.rotation);
	}

	[Fact]
	public void BackToNormal_ReturnsFromTheActionCamera()
	{
		var game = Level(1, "click Play", "click BusStart", "stay PickPoint 6", "wait 1");
		Assert.True(Bus.actionCamera.activeSelf);
		// Time is stopped by hand to show that BackToNormal sets timeScale back to 1.
		Time.timeScale = 0;
		Do("click BackToNormal");
		Assert.False(Bus.actionCamera.activeSelf);
		Assert.True(game.busCamera.activeSelf);
		Assert.Equal(game.busCamera.transform.position, Bus.actionCamera.transform.position);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void QuitAndLinks_AreAskedOfTheHost()
	{
		Level(1, "click QuitGame", "click rateUrl", "click moregames");
		var printed = output.ToString();
		Assert.Contains("Application.Quit", printed);
		Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", printed);
		Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/developer?id=", printed);
	}

	[Fact]
	public void PassengerTransport_PicksUpAtTheStopAndWinsAtTheDropPoint()
	{
		var game = Level(1, "click Play", "click BusStart", "wait 0.1");
		var mission = game._Missions[0];
		var passengers = mission.passangers;
		// The arrow's heading toward the pick point at the start of level 1.
		Assert.Equal(18.4, ArrowHeading, 1);
		Do("stay PickPoint 2");
		// The loading bar reads 0.4 after two seconds at the stop, and pickup has completed by
		// four.
		Assert.Equal(0.4, game.loadingBar_img.fillAmount, 2);
		Do("stay PickPoint 4");
		Assert.False(mission.pickPoint.gameObject.activeSelf || game.busCamera.activeSelf || EngineOn);
		Assert.True(Bus.actionCamera.activeSelf);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Constraints);
		Do("wait 2.1");
		// The first passenger walks to door 1 and the other two walk to door 2.
		var doors = new[] { Bus.sitPositionDoor1.position, Bus.sitPositionDoor2.position, Bus.sitPositionDoor2.position };
		Assert.Equal(doors, passengers.Select(p => p.GetComponent<NavMeshAgent>().destination));
		Assert.All(passengers, p => Assert.True(p.GetComponent<Animator>().GetBool("IsWalk")));
		Assert.Equal("3", game.passangerCount_txt.text);
		Do("wait 4");
		Assert.True(Bus.door1.GetComponent<Animator>().GetBool("IsOpen"));
		Do("wait 9");
		Assert.All(passengers, p => Assert.True(!p.activeSelf && p.transform.parent == Bus.charactersParent));
		Assert.True(mission.dropPoint.gameObject.activeSelf && Bus.dirctionalArrow.activeSelf && game.busControls.activeSelf && game.busCamera.activeSelf && EngineOn);
		Do("wait 0.1");
		// On the way to the drop point the arrow turns to the opposite heading.
		Assert.Equal(-18.4, ArrowHeading, 1);

		Do("stay DropPoint 6", "wait 6.1");
		foreach (var p in passengers)
		{
			// A passenger seated at door 1 leaves toward destination point 1, and any other
			// passenger leaves toward point 2.
			var side = p.transform.position.Equals(Bus.sitPositionDoor1.position) ? Bus.passangerDesPoint1 : Bus.PassangerDesPoint2;
			Assert.True(p.activeSelf);
			Assert.Equal(side.position, p.GetComponent<NavMeshAgent>().destination);
		}
		Assert.Equal("0", game.passangerCount_txt.text);
		Do("wait 7");
		Assert.True(game.LevelUp_pnl.activeSelf);
		// Reward is a base of 310 plus 3 per remaining second, rounded; with 150 s left that gives
		// 310 + 450 = 760.
		int reward = 310 + 3 * (int)Math.Round(TimeLeft);
		Assert.Equal(reward, PlayerPrefs.GetInt("Money"));
		Assert.Equal(("310", (reward - 310).ToString()), (game.reward_txt.text, game.timeBonus_txt.text));
		Assert.Contains("GameAnalytics: Complete Levels Level1 score " + reward, output.ToString());
		Assert.True(game.GetComponent<AudioSource>().enabled && !game.Horn.enabled);
		// After a win, time stops about 2.3 to 2.5 s after the panel appears.
		AssertTimeStopsAfter(2.3f);
	}

	[Fact]
	public void Checkpoints_CountInOrder_ClocksAddTime_AndTheLastWins()
	{
		var game = Level(2, "click Play", "click BusStart", "stay CheckPoint 1");
		var checkPoints = game._Missions[1].checkPoints;
		Assert.Equal("1/3", game.checkPoint_txt.text);
		Assert.Equal(new[] { false, true, false }, checkPoints.Select(c => c.activeSelf));
		Do("wait 0.02");
		Assert.Equal(45, ArrowHeading, 1);
		var timeLeft = TimeLeft;
		Do("stay ClockCheckPoint 1");
		// A clock checkpoint adds 10 s, and the expected value allows for the one frame the timer
		// counted down.
		Assert.Equal(timeLeft + 10 - Host.FrameSeconds, TimeLeft, 2);
		Assert.Equal("2/3", game.checkPoint_txt.text);
		Assert.True(game.timePlusTXT.activeSelf);
		Do("wait 1.02");
		Assert.False(game.timePlusTXT.activeSelf);
		timeLeft = TimeLeft;
		// The dummy clock adds the same 10 s but does not advance the 2/3 count.
		Do("stay dummyClockCheckPoint 1");
		Assert.Equal(timeLeft + 10 - Host.FrameSeconds, TimeLeft, 2);
		Assert.Equal("2/3", game.checkPoint_txt.text);
		Do("stay CheckPoint 1", "wait 2.1");
		Assert.Equal("3/3", game.checkPoint_txt.text);
		Assert.True(game.LevelUp_pnl.activeSelf);
		Assert.Equal("10X3", game.checkPointBouns_txt.text);
		// Level 2's base is 260, and the three checkpoints add a bonus of 10 × 3 = 30 on top of
		// the time bonus.
		Assert.Equal(260 + 3 * (int)Math.Round(TimeLeft) + 30, PlayerPrefs.GetInt("Money"));
	}

	[Fact]
	public void NextLevel_KeepsTheBestStarsUnlocksTheNextAndLoadsLevelSelection()
	{
		Level(1, "pref UnlockedLevels 1", "click NextLevel");
		Assert.Contains("ConsoliAds: interstitial shown at place 2", output.ToString());
		Assert.Equal("Level1Stars=3", Do("pref Level1Stars"));
		Assert.Equal("UnlockedLevels=2", Do("pref UnlockedLevels"));
		Assert.StartsWith("scene=LevelSelection", Do("wait 0.02"));
		Do("pref Level1Stars 5", "pref UnlockedLevels 4");
		LevelManger.ins.LevelCompleted(3);
		Assert.Equal("Level1Stars=5", Do("pref Level1Stars"));
		Assert.Equal("UnlockedLevels=4", Do("pref UnlockedLevels"));
	}

	[Fact]
	public void RestartLoadsTheLevelAfresh_AndMainMenuLoadsSceneZero()
	{
		var old = Level(1, "click Play", "wait 5", "click PauseUnPause", "wait 1.1", "click Restart");
		Assert.Contains("ConsoliAds: interstitial shown at place 3", output.ToString());
		Assert.Equal(1, Time.timeScale);
		Do("wait 0.04");
		var game = GamePlay.ins;
		Assert.NotSame(old, game);
		Assert.Equal(180, TimeLeft);
		Assert.True(game.instruction_pnl.activeSelf);
		var handlers = (Delegate)typeof(ConsoliAds).GetField("onRewardedVideoAdCompletedEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Assert.Same(game, handlers.GetInvocationList().Single().Target);
		Do("click MainMenu");
		Assert.StartsWith("scene=0", Do("wait 0.02"));
	}

	[Fact]
	public void AWonLevelCannotFail_AndAFailedLevelCannotBeWon()
	{
		// Two hits at speed 50 empty the damage bar, but the level was already won, so the win
		// stands.
		var game = Level(2, "click Play", "stay CheckPoint 1", "stay ClockCheckPoint 1", "stay CheckPoint 1", "hit 50", "hit 50", "wait 3");
		Assert.True(game.LevelUp_pnl.activeSelf);
		Assert.False(game.LevelFail_pnl.activeSelf);
		// In the reverse order the failure stands, the checkpoints win nothing, and no money is
		// stored.
		game = Level(2, "click Play", "hit 50", "hit 50", "stay CheckPoint 1", "stay ClockCheckPoint 1", "stay CheckPoint 1", "wait 3");
		Assert.True(game.LevelFail_pnl.activeSelf);
		Assert.False(game.LevelUp_pnl.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("Money"));
	}

	[Fact]
	public void Fuel_DrainsWhileTheEngineRuns_WarnsTowardsTheNearerStation_AndRunsOut()
	{
		var game = Level(2, "click Play", "wait 1");
		// Without the engine running, a second of play leaves the fuel unchanged.
		Assert.Equal(0.4f, Bus.fuel_bar.fillAmount);
		Do("click BusStart", "wait 41");
		// In level 2, low fuel points the arrow to 90, while in level 1 it points to -90, toward a
		// different station.
		Assert.Equal(90, ArrowHeading, 1);
		game = Level(1, "click Play", "click BusStart", "wait 39");
		Assert.Equal(Color.green, Bus.fuel_bar.color);
		// Fuel drains 1/200 per second of engine time, so after 39 s the bar is 0.4 − 0.195 =
		// 0.205 and still green; by 41 s it is 0.195 and red.
		Assert.Equal(0.4f - 39f / 200, Bus.fuel_bar.fillAmount, 3);
		Do("wait 2");
		Assert.Equal(Color.red, Bus.fuel_bar.color);
		Assert.True(Bus.outOfFuelWarrning_pnl.activeSelf && Bus.dirctionalArrow.activeSelf);
		Assert.Equal(-90, ArrowHeading, 1);
		Do("wait 38");
		Assert.Equal(0, Bus.fuel_bar.fillAmount);
		Assert.True(Bus.outOfFuel_pnl.activeSelf);
		Assert.False(Bus.outOfFuelWarrning_pnl.activeSelf || Bus.dirctionalArrow.activeSelf || game.busControls.activeSelf || EngineOn);
		var timeLeft = TimeLeft;
		Do("wait 1");
		// Once the fuel is gone, the mission timer stops counting.
		Assert.Equal(timeLeft, TimeLeft);
	}

	[Fact]
	public void Refuelling_FillsTheBarAtAStation_AndLeavingStartsTheDrainAgain()
	{
		Level(1, "click Play", "click BusStart", "wait 41", "stay StationPoint 2.5");
		// After 41 s the bar holds 0.195, and a station adds 0.05 per second, so 2.5 s brings it
		// to 0.32; the can image shows the 0.125 added.
		Assert.Equal(0.195f + 2.5f * 0.05f, Bus.fuel_bar.fillAmount, 3);
		Assert.Equal(2.5f * 0.05f, Bus.fuelCane_img.fillAmount, 3);
		Assert.False(Bus.outOfFuelWarrning_pnl.activeSelf || Bus.fuelCane_img.gameObject.activeSelf);
		Assert.Equal(Color.green, Bus.fuel_bar.color);
		Assert.True(Bus.dirctionalArrow.activeSelf);
		var fuel = Bus.fuel_bar.fillAmount;
		Do("wait 1");
		// After leaving the station, draining resumes at 1/200 per second.
		Assert.Equal(fuel - 1f / 200, Bus.fuel_bar.fillAmount, 3);
		// Fifteen seconds would add 0.75, but the bar stops at full and the can image returns to
		// zero.
		Do("stay StationPoint 15");
		Assert.Equal(1, Bus.fuel_bar.fillAmount);
		Assert.Equal(0, Bus.fuelCane_img.fillAmount);
	}

	[Fact]
	public void RewardedVideo_RefuelsAndResumesTheLevel()
	{
		// After 80 s of engine time the fuel is gone, so the out-of-fuel panel offers the video.
		var game = Level(1, "click Play", "click BusStart", "wait 80", "click WatchVideo");
		Assert.Contains("ConsoliAds: rewarded video shown at place 4", output.ToString());
		Assert.Equal(1, Bus.fuel_bar.fillAmount);
		Assert.False(Bus.outOfFuel_pnl.activeSelf);
		Assert.True(game.busControls.activeSelf && Bus.dirctionalArrow.activeSelf && EngineOn);
		Assert.Equal(RigidbodyConstraints.None, Constraints);
		var timeLeft = TimeLeft;
		Do("wait 1");
		// The timer runs again after the reward, about one second lost per second.
		Assert.Equal(timeLeft - 1, TimeLeft, 2);
	}

	[Fact]
	public void Collisions_DamageByTheirSpeed_ShowTheHint_AndFailTheLevelAtZero()
	{
		// A hit at speed 5 does no damage and triggers neither the hint nor the shake.
		var game = Level(1, "click Play", "hit 5");
		var shake = game.busCamera.GetComponent<CameraShake>();
		Assert.Equal(1, Bus.damage_bar.fillAmount);
		Assert.False(Bus.gamage_hint.activeSelf || shake.enabled);
		Do("hit 20");
		// A hit at speed 20 takes 0.2 off the bar, and two of them leave 0.6.
		Assert.Equal(0.8f, Bus.damage_bar.fillAmount, 3);
		Assert.True(Bus.gamage_hint.activeSelf && shake.enabled);
		Do("wait 1", "hit 20");
		Assert.Equal(0.6f, Bus.damage_bar.fillAmount, 3);
		Do("wait 2.02");
		// Hint and shake are both off 2.02 s after the latest hit.
		Assert.False(Bus.gamage_hint.activeSelf || shake.enabled);
		// A hit at 60 from 0.6 empties the bar, and the fail panel appears within about two
		// seconds.
		Do("hit 60", "wait 2.02");
		Assert.True(game.LevelFail_pnl.activeSelf);
	}

	[Fact]
	public void CameraShake_JittersWithinItsAmountForItsDuration_ThenRestsWhereItWas()
	{
		var game = Level(1, "click Play");
		var camera = game.busCamera.transform;
		var rest = camera.localPosition;
		var shake = game.busCamera.GetComponent<CameraShake>();
		Do("hit 20", "wait 0.2");
		Assert.NotEqual(rest, camera.localPosition);
		// During the shake the camera stays within shakeAmount of its resting local position.
		Assert.InRange(Vector3.Distance(rest, camera.localPosition), 0, shake.shakeAmount);
		Do("wait 0.4");
		Assert.Equal(rest, camera.localPosition);
		// A later hit shakes the camera again, so the shake can run more than once.
		Do("wait 1.5", "hit 20", "wait 0.2");
		Assert.NotEqual(rest, camera.localPosition);
	}

	[Fact]
	public void Garage_PaintsAndSavesEachBusOnItsOwn()
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		// Green is not set and stays at 1, so bus 1 ends up painted (0.8, 1, 0.25).
		Do("pref carIndex 1", "load Garage", "wait 0.1", "click SetR 0.8", "click SetB 0.25", "wait 0.02");
		var paint = (ChangeColor)UnityEngine.Object.FindObjectOfType(typeof(ChangeColor));
		var inApp = paint.GetComponent<InAppPurchase>();
		Assert.Equal(1, paint.CarSelected);
		Assert.Equal(new Color(0.8f, 1, 0.25f), paint.Mat[1].GetColor("_Color"));
		// Colour prefs are keyed by the bus index followed by the channel name.
		Assert.Equal((0.8f, 1f, 0.25f), (PlayerPrefs.GetFloat("1RedMat"), PlayerPrefs.GetFloat("1GreenMat"), PlayerPrefs.GetFloat("1BlueMat")));
		Assert.False(inApp.isCamRotate);
		var yaw = inApp.garageCamera.rotation.y;
		// Camera rotation is held for a while after a colour change: unchanged at 0.5 s and
		// rotating again by 1 s.
		Do("wait 0.5");
		Assert.Equal(yaw, inApp.garageCamera.rotation.y);
		Do("wait 0.5");
		Assert.True(inApp.isCamRotate);
		Assert.StartsWith("scene=Garage", Do("click SetG 0", "click AgainCamRotate"));
		Assert.True(inApp.isCamRotate);
		// Only ConfirmColor makes the paint survive a reload, here with green set to 0.
		Assert.Contains("CarSelected=1 paint=(0.80,0.00,0.25)", Do("click ConfirmColor", "load Garage"));
		// Bus 0 stays white, and bus 1's saved red is untouched by loading the other bus.
		Assert.Contains("CarSelected=0 paint=(1.00,1.00,1.00) saved=(1.00,1.00,1.00)", Do("pref carIndex 0", "load Garage"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("1RedMat"));
	}
}
