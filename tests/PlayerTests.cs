/*
 * Checks the player's saved state in User and the mission system, and the results and menu widgets
 * that show it. M reads a mission of the current level, C makes a car with the colour, type and
 * direction that mission rules look at, and Level clears all saved prefs before setting a level so
 * counts start at zero. Mission events go straight to MissionSystem's OnNearMiss and OnOverTake,
 * with ingameParams set by hand for the race's distance and time.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	static MissionSystem.Mission M(int i) { return MissionSystem.GetActualLevel().missions[i]; }

	static Car C(eCarColor color, eCarType type = eCarType.car, bool backward = false)
	{
		Car c = Scenes.Root<Car>("c", false);
		c.carColor = color;
		c.carType = type;
		c.isBackward = backward;
		return c;
	}

	static void Level(int n)
	{
		PlayerPrefs.DeleteAll();
		User.MissionLevel = n;
	}

	[Fact]
	public void UpgradePanelShowsTheSelectedBikeAndUpgradesAnOwnedOneForCash()
	{
		// Roadster is owned but the selected Hyper is not: its stats show, but the upgrade button
		// is hidden and the next-level bar is empty.
		User.PurchaseBike(eBike.Roadster, false);
		User.SelectedBike = (int)eBike.Hyper;
		UnityEngine.Random.InitState(1);
		Race();
		BikeController.Instance.Pause(true);
		Results();
		BikeUpgradeGUI ui = ((ResultsGUI)GUI2D.Instance.guis[(int)GUI2D.eID.results]).bikeUpgradeGUI;
		Assert.Contains("HYPER | 90 | $1,750 | 14 | $1,750 | 10 | $1,750", Shown);
		Assert.DoesNotContain("btn_upgradeBike", Shown);
		Assert.Equal(0, ui.pbSpeedScaler_next.localScale.x);

		User.SelectedBike = (int)eBike.Roadster;
		User.EarnCash(5000);
		Results();
		// The bar fractions equal the shown speed less 50 over 70: 64 gives 14/70 now, and 70, the
		// speed after the next level, gives 20/70.
		Assert.Contains("ROADSTER | 64 | $1,000 | 9 | $1,000 | 9 | $1,000", Shown);
		Assert.Equal(14 / 70f, ui.pbSpeedScaler.localScale.x, 3);
		Assert.Equal(20 / 70f, ui.pbSpeedScaler_next.localScale.x, 3);
		Assert.Equal(0.2f, ui.pbHandlingScaler.localScale.x, 3);
		Assert.Equal(4 / 15f, ui.pbFuelScaler.localScale.x, 3);
		// Level 1 costs $1,000, leaving 4000 of the 5000 earned; the text then shows 70 and the
		// next price, $4,000.
		Play.Tap("btn_upgradeBike_Speed");
		Assert.Equal(1, User.GetBikeLevel(eBike.Roadster, eUpgrade.speed));
		Assert.Equal(4000, User.Cash);
		Assert.Contains("ROADSTER | 70 | $4,000 | 9 | $1,000", Shown);
		Assert.Equal(20 / 70f, ui.pbSpeedScaler.localScale.x, 3);

		// Levels 2 to 4 cost 29000 together, as the cash comes back to 4000; at level 4 the speed
		// row shows its maxed text in place of a button while handling keeps its button.
		User.EarnCash(29000);
		User.PurchaseUpgrade(eBike.Roadster, 2, eUpgrade.speed);
		User.PurchaseUpgrade(eBike.Roadster, 3, eUpgrade.speed);
		Assert.False(ui.txt_upgradeBike_Speed_maxed.gameObject.activeSelf);
		Play.Tap("btn_upgradeBike_Speed");
		Assert.Equal(4, User.GetBikeLevel(eBike.Roadster, eUpgrade.speed));
		Assert.Equal(4000, User.Cash);
		Assert.Contains("ROADSTER | 88 |", Shown);
		Assert.True(ui.txt_upgradeBike_Speed_maxed.gameObject.activeSelf);
		Assert.False(ui.btn_upgradeBike_Speed.gameObject.activeSelf);
		Assert.True(ui.btn_upgradeBike_Handling.gameObject.activeSelf);
	}

	[Fact]
	public void MissionRowShowsProgressBeforeAndAfterTheMatchAndAnimatesIt()
	{
		// Two white near misses finish mission 1 ("Near miss 2 white cars") and one red overtake
		// leaves mission 0 at 1 of 3.
		MissionElement row = Scenes.Root<MissionElement>("row");
		Animation fx = row.gameObject.AddComponent<Animation>();
		MissionSystem.Mission m = M(0);
		MissionSystem.OnNearMiss(C(eCarColor.white));
		MissionSystem.OnNearMiss(C(eCarColor.white));
		MissionSystem.OnOverTake(C(eCarColor.red));
		MissionSystem.OnResetLastMatchData();

		row.SetToBeforeMatch(M(1), 1);
		Assert.True(row.goCompleted.activeSelf);
		Assert.False(row.goInProgress.activeSelf);
		row.SetToBeforeMatch(m, 0);
		Assert.True(row.goInProgress.activeSelf);
		Assert.False(row.goCompleted.activeSelf);
		Assert.Equal("Overtake 3 red cars", row.txt_title.text);
		Assert.Equal("1", row.txt_progress.text);
		Assert.Equal("3", row.txt_progress_max.text);
		Assert.Equal(1 / 3f, row.pb_progress.transform.localScale.x, 3);
		// Before the match the skip button is hidden and priced $1,000; after it the button shows
		// at $1,500.
		Assert.False(row.btn_skip.gameObject.activeSelf);
		Assert.Equal("$1,000", row.txt_skip_price.text);

		MissionSystem.OnOverTake(C(eCarColor.red));
		MissionSystem.OnOverTake(C(eCarColor.red));
		MissionSystem.OnRaceEnd();
		row.SetToAfterMatch(m, 1, false, false);
		Assert.True(row.btn_skip.gameObject.activeSelf);
		Assert.Equal("$1,500", row.txt_skip_price.text);
		// Animate(1, 3, 3) fills the bar from 1 to 3 of 3: half a second in it is between 0.4 and
		// 0.9 with skip hidden, and after 1.2 s it is full, reads 3 and skip is back.
		GUI2D.Instance.StartCoroutine(row.Animate(1, 3, 3));
		Play.Wait(0.5f);
		Assert.False(row.btn_skip.gameObject.activeSelf);
		Assert.InRange(row.pb_progress.transform.localScale.x, 0.4f, 0.9f);
		Play.Wait(0.7f);
		Assert.Equal(1, row.pb_progress.transform.localScale.x, 3);
		Assert.Equal("3", row.txt_progress.text);
		Assert.True(row.btn_skip.gameObject.activeSelf);
		Assert.False(fx.isPlaying);
		// A row completed in the match shows goCompleted and plays its Animation.
		row.SetToAfterMatch(m, 3, true, true);
		Assert.True(row.goCompleted.activeSelf);
		Assert.True(fx.isPlaying);
	}

	[Fact]
	public void PurchasesRefuseShortCashAndUpgradesPastTheLastLevel()
	{
		// Racer costs more than 12000 and is refused; Roadster leaves 2000, so it cost 10000.
		User.EarnCash(12000);
		Assert.False(User.PurchaseBike(eBike.Racer, true));
		Assert.True(User.PurchaseBike(eBike.Roadster, true));
		Assert.Equal(2000, User.Cash);
		Assert.Equal(1, User.GetBikesOwned());

		// Handling level 2 is refused before level 1 is bought, and level 5 lies past the last
		// level, refused even with a million in cash; only level 1's price is taken from 1002000.
		Assert.False(User.PurchaseUpgrade(eBike.Cruiser, 2, eUpgrade.handling));
		Assert.True(User.PurchaseUpgrade(eBike.Cruiser, 1, eUpgrade.handling));
		User.EarnCash(1000000);
		Assert.False(User.PurchaseUpgrade(eBike.Cruiser, 5, eUpgrade.handling));
		Assert.Equal(1, User.GetBikeLevel(eBike.Cruiser, eUpgrade.handling));
		Assert.Equal(1002000 - User.GetUpgradePrice(eBike.Cruiser, 1), User.Cash);
	}

	[Fact]
	public void LivesRechargeOverTimePremiumSpendsNoneAndBestsFollowTheMode()
	{
		// Full lives give no countdown; 7 is more than the six held and is refused, and spending 2
		// starts a 600-second recharge.
		Assert.Equal(0, User.GetRechargeCountdown());
		Assert.False(User.ConsumeLives(7));
		Assert.True(User.ConsumeLives(2));
		Assert.Equal(4, User.Lives);
		Assert.InRange(User.GetRechargeCountdown(), 595, 600);
		long t = long.Parse(PlayerPrefs.GetString("LivesTime", "0"));
		// Moving the saved start 15 minutes back restores one life for the first 10 minutes and
		// leaves about 300 seconds to the next.
		PlayerPrefs.SetString("LivesTime", (t - TimeSpan.FromMinutes(15).Ticks).ToString());
		Assert.Equal(5, User.Lives);
		Assert.InRange(User.GetRechargeCountdown(), 295, 300);
		// Spending another life below full keeps the running countdown instead of restarting it.
		Assert.True(User.ConsumeLives(1));
		Assert.InRange(User.GetRechargeCountdown(), 295, 300);
		// With premium, spending six lives succeeds and leaves the count at 4.
		User.HasPremiumIAP = true;
		Assert.True(User.ConsumeLives(6));
		Assert.Equal(4, User.Lives);

		// BestScore reads the one-way best in Normal mode and the two-way best in Reverse.
		User.BestScoreOneWay = 100;
		User.BestScoreTwoWay = 200;
		Assert.Equal(100, User.BestScore);
		User.GameMode = eGameMode.Reverse;
		Assert.Equal(200, User.BestScore);
	}

	[Fact]
	public void MissionsCountOnlyMatchingCarsInsideTheirLimits()
	{
		// None of these count for "Overtake 3 red cars": a near miss, a white car and a backward
		// red car.
		MissionSystem.OnNearMiss(C(eCarColor.red));
		MissionSystem.OnOverTake(C(eCarColor.white));
		MissionSystem.OnOverTake(C(eCarColor.red, backward: true));
		Assert.Equal("0/3", MissionSystem.ToStringParamProgress(0));
		Assert.Equal("0/2", MissionSystem.ToStringParamProgress(1));
		// OnOverTake returns the missions it has just finished: none on the first red car, exactly
		// mission 0 on the third, and the count stays 3/3 after a fourth.
		Assert.Empty(MissionSystem.OnOverTake(C(eCarColor.red)));
		MissionSystem.OnOverTake(C(eCarColor.red));
		Assert.Same(M(0), Assert.Single(MissionSystem.OnOverTake(C(eCarColor.red))));
		MissionSystem.OnOverTake(C(eCarColor.red));
		Assert.Equal("3/3", MissionSystem.ToStringParamProgress(0));
		Assert.Equal("Near miss 2 white cars", M(1).ToString());

		Level(2);
		Assert.Equal("Overtake 5 grey cars between 1.0 and 3.0 mi", M(1).ToString());
		Assert.Equal("Overtake 2 buses", M(2).ToString());
		// Distance 500 is below the 1.0 mi window (1000), so that grey car is not counted; at 2000
		// a grey bus counts both for the grey window and for the buses.
		MissionSystem.ingameParams = new MissionSystem.IngameParams { distance = 500 };
		MissionSystem.OnOverTake(C(eCarColor.grey));
		MissionSystem.ingameParams.distance = 2000;
		MissionSystem.OnOverTake(C(eCarColor.grey, eCarType.bus));
		Assert.Equal("1/5", MissionSystem.ToStringParamProgress(1));
		Assert.Equal("1/2", MissionSystem.ToStringParamProgress(2));

		Level(3);
		Assert.Equal("Near miss 5 red cars in 60 seconds", M(1).ToString());
		// Time 61 is past the 60-second limit; at 30 a red police car counts for the red near
		// misses but leaves mission 0 at 0/3.
		MissionSystem.ingameParams.time = 61;
		MissionSystem.OnNearMiss(C(eCarColor.red));
		MissionSystem.ingameParams.time = 30;
		MissionSystem.OnNearMiss(C(eCarColor.red, eCarType.policecar));
		Assert.Equal("1/5", MissionSystem.ToStringParamProgress(1));
		Assert.Equal("0/3", MissionSystem.ToStringParamProgress(0));

		Level(5);
		Assert.Equal("Near miss 5 white cars on the oncoming lane", M(0).ToString());
		// Of a forward and a backward white car only one counts toward the oncoming-lane mission.
		MissionSystem.OnNearMiss(C(eCarColor.white));
		MissionSystem.OnNearMiss(C(eCarColor.white, backward: true));
		Assert.Equal("1/5", MissionSystem.ToStringParamProgress(0));
	}

	[Fact]
	public void MissionsFinishedBeforeTheMatchAndTheTopBarAnimatesTheLevelBar()
	{
		Transform bar = GUI2D.Instance.topBar.pb_level.transform;
		// At level 2, two blue near misses and two red bus overtakes finish only "Overtake 2
		// buses", so the top bar shows 3 (MissionLevel plus one) with a third of its bar.
		User.MissionLevel = 2;
		Assert.Equal("Near miss 5 blue cars in one race", M(0).ToString());
		for (int i = 0; i < 2; i++)
		{
			MissionSystem.OnNearMiss(C(eCarColor.blue));
			MissionSystem.OnOverTake(C(eCarColor.red, eCarType.bus));
		}
		Play.Wait(1.6f);
		Assert.Contains("$0 | 3", Shown);
		Assert.Equal(1 / 3f, bar.localScale.x, 3);

		MissionSystem.OnResetLastMatchData();
		// IsMissionFinishedBeforeMatch(level, index) holds for the done bus mission and for a
		// lower level's mission, not for the unfinished mission 0 or a higher level.
		Assert.True(MissionSystem.IsMissionFinishedBeforeMatch(2, 2));
		Assert.False(MissionSystem.IsMissionFinishedBeforeMatch(2, 0));
		Assert.True(MissionSystem.IsMissionFinishedBeforeMatch(1, 0));
		Assert.False(MissionSystem.IsMissionFinishedBeforeMatch(3, 2));

		// A grown progress animates for the whole second.
		MissionSystem.ingameParams.distance = 2000;
		// Five more blue near misses (seven in all) and five grey overtakes at distance 2000
		// finish the other two missions; the loop waits at most 30 steps for the bar to start
		// growing from 1/3.
		for (int i = 0; i < 5; i++)
		{
			MissionSystem.OnNearMiss(C(eCarColor.blue));
			MissionSystem.OnOverTake(C(eCarColor.grey));
		}
		for (int i = 0; i < 30 && bar.localScale.x < 0.34f; i++)
			Play.Wait(Play.Step);
		// 0.75 s into the one-second fill the bar is between 0.7 and 0.95, and it is full after
		// 1.2 s.
		Play.Wait(0.75f);
		Assert.InRange(bar.localScale.x, 0.7f, 0.95f);
		Play.Wait(0.45f);
		Assert.Equal(1, bar.localScale.x, 3);
		// A level up drops the bar at once.
		MissionSystem.OnRaceEnd();
		Play.Wait(0.6f);
		// The level then reads 4 and the bar is empty 0.6 s later.
		Assert.Contains("$0 | 4", Shown);
		Assert.Equal(0, bar.localScale.x);
	}
}
