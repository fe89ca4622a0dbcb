using UnityEngine;
using Xunit;
using static Play;

// The rules that the features rest on: parking, scoring, crashes, coins, the clock and Escape.
public class RuleTests
{
	// Spots turned as the car at the door (180) take forward parking only; others accept reversing.
	[Theory]
	[InlineData(180, 10, 0, 0, true)]
	[InlineData(180, 0, 0, 0, true)]
	[InlineData(180, 10, 1, 0, false)]
	[InlineData(180, 10, 0, 2.6f, false)]
	[InlineData(180, 170, 0, 0, false)]
	[InlineData(0, 170, 0, 0, true)]
	[InlineData(0, 30, 0, 0, false)]
	public void ParkingNeedsStopNearAndAnAcceptedAngle(float spotYaw, float angle, float speed, float off, bool parks)
	{
		NewGame();
		Mark.transform.rotation = Quaternion.Euler(0, spotYaw, 0);
		Park(angle, speed, off);
		Assert.Equal(parks, Game.score > 0);
	}

	[Theory]
	[InlineData(100, 10, 0, "good")]
	[InlineData(100, 10, 700, "very_good")]
	[InlineData(100, 10, 1200, "excellent")]
	[InlineData(100, 10, 1700, "perfect")]
	[InlineData(100, 341, 700, "good")]
	[InlineData(1, 0.5f, 0, "good")]
	public void CelebrationFollowsLifeAngleAndPointCoins(int life, float angle, int extra, string celebration)
	{
		NewGame();
		Mark.transform.rotation = Quaternion.Euler(0, 180, 0);
		Mark.extraPoints = extra;
		Game.carlife = life;
		Park(angle);
		Wait(0.5f);
		Assert.True(Drew("texture " + celebration + " "));
		Assert.Equal(0, Mark.extraPoints);
		// The lowest tier is raised to 500 points.
		if (life == 1) Assert.Equal(500, Game.score);
	}

	[Fact]
	public void BonusTimeWindsTheClockBackButNotPastFull()
	{
		NewGame();
		Lot.timeCount = 20;
		Park(10);
		Assert.Equal(14, Lot.timeCount, 1);
		Lot.timeCount = 3;
		Park(5);
		Assert.Equal(0, Lot.timeCount);
	}

	// Wall hits scale with speed and bounce back; parked cars cost 10 to 70 and stop the car;
	// life after a crash is at most 75, and a broken car halts; a car barely moving costs nothing.
	[Theory]
	[InlineData("Walls", 5, 0, 0)]
	[InlineData("Walls", 1, 75, -1)]
	[InlineData("staticCar", 1, 75, 0)]
	[InlineData("staticCar", 10, 30, 0)]
	[InlineData("Walls", 0.05f, 100, 1)]
	public void CrashCostsLifeAndThrowsTheCar(string tag, float speed, int life, int direction)
	{
		NewGame();
		Box(tag, Player.position + Player.forward * 4.25f, new Vector3(2, 1, 4));
		Player.GetComponent<Rigidbody>().velocity = Player.forward * speed;
		Wait(0.2f);
		Assert.Equal(life, Game.carlife);
		Assert.Equal(direction, System.Math.Sign(Vector3.Dot(Player.GetComponent<Rigidbody>().velocity, Player.forward)));
	}

	[Theory]
	[InlineData(1, 50)]
	[InlineData(2, 50)]
	[InlineData(3, 50)]
	[InlineData(3, 90)]
	public void CoinsGivePointsTimeOrRepairUpTo100(int coin, int life)
	{
		NewGame();
		Game.carlife = life;
		Lot.timeCount = 30;
		GameObject made = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Coin" + coin));
		made.name = "coin" + coin + "_0";
		made.transform.position = Player.position;
		Wait(0.1f);
		Assert.Equal(coin == 1 ? 1000 : 0, Mark.extraPoints);
		Assert.Equal(coin == 2 ? 20 : 30, Lot.timeCount, 0);
		Assert.Equal(coin == 3 ? System.Math.Min(life + 25, 100) : life, Game.carlife);
		Assert.False(made);
	}

	[Fact]
	public void EscapeClosesCreditsPausesPlayAndLeavesPause()
	{
		Menu();
		Click(400, 385);
		Escape();
		Assert.True(Drew("texture logo_menu"));
		Click(400, 220);
		Escape();
		Assert.True(Drew("texture tutorial_web"));
		Click(400, 300);
		Escape();
		Assert.True(Drew("texture pausedDialog"));
		Escape();
		Assert.True(Drew("texture logo_menu"));
		Assert.Equal(1, Time.timeScale);
	}
}
