/*
 * Plays the example host as a player would, through Program.Command and its frames, and checks
 * panels, PlayerPrefs, StaticMannager fields and tagged objects after each step. Every test gets a
 * fresh instance whose constructor resets the shared static state and starts MainMenu again, which
 * kills whatever the previous test left in the scene. Because that state is static, parallel runs
 * are turned off. Run returns only what was printed to standard output during its commands, where
 * the ad stub and Application.OpenURL write; Debug goes to standard error. Play and Pickup chain
 * into the states most GamePlay tests start from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the example's scenes, as the program runs them.
public class GameTests
{
	/// <summary>
	/// This captures standard output for the whole test. Command returns its reports rather than
	/// printing them, so only what scripts and stubs print lands here.
	/// </summary>
	StringWriter output = new StringWriter();
	static MainMenuMannager M => Program.Menu;
	static CanvasMannager C => Program.Canvas;

	public GameTests()
	{
		// PlayerPrefs, StaticMannager and Application are static, so values from the previous test
		// would carry over. Time.time is not reset and keeps running across tests.
		PlayerPrefs.DeleteAll();
		StaticMannager.TimeUp = false;
		Application.isPlaying = true;
		Advertisement.result = ShowResult.Finished;
		Console.SetOut(output);
		Program.Start();
	}

	// Runs the commands and returns what they printed: ads and opened links.
	string Run(params string[] commands)
	{
		// Remembering the length first lets Run return just this call's output.
		int from = output.GetStringBuilder().Length;
		foreach (var command in commands)
			Program.Command(command);
		return output.ToString().Substring(from);
	}

	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	static int Coins => PlayerPrefs.GetInt("TotalCoins");
	static bool Frozen => Program.Play.Bike.GetComponent<Rigidbody>().isKinematic;

	/// <summary>
	/// The condition is checked before every frame, for up to 7000 frames of 0.02 s, which is 140 s
	/// of game time. If the limit runs out it returns silently and leaves the asserts to fail.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 7000 && !done(); i++)
			Program.Wait(0.02f);
	}

	/// <summary>
	/// 21 s passes the call that GamePlayFollowsTheBikeAndCallsAfter20s expects between 19.5 and
	/// 20.5 s after the click.
	/// </summary>
	void Play() => Run("click PlayBtnFuntion", "wait 21");

	// A ride up to the passenger seated and the countdown running again.
	GameObject Pickup()
	{
		// By 7 s the passenger is seated and the loading image is gone again, the states
		// PassengerWalksToTheStoppedBikeAndIsSeated checks at 5.7 and 6.7 s.
		Play();
		Run("click PasssengerYesBtn", "drive", "wait 7");
		return Tagged("Pessanger").Single();
	}

	[Fact]
	public void MenuButtonsSwitchPanels()
	{
		Run("click SettingBtn");
		Assert.Equal((false, true), (M.MainMenuPannel.activeSelf, M.SettingPannel.activeSelf));
		Run("click GerageBtnFuntion", "click BackBtn");
		Assert.Equal((true, false, false, true, false), (M.MainMenuPannel.activeSelf, M.SettingPannel.activeSelf, M.GeragePannel.activeSelf, M.MainCamera.activeSelf, M.GerageCamera.activeSelf));
		// Leaving the garage must leave no preview bike and keep the parking points hidden.
		Assert.Equal((false, 0), (M.ParkingPoints.activeSelf, Tagged("PlayerBike").Length));
		Run("click ExitBtnFuntion");
		Assert.Equal((false, true), (M.MainMenuPannel.activeSelf, M.ExitPannel.activeSelf));
		Assert.Contains("interstitial shown", Run("click NoBTnFunction"));
		Assert.Equal((true, false), (M.MainMenuPannel.activeSelf, M.ExitPannel.activeSelf));
		Run("click SettingBtn", "click BacklevelBtnFunction");
		Assert.True(M.MainMenuPannel.activeSelf);
		M.WatchVideoPannel.SetActive(true);
		Run("click BackWatchVideoBtnFunction");
		Assert.False(M.WatchVideoPannel.activeSelf);
		PlayerPrefs.SetInt("BikeNumber", 2);
		// Command parses the trailing 4 as the method's int argument, and the saved bike number 2
		// is expected in StaticMannager.CurrentBike.
		Run("click SelectLevelBtnFuntion 4");
		Assert.Equal((4, 2), (PlayerPrefs.GetInt("Level"), StaticMannager.CurrentBike));
		Run("click YesBtnFunctoin");
		// Application.Quit in the stub only clears isPlaying, which the constructor sets back for
		// the next test.
		Assert.False(Application.isPlaying);
	}

	[Fact]
	public void SoundButtonTurnsSoundOffFirstThenOn()
	{
		var image = M.SoundBtn.GetComponent<Image>();
		// The first click is expected to turn sound off: the listener paused, the SoundOff sprite
		// shown and Sound saved as 0.
		Run("click MusicOnOffBtnFunction");
		Assert.Equal((true, M.SoundOff, 0), (AudioListener.pause, image.sprite, PlayerPrefs.GetInt("Sound")));
		Run("click MusicOnOffBtnFunction");
		Assert.Equal((false, M.SoundOn, 1), (AudioListener.pause, image.sprite, PlayerPrefs.GetInt("Sound")));
	}

	[Fact]
	public void GarageShowsOnePreviewWrapsBothWaysAndPricesByIndex()
	{
		Assert.Contains("interstitial shown", Run("click GerageBtnFuntion"));
		Assert.Equal("Bike0(Clone)", Tagged("PlayerBike").Single().name);
		Assert.True(M.CurrentBike.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal((true, true), (M.GeragePannel.activeSelf, M.GerageCamera.activeSelf));
		Run("click LeftBtnFuntion");
		Assert.Equal("Bike3(Clone)", Tagged("PlayerBike").Single().name);
		// Going left from bike 0 wraps to bike 3. The expected price is the index times 1000, so
		// "3000", and the locked bike shows Buy instead of Select.
		Assert.Equal((3, "3000", true, false), (PlayerPrefs.GetInt("BikeValue"), M.PriceText.text, M.BuyBtn.activeSelf, M.SelectBtn.activeSelf));
		Run("click RightBtnFunction");
		Assert.Equal("Bike0(Clone)", Tagged("PlayerBike").Single().name);
		Assert.Equal((0, false, true), (PlayerPrefs.GetInt("BikeValue"), M.BuyBtn.activeSelf, M.SelectBtn.activeSelf));
		Run("click RightBtnFunction");
		// Bike 1 shows "1000", matching the index times 1000.
		Assert.Equal((1, "1000"), (PlayerPrefs.GetInt("BikeValue"), M.PriceText.text));
		// Entering again starts over at bike 0, whatever was browsed before.
		Run("click BackBtn", "click GerageBtnFuntion");
		Assert.Equal((0, false, true), (PlayerPrefs.GetInt("BikeValue"), M.BuyBtn.activeSelf, M.SelectBtn.activeSelf));
		Run("click LeftBtnFuntion");
		Assert.Equal("Bike3(Clone)", Tagged("PlayerBike").Single().name);
	}

	[Fact]
	public void BuyingTakesTheWholePrice()
	{
		PlayerPrefs.SetInt("TotalCoins", 1999);
		// Two rights from bike 0 preview bike 2, priced 2000. With 1999 coins the buy is refused,
		// nothing is taken, and the watch-video panel opens.
		Run("click GerageBtnFuntion", "click RightBtnFunction", "click RightBtnFunction", "click BuyBtnFunction");
		Assert.Equal((true, 1999, 0, true), (M.WatchVideoPannel.activeSelf, Coins, PlayerPrefs.GetInt("Bike2"), M.BuyBtn.activeSelf));
		PlayerPrefs.SetInt("TotalCoins", 2000);
		// With exactly 2000 coins the buy succeeds, leaving 0 and unlocking Bike2.
		Run("click BuyBtnFunction");
		Assert.Equal((0, "0", 1, true, false), (Coins, M.TotalCoins.text, PlayerPrefs.GetInt("Bike2"), M.SelectBtn.activeSelf, M.BuyBtn.activeSelf));
	}

	[Fact]
	public void FreeCoinsOnlyForAFinishedVideo()
	{
		// Skipped and failed videos still print the show line but must pay nothing; only Finished
		// adds the 200.
		foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
		{
			Advertisement.result = result;
			Assert.Contains("rewardedVideo shown", Run("click GetFreeCoinsBtnFuntion"));
		}
		Assert.Equal(0, Coins);
		Advertisement.result = ShowResult.Finished;
		Run("click GetFreeCoinsBtnFuntion");
		Assert.Equal(200, Coins);
	}

	[Fact]
	public void SelectingSavesThePreviewedBike()
	{
		PlayerPrefs.SetInt("Bike1", 1);
		// Bike1 is unlocked first so that one right arrow lands on a selectable bike.
		Run("click GerageBtnFuntion", "click RightBtnFunction", "click SelectTruckBtnFuntion");
		Assert.Equal(1, PlayerPrefs.GetInt("BikeNumber"));
		Assert.Empty(Tagged("PlayerBike"));
		Assert.Equal((true, true, false, false), (M.MainMenuPannel.activeSelf, M.MainCamera.activeSelf, M.GerageCamera.activeSelf, M.GeragePannel.activeSelf));
	}

	[Fact]
	public void PlayLoadsGamePlayWithTheSavedBike()
	{
		PlayerPrefs.SetInt("BikeNumber", 2);
		var menu = M;
		Assert.Contains("interstitial shown", Run("click PlayBtnFuntion"));
		Assert.True(menu.LoadingImage.activeSelf);
		// 0.1 s is five frames. The load is built at the end of the first, and by the last the
		// saved bike 2 is expected to be spawned.
		Run("wait 0.1");
		Assert.Equal(("GamePlay", "Bike2(Clone)"), (Program.Scene, Program.Play.Bike.name));
	}

	[Fact]
	public void MenuBikesHideAndShowAgain()
	{
		// Menu bikes are found only while active, so hiding them empties the tag search.
		Run("click DisableMainMenuTruck");
		Assert.Empty(Tagged("MainMenuBike"));
		Run("click EnableMainMenuTruck");
		Assert.Equal(2, Tagged("MainMenuBike").Length);
	}

	[Fact]
	public void LinksOpenTheirAddresses()
	{
		var said = Run("click FacebookBtnFuntion", "click MoreAppsBtnFuntion");
		Assert.Contains("open https://www.facebook.com/ExampleStudio-000000000000000/", said);
		Assert.Contains("open https://play.google.com/store/apps/developer?id=ExampleStudio", said);
	}

	[Fact]
	public void GamePlayFollowsTheBikeAndCallsAfter20s()
	{
		// 700 coins let the test check that the GamePlay label shows the saved total.
		PlayerPrefs.SetInt("TotalCoins", 700);
		Run("click PlayBtnFuntion", "wait 19.5");
		var bike = Program.Play.Bike.transform;
		Assert.Same(bike, Program.Play.MainCamera.GetComponent<SmoothFollow>().target);
		Assert.Same(bike, Program.Play.MiniMap.GetComponent<MapCanvasController>().playerTransform);
		Assert.Equal(("700", false), (Program.Play.TotalCoins.text, C.CallPannel.activeSelf));
		Run("wait 1");
		Assert.True(C.CallPannel.activeSelf);
	}

	[Theory]
	[InlineData(0.05f, 0)]
	[InlineData(0.03f, 1)]
	[InlineData(0.02f, 3)]
	[InlineData(0.01f, 5)]
	public void QualityFollowsTheFrameRate(float frame, int level)
	{
		QualitySettings.SetQualityLevel(-1);
		Run("click PlayBtnFuntion");
		// This runs about 2.1 s of frames of the given length. 0.05 s (20 a second) expects level
		// 0, 0.03 s level 1, 0.02 s level 3 and 0.01 s level 5. The level is set to -1 first, so
		// only a level the game itself sets can pass.
		for (int i = 0; i < 2.1f / frame; i++)
			Engine.Frame(frame);
		Assert.Equal(level, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void DeclinedCallRingsAgainAndAcceptedCallSpawnsThePassenger()
	{
		Play();
		// After a decline the call must not ring within 29.5 s, but it must ring by 30.5 s.
		Run("click PassengerNoBtn", "wait 29.5");
		Assert.False(C.CallPannel.activeSelf);
		Run("wait 1", "click PasssengerYesBtn");
		var pickup = C.PessangerIntialPos[StaticMannager.PessangerIntialPosIndex];
		// One frame after accepting, the countdown is expected to read 119 with the time display
		// on.
		Assert.Equal((true, false, true, 119), (pickup.activeSelf, C.CallPannel.activeSelf, C.TimeText.activeSelf, StaticMannager.TimeLeft));
		// Passenger, marker and checkpoint must all spawn on the chosen pickup's position.
		foreach (var tag in new[] { "Pessanger", "Marker", "CheckPoint" })
			Assert.Equal(pickup.transform.position, Tagged(tag).Single().transform.position);
	}

	[Fact]
	public void PassengerWalksToTheStoppedBikeAndIsSeated()
	{
		Play();
		Run("click PasssengerYesBtn", "drive");
		var pickup = C.PessangerIntialPos[StaticMannager.PessangerIntialPosIndex];
		int left = StaticMannager.TimeLeft;
		// Driving ends frozen in the bike stop, with the marker and checkpoint already gone.
		Assert.True(Frozen);
		Assert.Empty(Tagged("Marker").Concat(Tagged("CheckPoint")));
		Run("wait 2.7");
		// 2.7 s later the loading image is up and the countdown has not moved.
		Assert.Equal((true, left), (C.LoadingImage.activeSelf, StaticMannager.TimeLeft));
		Run("wait 3");
		var passenger = Tagged("Pessanger").Single();
		Assert.Same(Tagged("SittingPos").Single().transform, passenger.transform.parent);
		Assert.True(passenger.GetComponent<Animation>().IsPlaying("Sitting"));
		Assert.Equal((false, true), (Frozen, C.LoadingImage.activeSelf));
		// Once the passenger is seated, the bike is free again and the marker is moved to the
		// drop-off at (40, 0, 0).
		Assert.Equal(new Vector3(40, 0, 0), Tagged("Marker").Single().transform.position);
		Assert.Single(Tagged("CheckPoint"));
		Run("wait 1");
		Assert.Equal((false, false), (C.LoadingImage.activeSelf, pickup.activeSelf));
		Run("wait 1");
		// With the countdown resumed, two more seconds take off one or two, depending on where its
		// ticks fall.
		Assert.InRange(StaticMannager.TimeLeft, left - 2, left - 1);
		Run("drive");
		// The seated passenger moves with the bike, since SittingPos lies on the bike's own
		// position.
		Assert.InRange(Vector3.Distance(Program.Play.Bike.transform.position, passenger.transform.position), 0, 0.1f);
	}

	[Fact]
	public void DeliveringThePassengerPays200()
	{
		var passenger = Pickup();
		Run("drive");
		// Reaching the drop-off freezes the bike and unseats the passenger, while the countdown
		// stops and reads 120 again.
		Assert.True(Frozen);
		Assert.Null(passenger.transform.parent);
		Assert.Equal((false, false, false, 120), (C.TimeText.activeSelf, C.GamePlayControlPannel.activeSelf, StaticMannager.Timmer, StaticMannager.TimeLeft));
		// Within 8 s the default ad, the complete panel and the 200-coin reward arrive, and the
		// passenger and every EndPoint are gone.
		Assert.Contains("default ad shown", Run("wait 8"));
		Assert.Equal((true, 200, false), (C.CompletePanel.activeSelf, Coins, Frozen));
		Assert.Empty(Tagged("Pessanger").Concat(Tagged("EndPoint")));
		// After Next, the next call must follow the same 20 s timing as the first.
		Run("click NextBtnFunction", "wait 19.5");
		Assert.Equal((true, false, false), (C.GamePlayControlPannel.activeSelf, C.CompletePanel.activeSelf, C.CallPannel.activeSelf));
		Assert.Empty(Tagged("Marker").Concat(Tagged("CheckPoint")));
		Run("wait 1");
		Assert.True(C.CallPannel.activeSelf);
	}

	[Fact]
	public void CountdownEndsAfterOneAndFailsThePickupOnce()
	{
		Play();
		Run("click PasssengerYesBtn");
		var pickup = C.PessangerIntialPos[StaticMannager.PessangerIntialPosIndex];
		var shown = new List<int>();
		int from = output.GetStringBuilder().Length;
		// Records TimeLeft before every frame until the fail panel shows.
		Until(() =>
		{
			shown.Add(StaticMannager.TimeLeft);
			return C.MissionFailPanel.activeSelf;
		});
		// Distinct keeps first appearances: 119 down to 1, then the 120 seen with the failure.
		// This means 0 is never read at a frame boundary.
		Assert.Equal(Enumerable.Range(1, 119).Reverse().Append(120), shown.Distinct());
		Assert.Empty(Tagged("Pessanger"));
		Assert.Equal((false, false, false), (pickup.activeSelf, C.GamePlayControlPannel.activeSelf, C.TimeText.activeSelf));
		Run("wait 5");
		// Exactly one interstitial over the whole countdown and the 5 s after it shows the failure
		// is handled once.
		Assert.Single(output.ToString().Substring(from).Split('\n'), line => line.Contains("interstitial shown"));
		// PlayBtn on the fail panel must bring the controls back with no marker or checkpoint
		// left.
		Run("click PlayBtn");
		Assert.Equal((true, false), (C.GamePlayControlPannel.activeSelf, C.MissionFailPanel.activeSelf));
		Assert.Empty(Tagged("Marker").Concat(Tagged("CheckPoint")));
	}

	[Fact]
	public void TimeoutAfterThePickupLetsThePassengerWalkOff()
	{
		var passenger = Pickup();
		// Time running out after the pickup is seen here as the passenger losing its seat.
		Until(() => passenger.transform.parent == null);
		var seat = passenger.transform.position;
		Run("wait 1");
		Assert.NotEqual(seat, passenger.transform.position);
		Assert.False(C.MissionFailPanel.activeSelf);
		// The fail panel and its interstitial come within 3.5 s of the unseating, not at once.
		Assert.Contains("interstitial shown", Run("wait 2.5"));
		Assert.True(C.MissionFailPanel.activeSelf);
		Assert.Empty(Tagged("Pessanger").Concat(Tagged("EndPoint")));
	}

	[Fact]
	public void PauseResumeRestartAndExit()
	{
		Play();
		Assert.Contains("interstitial shown", Run("click PauseBtn"));
		// Pause sets timeScale to 0.0001, not 0, so a 1 s wait would advance Time.time by only
		// 0.0001 s.
		Assert.Equal((0.0001f, true, false), (Time.timeScale, C.PausePanel.activeSelf, C.GamePlayControlPannel.activeSelf));
		Run("click ResumeBtn", "click CameraBtnFuntion");
		Assert.Equal((1f, false, true, true), (Time.timeScale, C.PausePanel.activeSelf, C.GamePlayControlPannel.activeSelf, StaticMannager.ChangeCamera));
		var before = Program.Play;
		Run("click PauseBtn", "click RestartBtn");
		Assert.Equal((1f, "GamePlay"), (Time.timeScale, Program.Scene));
		// Restart builds a new GamePlay, so Program.Play is a different manager.
		Assert.NotSame(before, Program.Play);
		Run("wait 1", "click PauseBtn");
		// The canvas is held before the exit so the assert can read its loading image after
		// MainMenu is built.
		var canvas = C;
		Assert.Contains("banner removed", Run("click MainMenuExitBtn"));
		Assert.Equal((1f, true, "MainMenu"), (Time.timeScale, canvas.LoadingImage.activeSelf, Program.Scene));
	}

	[Fact]
	public void PedalRisesWhileHeldAndFallsWhenReleased()
	{
		Play();
		var gas = Program.Pedals["gas"];
		// Ten frames held give 0.6, a rise of 0.06 a frame. After 1.2 s the input is capped at 1,
		// and 0.2 s after release it has fallen the same 0.6, to 0.4.
		Run("press gas", "wait 0.2");
		Assert.Equal(0.6, gas.input, 3);
		Run("wait 1");
		Assert.Equal(1, gas.input);
		Run("release gas", "wait 0.2");
		Assert.Equal(0.4, gas.input, 3);
		Run("press gas", "click PauseBtn");
		// Pausing with the pedal held must drop its input to 0 within the click's frame.
		Assert.Equal(0, gas.input);
	}

	[Fact]
	public void GamePlayRequestsItsAds()
	{
		// Within 0.1 s of loading, GamePlay must show a banner and request an interstitial.
		var said = Run("click PlayBtnFuntion", "wait 0.1");
		Assert.Contains("banner shown", said);
		Assert.Contains("interstitial requested", said);
	}
}
