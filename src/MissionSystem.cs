using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Mission levels (a table in code) and the progress of the actual level, kept in PlayerPrefs
/// ("Mission0".."Mission2"). User.MissionLevel is the actual level; past the last, the last repeats.
/// </summary>
public static class MissionSystem {

	public class Mission {

		// Kinds alternate overtake / near miss, one pair per car kind in the order of kindNames.
		public enum eType {
			nomission,
			overTakeAmbulance, nearMissAmbulance,
			overTakeBlueCars, nearMissBlueCars,
			overTakeBus, nearMissBus,
			overTakeFireTruck, nearMissFireTruck,
			overTakeGreyCars, nearMissGreyCars,
			overTakePolice, nearMissPolice,
			overTakeRedCars, nearMissRedCars,
			overTakeSportcar, nearMissSportcar,
			overTakeTaxi, nearMissTaxi,
			overTakeWhiteCars, nearMissWhiteCars
		}

		public eType type;
		public float paramReach;
		public bool isOnlyOpposingLane;
		public float minDistance;
		public float maxDistance;      // 0: no distance window
		public float timeLimit = -1;   // -1: no time limit
		public bool isOneMatch;

		// "Near miss 3 police cars between 1.0 and 2.0 mi on the oncoming lane in one race"
		public override string ToString()
		{
			if(type == eType.nomission)
				return "No mission";
			int n = Mathf.RoundToInt(paramReach);
			string noun = kindNames[Kind(type)];
			if(n != 1)
				noun += noun.EndsWith("s") ? "es" : "s";
			string s = (IsNearMiss(type) ? "Near miss " : "Overtake ") + n + " " + noun;
			if(maxDistance > 0)
				s += " between " + Miles(minDistance) + " and " + Miles(maxDistance) + " mi";
			if(timeLimit > 0)
				s += " in " + Mathf.RoundToInt(timeLimit) + " seconds";
			if(isOnlyOpposingLane)
				s += " on the oncoming lane";
			// A time limit already means within one race.
			if(isOneMatch && timeLimit <= 0)
				s += " in one race";
			return s;
		}

		public string ToStringShortName()
		{
			if(type == eType.nomission)
				return "NO MISSION";
			return kindNames[Kind(type)].ToUpperInvariant() + (IsNearMiss(type) ? " NEAR MISSES" : " OVERTAKES");
		}

		public string ToStringParam(float param)
		{
			return Mathf.RoundToInt(param).ToString();
		}
	}

	public class Level {
		public List<Mission> missions;
	}

	public class IngameParams {
		public float time;
		public float distance;
	}

	public static IngameParams ingameParams = new IngameParams();

	// Taken by OnResetLastMatchData before a race.
	public static int levelBeforeMatch;
	public static float[] missionParamsBeforeMatch = new float[3];

	static readonly string[] kindNames = { "ambulance", "blue car", "bus", "fire truck", "grey car", "police car", "red car", "sports car", "taxi", "white car" };

	static int Kind(Mission.eType t) { return ((int)t - 1) / 2; }
	static bool IsNearMiss(Mission.eType t) { return ((int)t - 1) % 2 == 1; }
	static string Miles(float d) { return (d / 1000f).ToString("0.0", CultureInfo.InvariantCulture); }

	// Does the car fit the kind of Car.InitMission's pairs?
	static bool Fits(int kind, Car car)
	{
		switch(kind) {
			case 0: return car.carType == eCarType.ambulance;
			case 1: return car.carColor == eCarColor.blue;
			case 2: return car.carType == eCarType.bus;
			case 3: return car.carType == eCarType.firetruck;
			case 4: return car.carColor == eCarColor.grey;
			case 5: return car.carType == eCarType.policecar;
			case 6: return car.carColor == eCarColor.red;
			case 7: return car.carType == eCarType.sportcar;
			case 8: return car.carType == eCarType.taxi;
			default: return car.carColor == eCarColor.white;
		}
	}

	//--- the levels (distances in game units, 1000 = 1 mi; two-way unlocks at level index 5)

	static Mission M(Mission.eType type, float reach, float min = 0, float max = 0, float time = -1, bool opposing = false, bool oneMatch = false)
	{
		return new Mission { type = type, paramReach = reach, minDistance = min, maxDistance = max, timeLimit = time, isOnlyOpposingLane = opposing, isOneMatch = oneMatch };
	}

	static Level L(params Mission[] missions)
	{
		return new Level { missions = new List<Mission>(missions) };
	}

