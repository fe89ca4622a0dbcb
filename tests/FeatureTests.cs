/*
 * Plays the game end to end through Play's helpers. Each test starts with Launch, Menu or NewGame,
 * moves simulated time on with Wait, and presses buttons by their point on the 853 by 480 screen
 * with Click or Escape. It then checks what the host recorded: draw lines through Drew's prefix
 * match, output lines through Said or Out, and objects through Find and Count, along with Game's
 * static fields. Launch resets those fields and Out for each test, and Play turns off parallel
 * test runs, since all tests share this static state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// One test a feature of the game, through the example's scene and the game's own buttons.
public class FeatureTests
{
	[Fact]
	public void SplashOpensSponsorThenMainMenuWithMusicAndCars()
	{
		Launch();
		// The splash is a single button covering the whole screen, so the click at (400, 200)
		// lands on it.
		Assert.True(Drew("button 0 0 853 480"));
		Click(400, 200);
		Assert.True(Said("url http://sponsor.example/"));
		// The menu logo appears between 3.5 and 4.1 seconds after the splash, and Menu's
		// 4.2-second wait falls after that window.
		Wait(3.5f);
		Assert.False(Drew("texture logo_menu"));
		Wait(0.6f);
		Assert.True(Drew("texture logo_menu"));
		Assert.True(Said("play menuMusic"));
		Assert.Equal(4, Count("outsideCar"));
		Vector3 before = Find("outsideCar").transform.position;
		Wait(1);
		Assert.NotEqual(before.x, Find("outsideCar").transform.position.x);
	}

	[Fact]
	public void MainMenuOpensPagesCreditsAndQuits()
	{
		Menu();
		Click(400, 300);
		Click(100, 420);
		// Both clicks open the sponsor page, so the exact line is in Out twice.
		Assert.Equal(2, Out.Count(l => l == "url http://sponsor.example/"));
		Click(400, 385);
		Assert.True(Drew("texture creditos"));
		// The same point, (609, 95), also closes the settings page below.
		Click(609, 95);
		Assert.False(Drew("texture creditos"));
		Click(700, 420);
		Click(700, 455);
		Click(810, 430);
		Assert.Contains(Out, l => l.StartsWith("url https://itunes.apple.com/"));
		Assert.Contains(Out, l => l.StartsWith("url https://play.google.com/"));
		Assert.True(Said("log Qr"));
		Escape();
		Assert.True(Said("quit"));
	}

	[Fact]
	public void SettingsSwitchLightsMusicAndSound()
	{
		Menu();
		Parking.MaterialQuality quality = Lot.qualityTextures[0];
		Click(815, 35);
		// x 284.5 is (853 - 284) / 2, so the 284-wide lights button is centred, and y 180 falls
		// inside its 142 to 217 band.
		Click(426, 180);
		Assert.False(Find("lamp").transform.FindChild("Foco1").gameObject.activeSelf);
		Assert.Same(quality.lowQ, quality.material.mainTexture);
		Assert.True(Drew("button 284.5 142 284 75 shadows_off"));
		Click(426, 257);
		Assert.True(Said("stop menuMusic"));
		// Clearing Out here means the next "play menuMusic" can only come from this toggle, not
		// from the menu's start.
		Out.Clear();
		Click(426, 257);
		Assert.True(Said("play menuMusic"));
		Click(426, 337);
		Assert.True(AudioListener.pause);
		Assert.Equal("audiooff", Lot._buttonVolume.normal.background.name);
		Click(609, 95);
		Assert.True(Drew("texture logo_menu"));
		Click(815, 35);
		Escape();
		Assert.True(Drew("texture logo_menu"));
	}

	[Fact]
	public void NewGameParksCarsMarksSpotAndStartsTheClock()
	{
		Menu();
		Click(400, 220);
		// Drew matches prefixes, so "tutorial_web" here and "tutorial " on the phone test tell the
		// two tutorial screens apart.
		Assert.True(Drew("texture tutorial_web"));
		Assert.Equal(0, Count("outsideCar"));
		Assert.Equal(100, Count("staticCar_"));
		Assert.StartsWith("Car", Player.name);
		Vector3 spot = Mark.transform.position;
		// GetComponentsInChildren also returns carpositions' own transform, and Near allows 0.01
		// units.
		Assert.Contains(Find("carpositions").transform.GetComponentsInChildren<Transform>(), t => Near(t.position, spot));
		Click(400, 300);
		Wait(0.1f);
		Assert.Equal(135, Game.time);
		Assert.Equal(0, Game.score);
		Assert.Equal(100, Game.carlife);
		Assert.True(Game.isTimeOn);
		Assert.Same(Player, Find("targetArrow").transform.parent);
	}

	[Fact]
	public void PhonesChooseButtonsOrSensor()
	{
		Menu(RuntimePlatform.Android);
		Click(400, 220);
		Assert.True(Drew("texture tutorial "));
		// On the phone tutorial, x 515 picks the sensor, x 335 picks buttons and (400, 425)
		// starts; NewGame's default control of 335 is the buttons choice.
		Click(515, 310);
		Assert.Equal(Game.gameControlTypes.SENSOR, Game.control_type);
		Click(335, 310);
		Assert.Equal(Game.gameControlTypes.BUTTONS, Game.control_type);
		Click(400, 425);
		Assert.True(Drew("texture boton_up "));
	}

	[Fact]
	public void ParkingSwapsCarsAndLeavingThroughTheDoorBringsANewCar()
	{
		NewGame();
		// Finds which carpositions child holds the mark, so that the static car named after that
		// index can be checked after parking.
		int spotIndex = Enumerable.Range(0, Scene.Spots).First(i => Near(Find("carpositions").transform.GetChild(i).position, Mark.transform.position));
		Transform first = Player;
		Park(10);
		Wait(0.1f);
		Assert.True(Game.score > 0);
		Assert.True(Drew("texture good"));
		Assert.NotNull(Find("staticCar_" + spotIndex));
		Assert.Equal(100, Count("staticCar_"));
		// A destroyed object converts to false, so this shows the driven car was removed.
		Assert.False(first);
		Assert.Equal(new Color(0, 1, 0, 0.5f), Find("Puerta").renderer.material.color);
		Transform door = Find("carAtDoor").transform;
		// After the first car is parked, the mark moves onto the car waiting at the door.
		Assert.True(Near(door.position, Mark.transform.position));
		Transform second = Player;
		Park(5);
		Wait(2.1f);
		Assert.False(second);
		Assert.True(Near(door.position, Player.position));
		Assert.False(Near(door.position, Mark.transform.position));
		Assert.True(Game.isTimeOn);
	}

	[Fact]
	public void CoinsAppearEveryThreeSecondsAndGiveTheirBonus()
	{
		NewGame();
		Wait(2.9f);
		// No coin by 2.9 s, one by 3.2 s and two by 6.2 s. CoinsMade counts only names with an
		// underscore, which are the spawned copies.
		Assert.Empty(CoinsMade());
		Wait(0.3f);
		GameObject coin = CoinsMade().Single();
		Wait(3);
		Assert.Equal(2, CoinsMade().Length);
		CoinColision.coinType type = coin.GetComponent<CoinColision>().type;
		// Life is set to 50 and the clock is read first, so whichever type the coin is shows its
		// effect: a repair coin gives 50 + 25 = 75.
		Game.carlife = 50;
		float clock = Lot.timeCount;
		Player.position = coin.transform.position;
		Wait(0.1f);
		Assert.False(coin);
		Assert.True(Drew("texture extra_"));
		if (type == CoinColision.coinType.POINTS) Assert.Equal(1000, Mark.extraPoints);
		if (type == CoinColision.coinType.TIME) Assert.True(Lot.timeCount < clock);
		if (type == CoinColision.coinType.REPAIR) Assert.Equal(75, Game.carlife);
	}

	[Fact]
	public void CrashesWearTheCarUntilItBreaks()
	{
		NewGame();
		// Starts 4.5 units behind a parked car, moving +z at 3, so the car hits it within the half
		// second and drops from 100 to 70.
		Player.position = Host.SceneObjects().First(o => o.name.StartsWith("staticCar_")).transform.position - new Vector3(0, 0, 4.5f);
		Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
		Wait(0.5f);
		Assert.Equal(70, Game.carlife);
		Game.carlife = 40;
		Wait(0.1f);
		Assert.True(Player.FindChild("brokenEngine").particleEmitter.emit);
		Assert.True(Drew("texture damageBar 348 440 96 14"));
		Player.position = new Vector3(58, 0.5f, 40);
		// A yaw of 90 turns forward to +x, matching the velocity.
		Player.rotation = Quaternion.Euler(0, 90, 0);
		Player.GetComponent<Rigidbody>().velocity = new Vector3(8, 0, 0);
		Wait(0.2f);
		Assert.Equal(0, Game.carlife);
		Wait(1.6f);
		Assert.True(Drew("texture carisbroken"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void ClockWarnsHurriesAndRunsOut()
	{
		NewGame();
		Wait(1.1f);
		Assert.Equal(134, Game.time);
		// timeCount holds elapsed seconds (1.1 s gave 134 of 135), so 125.5 leaves under ten
		// seconds, which brings the hurry-up warning; the warning sound then plays once a second.
		Lot.timeCount = 125.5f;
		Wait(0.1f);
		Assert.True(Drew("texture hurry_up"));
		Out.Clear();
		Wait(2);
		Assert.Equal(2, Out.Count(l => l == "play timeUpWarning"));
		// 134.9 + 1.8 passes 135, so the clock reaches 0.
		Lot.timeCount = 134.9f;
		Wait(1.8f);
		Assert.Equal(0, Game.time);
		Assert.True(Drew("texture timeup"));
	}

	[Fact]
	public void PauseFreezesResumesMutesAndGoesToMenu()
	{
		NewGame();
		Click(810, 75);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Game.isTimeOn);
		Click(430, 220);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Game.isTimeOn);
		Click(745, 75);
		Assert.True(AudioListener.pause);
		Click(745, 75);
		Assert.False(AudioListener.pause);
		// Escape pauses, and (430, 300) leaves for the menu. The menu scene has 50 parked cars and
		// 4 passing ones, and no car named with the "Car" prefix remains.
		Escape();
		Click(430, 300);
		Wait(0.1f);
		Assert.Equal(0, Count("Car"));
		Assert.Equal(50, Count("staticCar_"));
		Assert.Equal(4, Count("outsideCar"));
		Assert.True(Drew("texture logo_menu"));
	}

	[Fact]
	public void ResultsShowScoreAndRetryOrLeave()
	{
		NewGame();
		Game.score = 1234;
		// Using up all 135 seconds ends the round, and the results screen draws the score label at
		// (462, 127).
		Lot.timeCount = 135;
		Wait(1.7f);
		Assert.True(Drew("label \"1234\" 462 127"));
		Click(420, 290);
		Assert.True(Said("url http://sponsor.example/"));
		Click(420, 200);
		Assert.True(Drew("texture tutorial_web"));
		Click(400, 300);
		// A broken car also ends the round, and Escape on the results screen returns to the menu.
		Game.carlife = 0;
		Wait(1.7f);
		Escape();
		Wait(0.1f);
		Assert.True(Drew("texture logo_menu"));
	}
}
