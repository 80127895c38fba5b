/*
 * Keeps each bike's price and its stat tables, which are indexed by the upgrade level User stores;
 * each array holds five entries. GetBikeDataByID scans datas in order and returns null for an id
 * with no entry.
 */
using UnityEngine;

/// <summary>
/// One bike: its price and its stats per upgrade level 0..4 (speed 50..120, handling 5..25, fuel 5..20).
/// </summary>
public class BikeData {

	public string Name;
	public eBike BikeType;
	public int Price;
	/// <summary>
	/// Indexed by the speed upgrade level; BikeController divides the value by 1.5 to get its top
	/// speed.
	/// </summary>
	public int[] MaxSpeed;
	/// <summary>
	/// Indexed by the handling upgrade level.
	/// </summary>
	public int[] Handling;
	public int[] Fuel;

	public BikeData(eBike type, string name, int price, int[] maxSpeed, int[] handling, int[] fuel)
	{
		BikeType = type;
		Name = name;
		Price = price;
		MaxSpeed = maxSpeed;
		Handling = handling;
		Fuel = fuel;
	}
}

public static class BikeDatas {

	// The first two are the starters, free for the first choice.
	public static BikeData[] datas = {
		new BikeData(eBike.Scooter,  "SCOOTER",  0,      new[]{50,56,62,68,74},   new[]{8,10,12,14,16},  new[]{8,9,10,11,12}),
		new BikeData(eBike.Cruiser,  "CRUISER",  0,      new[]{56,61,66,71,76},   new[]{5,7,9,11,13},    new[]{10,11,12,13,14}),
		new BikeData(eBike.Roadster, "ROADSTER", 10000,  new[]{64,70,76,82,88},   new[]{9,11,13,15,17},  new[]{9,10,11,12,13}),
		new BikeData(eBike.Racer,    "RACER",    25000,  new[]{74,80,86,92,98},   new[]{11,13,15,17,19}, new[]{8,9,10,11,12}),
		new BikeData(eBike.Chopper,  "CHOPPER",  50000,  new[]{80,86,92,98,104},  new[]{10,12,14,16,18}, new[]{12,13,14,16,18}),
		new BikeData(eBike.Hyper,    "HYPER",    100000, new[]{90,97,104,111,120}, new[]{14,17,20,22,25}, new[]{10,12,14,17,20}),
	};

	public static BikeData GetBikeDataByID(eBike id)
	{
		foreach(BikeData bd in datas)
			if(bd.BikeType == id)
				return bd;
		return null;
	}
}
