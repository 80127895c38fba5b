/*
 * Plays whole races in the game scene through Play's clock, taps, holds and tilts, and checks the
 * bike, traffic, HUD, cameras, missions, revives and results. Put is the main tool: it pauses the
 * road generator so traffic stays where placed, puts the first cars at given offsets from the bike
 * and sends the rest far ahead, giving an empty road when called with no spots. Crash uses it to
 * place a car five ahead in the bike's lane and waits a second for the hit, and Arrow reads
 * whether a car's arrow child is active.
 */
using System.Collections.Generic;
using Services;
using UnityEngine;
using Xunit;

public class RaceTests : SceneTest
{
	static BikeController Bike { get { return BikeController.Instance; } }
	static HUD Hud { get { return (HUD)GUI2D.Instance.guis[(int)GUI2D.eID.hud]; } }
	static ResultsGUI ResultsScreen { get { return (ResultsGUI)GUI2D.Instance.guis[(int)GUI2D.eID.results]; } }
	static float Z { get { return Bike.transform.position.z; } }

	// Freezes the traffic and sets its first cars at these (x, distance ahead) spots, the rest far away.
	static List<Car> Put(params float[] xz)
	{
		RoadGenerator.Instance.Pause(true);
		List<Car> cars = RoadGenerator.Instance.cars;
		for (int i = 0; i < cars.Count; i++)
			cars[i].transform.position = 2 * i < xz.Length ? new Vector3(xz[2 * i], 0, Z + xz[2 * i + 1]) : Vector3.forward * 1e5f;
		return cars;
	}

	static void Crash()
	{
		Put(Bike.transform.position.x, 5);
		Play.Wait(1);
	}

	static bool Arrow(Car c)
	{
		return c.transform.FindChild("Arrow(Clone)").gameObject.activeSelf;
	}

	[Fact]
	public void HudPicksTheControlsDrivesShowsTheRaceAndPauses()
	{
		// The first race waits on the control choice with timeScale 0 and the bike paused;
		// choosing tilt sets timeScale back to 1.
		Play.Scene("game");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Bike.isPaused);
		Play.Key();
		Play.Tap("btn_controlTilt");
		Play.Tap("btn_selectControl");
		Assert.Equal(eControlType.Tilt, User.ControlType);
		Assert.Equal(1, Time.timeScale);
		Put();
		// A full left tilt for half a second moves the bike left of centre, and tilt mode shows no
		// turn buttons.
		Play.Tilt(-1, 0.5f);
		Assert.True(Bike.transform.position.x < 0);
		Assert.DoesNotContain("btnTurnLeft", Shown);

		User.ControlType = eControlType.TouchTwoSides;
		Race();
		Put();
		// With two-side touch, holding left for a second moves the bike more than 2 left; four
		// seconds of nitro then show the score, a distance under a mile, a x3 multiplier, the
		// wheelie bonus and the level-1 mission rows.
		Play.Hold("btnTurnLeft", 1);
		Assert.True(Bike.transform.position.x < -2);
		Play.Hold("btnNitro", 4);
		Assert.Matches(@"\[HUD\] [1-9][\d,]* \| 0\.\d mi \| x3 \| HIGH SPEED WHEELIE\s+\| 60 \| RED CAR OVERTAKES \| 0/3 \| WHITE CAR NEAR MISSES \| 0/2", Shown);
		float v = Bike.currentSpeed;
		// One second of braking must shed more than 15 of the speed.
		Play.Hold("btnBrake", 1);
		Assert.True(Bike.currentSpeed < v - 15);

