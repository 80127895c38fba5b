/*
 * Everything follows the bike's z position. Update turns each frame's step since lastZ into score
 * and the elapsed time into fuel drain, and writes time and distance into
 * MissionSystem.ingameParams, which mission distance windows and time limits read. OnNearMiss and
 * OnOverTake add score and pass the car to MissionSystem, and the HUD shows the missions that this
 * completed. Only EndRace sets running to false; it waits on the HUD's revive coroutine, then
 * either resumes or pays out and opens the results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a race: time, distance, score, combo, fuel and missions each frame; a crash or an empty
/// tank pauses it for the revive offer, and without a revive it ends with the results.
/// </summary>
public class GameLogic : MonoBehaviour
{
	public class ResultData
	{
		public int score;
		public int distance;
		public int cash;
	}

	public static GameLogic Instance;
	public static int PossibleAdCount;
	/// <summary>
	/// EndRace clears this before it waits for the revive offer; true afterwards means the race
	/// goes on.
	/// </summary>
	public static bool wasRevived;

	public HUD_Fuel hudFuel;
	public ResultData resultData = new ResultData();

	/// <summary>
	/// The tank is the same for every bike; Update drains 180 / fuelTime units per second, so a
	/// full tank empties in fuelTime seconds.
	/// </summary>
	const float FullTank = 180;
	const float ComboTime = 3;
	const float ReviveClearRange = 30;

	HUD hud;
	bool running;
	float startZ;
	float lastZ;
	float score;
	float fuel = FullTank;
	float fuelTime;
	float comboT;
	int comboMult;
	int nearMisses;
	float wheelieTime;
	float onComingTime;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		ResultsGUI.isCashDoubled = false;
		MissionSystem.ingameParams = new MissionSystem.IngameParams();

		// A full tank lasts 60 s plus 4 s per point of the Fuel stat, read at the brake level as
		// the upgrade panel does.
		BikeData bd = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
		// Example: a Fuel stat of 5 gives 60 + 20 = 80 s, a drain of 180 / 80 = 2.25 units per
		// second.
		fuelTime = 60 + bd.Fuel[User.GetBikeLevel(bd.BikeType, eUpgrade.brake)] * 4;
		startZ = lastZ = BikeController.Instance.transform.position.z;

		hud = (HUD)GUI2D.Instance.guis[(int)GUI2D.eID.hud];
		GUI2D.Instance.OpenGUI(GUI2D.eID.hud);
		hudFuel.Refresh(fuel);
		SoundManager.Instance.PlayMusic(false);
		SoundManager.Instance.PlayAmbient(RoadGenerator.Instance.levelData.LevelType == eLevel.TropicalStorm ? SoundManager.eAmbientType.Tropical_Storm : SoundManager.eAmbientType.Desert);

		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("Mode", User.GameMode.ToString());
		data.Add("Bike", bd.Name);
		PluginManager.analytics.TrackEvent(eEvent.Play, data);
		running = true;
	}

	void Update()
	{
		BikeController bike = BikeController.Instance;
		// While the bike is paused or the race is over, nothing advances, including the combo
		// timer and fuel.
		if(!running || bike.isPaused)
			return;

		float dt = Time.deltaTime;
		Vector3 p = bike.transform.position;
		MissionSystem.ingameParams.time += dt;
		MissionSystem.ingameParams.distance = p.z - startZ;

		wheelieTime = bike.isWheelie ? wheelieTime + dt : 0;
		onComingTime = (User.GameMode == eGameMode.Reverse && p.x < 0) ? onComingTime + dt : 0;
		// The combo window is 3 s from the last near miss; once it runs out, the multiplier drops
		// back to 0.
		comboT = Mathf.Max(0, comboT - dt);
		if(comboT <= 0)
			comboMult = 0;

		// Speed gives x1..x2, a wheelie and the oncoming side one more each; each combo step adds half.
		float scoreMult = 1 + bike.currentSpeed / bike.maxSpeed + (wheelieTime > 0 ? 1 : 0) + (onComingTime > 0 ? 1 : 0);
		// Example: at full speed in a wheelie (x3) with comboMult 2 (x2), moving 10 units adds 60.
		score += (p.z - lastZ) * scoreMult * (1 + comboMult * 0.5f);
		lastZ = p.z;
		fuel = Mathf.Max(0, fuel - FullTank / fuelTime * dt);

		hud.UpdateScores((int)score, (int)MissionSystem.ingameParams.distance, nearMisses, comboMult, scoreMult, comboT / ComboTime, wheelieTime, onComingTime);
		hud.UpdateSpeed((int)bike.currentSpeed, (int)bike.maxSpeed);
		hudFuel.Refresh(fuel);

		// EndRace clears running before its first yield, so the next frame returns early and the
		// coroutine starts only once.
		if(fuel <= 0)
			StartCoroutine(EndRace());
	}

	public void OnNearMiss(Car car)
	{
		comboMult++;
		nearMisses++;
		comboT = ComboTime;
		// Scored after the increment: the first near miss in a chain gives 50, the second 100, the
		// third 150.
		score += 50 * comboMult;
		Announce(MissionSystem.OnNearMiss(car));
	}

	public void OnOverTake(Car car)
	{
		score += 50;
		Announce(MissionSystem.OnOverTake(car));
	}

	public void OnCrash()
	{
		// The running guard stops a crash during the revive wait from starting a second EndRace.
		if(running)
			StartCoroutine(EndRace());
	}

	void Announce(List<MissionSystem.Mission> completed)
	{
		foreach(MissionSystem.Mission m in completed)
			GUI2D.Instance.StartCoroutine(hud.ShowMissionCompleted(m));
	}

	IEnumerator EndRace()
	{
		running = false;
		BikeController.Instance.Pause(true);
		RoadGenerator.Instance.Pause(true);
		wasRevived = false;
		yield return GUI2D.Instance.StartCoroutine(hud.WaitForRevive());

		// The HUD has already called Revive and restarted the bike.
		if(wasRevived) {
			RoadGenerator.Instance.Pause(false);
			running = true;
			yield break;
		}

		resultData.score = (int)score;
		resultData.distance = (int)MissionSystem.ingameParams.distance;
		// Integer division. Example: a score of 1234 gives 123 cash, or 246 with the double-cash
		// purchase.
		resultData.cash = resultData.score / 10 * (User.HasDoubleCashIAP ? 2 : 1);
		User.EarnCash(resultData.cash);
		if(User.GameMode == eGameMode.Normal)
			User.BestScoreOneWay = Mathf.Max(User.BestScoreOneWay, resultData.score);
		else
			User.BestScoreTwoWay = Mathf.Max(User.BestScoreTwoWay, resultData.score);
		User.BestDistance = Mathf.Max(User.BestDistance, resultData.distance);
		User.PlayCount++;
		MissionSystem.OnRaceEnd();
		User.SaveData();

		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("Score", resultData.score.ToString());
		data.Add("Distance", resultData.distance.ToString());
		PluginManager.analytics.TrackEvent(eEvent.Die, data);

		GUI2D.Instance.CloseGUI(hud);
		GUI2D.Instance.OpenGUI(GUI2D.eID.results, GUI2D.eID.garage, GUI2D.eID.gm_select);
	}

	public void Revive()
	{
		RoadGenerator.Instance.ClearAround(BikeController.Instance.transform.position.z, ReviveClearRange);
		// The refill amount is taken before fuel is reset. Example: with 50 left, 130 is shown as
		// added.
		GUI2D.Instance.StartCoroutine(hudFuel.OnFuelAdded(FullTank - fuel));
		fuel = FullTank;
		hudFuel.Refresh(fuel);
		CameraLogic.Instance.OnRevive();
	}
}
