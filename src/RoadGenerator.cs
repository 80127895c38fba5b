using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps traffic in four lanes ahead of the bike: makes cars from the prefabs until there are
/// enough, then moves the ones left behind ahead again. In Reverse the left lanes drive toward the bike.
/// </summary>
public class RoadGenerator : MonoBehaviour
{
	[System.Serializable]
	public class LevelData
	{
		public eLevel LevelType;
	}

	public static RoadGenerator Instance;

	public LevelData levelData = new LevelData();
	public Car[] carPrefabs;
	public List<Car> cars = new List<Car>();
	public int carCount = 10;

	static readonly float[] lanes = { -3, -1, 1, 3 };

	// A car is placed 30..180 ahead of the bike, 12..24 after the last one, and moved on once 20 behind.
	const float MinAhead = 30;
	const float MaxAhead = 180;
	const float Behind = 20;

	float nextZ;
	int lastLane;
	bool isPaused;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if(isPaused)
			return;
		float z = BikeController.Instance.transform.position.z;
		foreach(Car c in cars) {
			if(c.transform.position.z < z - Behind)
				Place(c, z);
		}
		while(cars.Count < carCount) {
			Car c = (Car)Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)]);
			cars.Add(c);
			Place(c, z);
		}
	}

	void Place(Car c, float bikeZ)
	{
		float z = Mathf.Clamp(nextZ, bikeZ + MinAhead, bikeZ + MaxAhead);
		nextZ = z + Random.Range(12f, 24f);
		// Never the lane of the car placed just before.
		lastLane = (lastLane + Random.Range(1, 4)) % 4;
		c.isBackward = User.GameMode == eGameMode.Reverse && lanes[lastLane] < 0;
		c.transform.position = new Vector3(lanes[lastLane] + Random.Range(-c.randomX, c.randomX), 0, z);
		c.transform.rotation = Quaternion.Euler(0, c.isBackward ? 180 : 0, 0);
		c.ReInit();
		c.InitMission();
		c.SwitchLights(levelData.LevelType == eLevel.TropicalStorm);
	}

	// Moves the cars within range of z ahead (a revive's clear road).
	public void ClearAround(float z, float range)
	{
		foreach(Car c in cars) {
			if(Mathf.Abs(c.transform.position.z - z) < range)
				Place(c, z);
		}
	}

	public void Pause(bool pause)
	{
		isPaused = pause;
		foreach(Car c in cars)
			c.Pause(pause);
	}
}