		// Pause logs its missing screen, pauses the bike and closes the HUD.
		Assert.Contains("no pause screen", Log(() => Play.Tap("btnPause")));
		Assert.True(Bike.isPaused);
		Assert.DoesNotContain("[HUD]", Shown);
	}

	[Fact]
	public void FuelGaugeFollowsTheTankWarnsAndAnEmptyTankEndsTheRace()
	{
		Race();
		Put();
		HUD_Fuel f = GameLogic.Instance.hudFuel;
		Material m = f.rend_pb_fuel.material;
		float last = 0;
		bool on = false, off = false;
		// Runs up to 9000 steps until the out-of-fuel warning shows; the gauge's _Alpha, the share
		// of the tank used, may only grow.
		for (int i = 0; i < 9000 && !f.fuel_out_warning.activeSelf; i++)
		{
			Play.Wait(Play.Step);
			float a = m.GetFloat("_Alpha");
			Assert.True(a >= last);
			last = a;
			// Below 10 of 180 the warning blinks (seen on above 7).
			if (a > 1 - 10 / 180f)
			{
				// 1 - 10/180 is about 0.944 and 1 - 7/180 about 0.961; the warning must be seen
				// both on and off in this band, so it blinks, and never shows with more than 10
				// left.
				on |= f.fuel_low_warning.activeSelf && a < 1 - 7 / 180f;
				off |= !f.fuel_low_warning.activeSelf;
			}
			else
				Assert.False(f.fuel_low_warning.activeSelf);
		}
		Assert.True(on && off);
		// The tank ends fully used; half a second later the results show and the play is counted.
		Assert.Equal(1, last);
		Play.Wait(0.5f);
		Assert.Contains("[ResultsGUI]", Shown);
		Assert.Equal(1, User.PlayCount);
	}

	[Fact]
	public void ResultsShowTheRaceAndBestsAndPlayLeadsPastTheTutorialToTheModeSelect()
	{
		// A new race clears a doubled-cash flag left from before, and the GameServices bests are
		// emptied so this race's score is the one reported.
		ResultsGUI.isCashDoubled = true;
		GameServices.bestScores.Clear();
		Race();
		Assert.False(ResultsGUI.isCashDoubled);
		Play.Wait(2);
		Crash();
		GameLogic.ResultData r = GameLogic.Instance.resultData;
		Assert.True(r.score > 0);
		// Cash is a tenth of the score by integer division, so 1234 points pay 123.
		Assert.Equal(r.score / 10, r.cash);
		Assert.Equal(r.cash, User.Cash);
		Assert.Equal(r.score, User.BestScoreOneWay);
		Assert.Equal(r.distance, User.BestDistance);
		Assert.Equal(r.score, GameServices.bestScores["OneWayScore"]);
		Assert.Equal(r.distance, GameServices.bestScores["OneWayDistance"]);
		Assert.True(ResultsScreen.go_best_score.activeSelf && ResultsScreen.go_best_distance.activeSelf);
		// The results show distance over 1000 with one decimal as miles, so 1530 reads "1.5 mi".
		string s = Util.FormatCash(r.score), d = (r.distance / 1000f).ToString("F1") + " mi";
		Assert.Contains("[ResultsGUI] " + s + " | " + d + " | $" + Util.FormatCash(r.cash) + " | " + s + " | " + d, Shown);

		// The first play after a race shows the bike-upgrade tutorial; dismissing it lets play
		// reach the mode select, whose back loads level 1 and the first-bike screen.
		Play.Tap("btn_play");
		Assert.Contains("btnBikeUpgradeTutorial", Shown);
		Play.Tap("btnBikeUpgradeTutorial");
		Play.Tap("btn_play");
		Assert.Contains("[GameModeSelectorGUI]", Shown);
		Play.Tap("btn_back");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("[StartBikeSelectGUI]", Shown);
	}

	[Fact]
	public void ChaseCameraFollowsTheBikeWidensWithSpeedAndIsOffInTheRidersView()
	{
		Race();
		Put();
		Play.Wait(6);
		// After six seconds of riding the chase camera sits 8.5 to 9 behind the bike with a 36 to
		// 37 field of view and blur 0.444, and the helmet is hidden; four seconds of braking
		// narrow the view to about 30.
		Assert.InRange(Camera.main.transform.position.z - Z, -9, -8.5f);
		Assert.InRange(Camera.main.fieldOfView, 36, 37);
		Assert.Equal(0.444f, Camera.main.GetComponent<ZZPostEffect>().material.GetFloat("_BlurIntensity"), 2);
		Assert.False(Hud.helmet.gameObject.activeSelf);
		Play.Hold("btnBrake", 4);
		Assert.InRange(Camera.main.fieldOfView, 30, 30.5f);
		// A fixed shot stays where it was set while the bike rides on.
		float z = Z;
		CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(1, 3, z + 20), Vector3.zero, 50);
		Play.Wait(1);
		// The bike moves more than 1 in the second while the camera stays at z + 20.
		Assert.True(Z > z + 1);
		Assert.Equal(z + 20, Camera.main.transform.position.z, 3);

		// CameraMode 0 is the rider's view: the chase logic is off, the camera keeps the bike's z,
		// the view is fixed at 40 and the helmet shows.
		User.CameraMode = 0;
		Race();
		Play.Wait(2);
		Assert.False(CameraLogic.Instance.enabled);
		Assert.Equal(Z, Camera.main.transform.position.z, 3);
		Assert.Equal(40, Camera.main.fieldOfView);
		Assert.True(Hud.helmet.gameObject.activeSelf);
	}

	[Fact]
	public void MenuCameraCirclesTheBikeAtItsDistanceAndHeight()
	{
		Transform cam = Camera.main.transform, bike = cam.GetComponent<CamRotate>().target;
		Vector3 p = cam.position;
		Play.Wait(1);
		// In one second the camera moves more than 1 yet stays 2 high and 3 from the bike measured
		// flat, facing it to within a dot of 0.999.
		Vector3 d = bike.position - cam.position;
		Assert.True((cam.position - p).magnitude > 1);
		Assert.Equal(2, cam.position.y, 3);
		Assert.Equal(3, new Vector3(d.x, 0, d.z).magnitude, 3);
		Assert.True(Vector3.Dot(cam.forward, d.normalized) > 0.999f);
	}

	[Fact]
	public void OverlayFillsTheViewHeightKeepingItsAspect()
	{
		Transform quad = GameObject.Find("overlay").transform;
		Camera.main.fieldOfView = 60;
		Play.Wait(0.1f);
		// With a 60 degree view, h = 2 tan 30° ≈ 1.1547, the view's height at unit distance; the
		// width keeps 16:9, about 2.0528.
		float h = 2 * Mathf.Tan(30 * Mathf.Deg2Rad);
		Assert.Equal(h, quad.localScale.y, 4);
		Assert.Equal(h * 16 / 9, quad.localScale.x, 4);
	}

	[Fact]
	public void SkyBumpMapScrollsBySpeedTimesTime()
	{
		Material m = GameObject.Find("sky").GetComponent<MaterialOffset>().mat;
		Vector2 o = m.GetTextureOffset("_BumpMap");
		// Both offsets grow by 1 over one second.
		Play.Wait(1);
		Assert.Equal(o.x + 1, m.GetTextureOffset("_BumpMap").x, 3);
		Assert.Equal(o.y + 1, m.GetTextureOffset("_BumpMap").y, 3);
	}

	[Fact]
	public void PodiumsShowTheHighOrTheLowOne()
	{
		GameObject[] p = Podiums.Instance.podiums;
		// SetHigh(true) shows only the first podium, false only the second.
		Podiums.Instance.SetHigh(true);
		Assert.True(p[0].activeSelf && !p[1].activeSelf);
		Podiums.Instance.SetHigh(false);
		Assert.True(!p[0].activeSelf && p[1].activeSelf);
	}

	[Fact]
	public void CarsDriveTheirWayTurnWheelsAndAreReArmedWithLightsAndArrowOnReuse()
	{
		// In Reverse mode with seed 3 the test picks a backward and a forward car more than 60
		// ahead.
		User.GameMode = eGameMode.Reverse;
		User.MissionLevel = 2;
		UnityEngine.Random.InitState(3);
		Race();
		Car b = RoadGenerator.Instance.cars.Find(c => c.isBackward && c.transform.position.z > Z + 60);
		Car f = RoadGenerator.Instance.cars.Find(c => !c.isBackward && c.transform.position.z > Z + 60);
		float bz = b.transform.position.z, fz = f.transform.position.z, w = f.wheels[0].localEulerAngles.x;
		Play.Wait(0.2f);
		// Backward cars drive on the left and lose z at their currentSpeed while forward ones gain
		// it: at speed 20 each moves 4 in 0.2 s. Wheels spin and the first flare is off.
		Assert.True(b.transform.position.x < 0);
		Assert.Equal(bz - b.currentSpeed * 0.2f, b.transform.position.z, 2);
		Assert.Equal(fz + f.currentSpeed * 0.2f, f.transform.position.z, 2);
		Assert.NotEqual(w, f.wheels[0].localEulerAngles.x);
		Assert.False(f.flares[0].activeSelf);

		// A grey car counts for "overtake 5 grey cars between 1000 and 3000" only, not for the buses after it.
		User.GameMode = eGameMode.Normal;
		// f is recycled by moving it 100 behind: within 0.1 s it is ahead again with its near-miss
		// trigger back on, wasOverTaken cleared and, on this TropicalStorm level, its flares on.
		RoadGenerator.Instance.levelData.LevelType = eLevel.TropicalStorm;
		f.carType = eCarType.car;
		f.carColor = eCarColor.grey;
		f.nearmiss.SetActive(false);
		f.wasOverTaken = true;
		f.transform.position = Vector3.back * 100;
		Play.Wait(0.1f);
		Assert.True(f.transform.position.z > Z);
		Assert.True(f.nearmiss.activeSelf && !f.wasOverTaken && f.flares[0].activeSelf);
		Assert.False(Arrow(f));
	}

	[Fact]
	public void CockpitNeedlesFollowSpeedAndTheBarFollowsSteering()
	{
		Race();
		Put();
		CockPit1 c = (CockPit1)Bike.cockPit;
		Play.Wait(6);
		// Full speed shows the Scooter's 50 of 120 and the top of the rev band.
		Assert.Equal(320 - 280 * 50 / 120f, c.kmhPin.localEulerAngles.z, 1);
		Assert.Equal(40, c.rpmPin.localEulerAngles.z, 0);
		// The cockpit bar's yaw is 0 when straight and 330 (−30) after half a second of steering
		// left.
		Assert.Equal(0, c.wheel.localEulerAngles.y, 1);
		Play.Hold("btnTurnLeft", 0.5f);
		Assert.Equal(330, c.wheel.localEulerAngles.y, 1);
	}

	[Fact]
	public void ARaceFromTheMenuSpendsFuelPaysDoubleCashCountsThePlayAndKeepsHigherBests()
	{
		// From the menu, the first-bike choice and the mode select lead to a race that spends one
		// of six lives.
		User.HasDoubleCashIAP = true;
		User.BestScoreOneWay = User.BestDistance = 99999;
		Play.Tap("btn_select");
		Play.Open("gm_select");
		Play.Tap("btn_play");
		Assert.Equal(5, User.Lives);
		Play.Tap("btn_selectControl");
		Play.Wait(3);
		Crash();
		GameLogic.ResultData r = GameLogic.Instance.resultData;
		Assert.True(r.score > 0);
		// Double cash pays score / 10 × 2, so 1234 points pay 246; the 99999 bests are kept and no
		// best label shows.
		Assert.Equal(r.score / 10 * 2, User.Cash);
		Assert.Equal(1, User.PlayCount);
		Assert.Equal(99999, User.BestScoreOneWay);
		Assert.Equal(99999, User.BestDistance);
		Assert.False(ResultsScreen.go_best_score.activeSelf || ResultsScreen.go_best_distance.activeSelf);
		Assert.Contains("$" + Util.FormatCash(User.Cash), Shown);
	}

	[Fact]
	public void NearMissesCountOncePerCarRaiseTheComboAndFinishedMissionsRaiseTheLevel()
	{
		Race();
		// Two white cars passed close, three red ones passed wide (level 1: overtake 3 red, near miss 2 white).
		List<Car> cars = Put(2.6f, 6, 2.6f, 12, -2, 4, -2, 8, -2, 12);
		for (int i = 0; i < 5; i++)
			cars[i].carColor = i < 2 ? eCarColor.white : eCarColor.red;
		// After two seconds the combo reads x2 and both first-level missions are finished.
		Play.Wait(2);
		Assert.Equal("x2", Hud.txt_comboMul.text);
		Assert.Contains("Overtake 3 red cars", Shown);
		Assert.True(MissionSystem.IsMissionFinished(0) && MissionSystem.IsMissionFinished(1));
		// Putting the first white car close again leaves the combo at x2, so each car counts once;
		// three seconds later the combo is hidden.
		Put(2.6f, 6);
		Play.Wait(1);
		Assert.Equal("x2", Hud.txt_comboMul.text);
		Play.Wait(3);
		Assert.False(Hud.goCombo.activeSelf);
		// The crash ends the race and, with both missions done, raises MissionLevel to 1, whose
		// first mission starts at 0/5.
		Crash();
		Assert.Equal(1, User.MissionLevel);
		Assert.Equal("0/5", MissionSystem.ToStringParamProgress(0));
	}

	[Fact]
	public void OnlySameWayCarsAreOvertakenAndAFinishedMissionNoLongerHidesTheArrow()
	{
		User.GameMode = eGameMode.Reverse;
		User.MissionLevel = 2;
		Race();
		// Two blue buses going opposite ways, one 6 ahead at x -2 and one 8 ahead at x 3, give one
		// blue near miss and one bus overtake.
		List<Car> cars = Put(-2, 6, 3, 8);
		foreach (Car c in cars)
		{
			c.carType = eCarType.bus;
			c.carColor = eCarColor.blue;
		}
		cars[0].isBackward = true;
		cars[1].isBackward = false;
		Play.Wait(2);
		Assert.Contains("BLUE CAR NEAR MISSES | 1/5", Shown);
		Assert.Contains("BUS OVERTAKES | 1/2", Shown);
		// Turned to the same way and placed again, the first bus finishes "Overtake 2 buses";
		// steering left then shows the oncoming-traffic label.
		cars[0].isBackward = false;
		Put(-2, 6);
		Play.Wait(1.5f);
		Assert.Contains("Overtake 2 buses", Shown);
		Play.Hold("btnTurnLeft", 1);
		Assert.Contains("ONCOMING TR.", Shown);

		// A blue car counts for the windowless "near miss 5 blue cars"; the grey-car window after it is not its own.
		RoadGenerator.Instance.Pause(false);
		cars[1].carType = eCarType.car;
		cars[1].carColor = eCarColor.blue;
		cars[1].transform.position = Vector3.back * 100;
		Play.Wait(0.1f);
		// The recycled car is placed less than 1000 ahead with its arrow shown.
		Assert.True(cars[1].transform.position.z < 1000 && Arrow(cars[1]));
		Crash();
		// The Reverse race sets only the two-way best.
		Assert.True(User.BestScoreTwoWay > 0 && User.BestScoreOneWay == 0);
		// The one-race blue near misses start again; the buses stay done.
		Assert.Equal("0/5", MissionSystem.ToStringParamProgress(0));
		Assert.True(MissionSystem.IsMissionFinished(2));
	}

	[Fact]
	public void RevivesForVideoOrCashClearTheRoadAndFillTheTankButAnUnansweredOfferEndsTheRace()
	{
		// At five plays, after 20 seconds of riding with fuel used, a crash pauses the bike with
		// revive offers.
		User.PlayCount = 5;
		Race();
		Put();
		Play.Wait(20);
		HUD_Fuel f = GameLogic.Instance.hudFuel;
		Assert.True(f.rend_pb_fuel.material.GetFloat("_Alpha") > 0.1f);
		List<Car> cars = Put(Bike.transform.position.x, 5, -3, -10);
		Play.Wait(1);
		Assert.True(Bike.isPaused);
		// The video revive unpauses, refills the tank (alpha below 0.01), shows the fuel-added
		// mark, keeps every car at least 30 from the bike and lets it ride on with the HUD back.
		Play.Tap("btnReviveVideo");
		Assert.False(Bike.isPaused);
		Assert.True(f.rend_pb_fuel.material.GetFloat("_Alpha") < 0.01f);
		Assert.True(f.fuel_added.activeSelf);
		Assert.True(cars.TrueForAll(c => Mathf.Abs(c.transform.position.z - Z) >= 30));
		float z = Z;
		Play.Wait(1);
		Assert.True(Z > z);
		Assert.Contains("btnPause", Shown);

		// Without a video the cash revive costs $500, leaving 100 of 600.
		AdNetwork.videoReady = false;
		User.Cash = 600;
		Crash();
		Assert.Contains("$500", Shown);
		Play.Tap("btnReviveCash");
		Assert.Equal(100, User.Cash);
		Assert.False(Bike.isPaused);

		// An offer left unanswered for five seconds ends the race: the results show, the play is
		// counted and the race's cash is added to the 600.
		User.Cash = 600;
		Crash();
		Assert.Contains("btnReviveCash", Shown);
		Play.Wait(5);
		Assert.Contains("[ResultsGUI]", Shown);
		Assert.Equal(6, User.PlayCount);
		Assert.Equal(600 + GameLogic.Instance.resultData.cash, User.Cash);
	}
}