	static readonly Level[] levels = {
		L(M(Mission.eType.overTakeRedCars, 3), M(Mission.eType.nearMissWhiteCars, 2)),
		L(M(Mission.eType.overTakeBlueCars, 5), M(Mission.eType.nearMissGreyCars, 3), M(Mission.eType.overTakeTaxi, 2)),
		L(M(Mission.eType.nearMissBlueCars, 5, oneMatch: true), M(Mission.eType.overTakeGreyCars, 5, 1000, 3000), M(Mission.eType.overTakeBus, 2)),
		L(M(Mission.eType.overTakePolice, 3), M(Mission.eType.nearMissRedCars, 5, time: 60, oneMatch: true), M(Mission.eType.overTakeWhiteCars, 10)),
		L(M(Mission.eType.nearMissTaxi, 3), M(Mission.eType.overTakeSportcar, 3, 2000, 5000, oneMatch: true), M(Mission.eType.nearMissBus, 2)),
		L(M(Mission.eType.nearMissWhiteCars, 5, opposing: true), M(Mission.eType.overTakeAmbulance, 2), M(Mission.eType.overTakeFireTruck, 2)),
		L(M(Mission.eType.nearMissPolice, 3, opposing: true, oneMatch: true), M(Mission.eType.nearMissAmbulance, 2), M(Mission.eType.overTakeRedCars, 15, time: 90, oneMatch: true)),
		L(M(Mission.eType.nearMissFireTruck, 3), M(Mission.eType.nearMissSportcar, 3, 1000, 4000, opposing: true), M(Mission.eType.overTakeTaxi, 5, oneMatch: true)),
	};

	static Level GetLevel(int level)
	{
		return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
	}

	public static Level GetActualLevel()
	{
		return GetLevel(User.MissionLevel);
	}

	//--- progress of the actual level

	static float GetParam(int i) { return PlayerPrefs.GetFloat("Mission" + i, 0); }
	static void SetParam(int i, float v) { PlayerPrefs.SetFloat("Mission" + i, v); }

	public static bool IsMissionFinished(int i)
	{
		return GetParam(i) >= GetActualLevel().missions[i].paramReach;
	}

	public static float GetActualLevelProgress()
	{
		List<Mission> missions = GetActualLevel().missions;
		int done = 0;
		for(int i = 0; i < missions.Count; i++)
			if(IsMissionFinished(i))
				done++;
		return done / (float)missions.Count;
	}

	public static string ToStringParamProgress(int i)
	{
		Mission m = GetActualLevel().missions[i];
		return m.ToStringParam(Mathf.Min(GetParam(i), m.paramReach)) + "/" + m.ToStringParam(m.paramReach);
	}

	public static int GetSkipPrice(int level)
	{
		return 1000 + 500 * level;
	}

	//--- before the match

	public static void OnResetLastMatchData()
	{
		levelBeforeMatch = User.MissionLevel;
		for(int i = 0; i < missionParamsBeforeMatch.Length; i++)
			missionParamsBeforeMatch[i] = GetParam(i);
	}

	public static bool IsMissionFinishedBeforeMatch(int level, int i)
	{
		// Earlier levels were all finished; the snapshot tells for its own level.
		if(level != levelBeforeMatch)
			return level < levelBeforeMatch;
		return missionParamsBeforeMatch[i] >= GetLevel(level).missions[i].paramReach;
	}

	//--- the race

	public static List<Mission> OnNearMiss(Car car)
	{
		return Count(car, true);
	}

	public static List<Mission> OnOverTake(Car car)
	{
		// An overtake needs a car going the same way.
		if(car.isBackward)
			return new List<Mission>();
		return Count(car, false);
	}

	// Counts one for each unfinished mission of this event's kind that the car fits, inside the
	// mission's distance window and time limit; returns the missions this completed.
	static List<Mission> Count(Car car, bool nearMiss)
	{
		List<Mission> completed = new List<Mission>();
		List<Mission> missions = GetActualLevel().missions;
		for(int i = 0; i < missions.Count; i++) {
			Mission m = missions[i];
			if(m.type == Mission.eType.nomission || IsMissionFinished(i))
				continue;
			if(IsNearMiss(m.type) != nearMiss || !Fits(Kind(m.type), car))
				continue;
			if(m.isOnlyOpposingLane && !car.isBackward)
				continue;
			if(m.maxDistance > 0 && (ingameParams.distance < m.minDistance || ingameParams.distance > m.maxDistance))
				continue;
			if(m.timeLimit > 0 && ingameParams.time > m.timeLimit)
				continue;
			float p = GetParam(i) + 1;
			SetParam(i, p);
			if(p >= m.paramReach)
				completed.Add(m);
		}
		return completed;
	}

	public static void OnRaceEnd()
	{
		List<Mission> missions = GetActualLevel().missions;
		bool allFinished = true;
		for(int i = 0; i < missions.Count; i++) {
			if(IsMissionFinished(i))
				continue;
			allFinished = false;
			if(missions[i].isOneMatch)
				SetParam(i, 0);
		}
		if(allFinished) {
			User.MissionLevel++;
			for(int i = 0; i < missionParamsBeforeMatch.Length; i++)
				SetParam(i, 0);
			PluginManager.analytics.TrackEvent(eEvent.Levelup, new Dictionary<string, string> { { "Level", User.MissionLevel.ToString() } });
		}
		User.SaveData();
	}
}
