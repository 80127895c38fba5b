/*
 * Each property reads or writes PlayerPrefs on every access and caches nothing, and SaveData
 * writes the changes out with PlayerPrefs.Save. Purchases check Cash before taking it, and a
 * refusal returns false with nothing changed. Lives recharge lazily. Reading Lives credits the
 * whole 10-minute intervals passed since the LivesTime stamp and moves that stamp forward.
 * ConsumeLives sets the stamp when it spends from a full count. GetRechargeCountdown reads Lives
 * first, so it counts from the updated stamp.
 */
using UnityEngine;
using System;

/// <summary>
/// The player's saved data: every value lives in PlayerPrefs under its own key.
/// </summary>
public static class User {

	/// <summary>
	/// This is also the default when no "Lives" key exists, so a new player starts full.
	/// </summary>
	public const int LivesMax = 6;
	// One life comes back every 10 minutes.
	static readonly long LifeTicks = TimeSpan.FromMinutes(10).Ticks;

	public static void SaveData()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Bools are stored as 1 or 0; any nonzero value reads as true.
	/// </summary>
	static bool GetBool(string key, bool def) { return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0; }
	static void SetBool(string key, bool v) { PlayerPrefs.SetInt(key, v ? 1 : 0); }

	//--- cash

	public static int Cash {
		get { return PlayerPrefs.GetInt("Cash", 0); }
		set { PlayerPrefs.SetInt("Cash", value); }
	}

	public static void EarnCash(int cash)
	{
		Cash += cash;
	}

	public static void ReviveForCash()
	{
		Cash -= 500;
	}

	public static int GetRewardedVideoReward()
	{
		// Example: at mission level 3 the reward is 800.
		return 500 + 100 * MissionLevel;
	}

	//--- bikes

	public static bool IsBikeOwned(eBike bike)
	{
		return GetBool("Bike_" + bike, false);
	}

	// pay false grants the bike (the starter choice); pay true spends its price, refusing when cash is short.
	public static bool PurchaseBike(eBike bike, bool pay)
	{
		// When pay is false the bike is granted even if it is already owned and no cash is
		// checked. Neither branch calls SaveData.
		if(pay) {
			int price = BikeDatas.GetBikeDataByID(bike).Price;
			// Example: with a price of 2000 and 1500 cash, this returns false and nothing changes.
			if(IsBikeOwned(bike) || Cash < price)
				return false;
			Cash -= price;
		}
		SetBool("Bike_" + bike, true);
		return true;
	}

	public static int SelectedBike {
		get { return PlayerPrefs.GetInt("SelectedBike", 0); }
		set { PlayerPrefs.SetInt("SelectedBike", value); }
	}

	public static int GetBikesOwned()
	{
		int n = 0;
		foreach(BikeData bd in BikeDatas.datas)
			if(IsBikeOwned(bd.BikeType))
				n++;
		return n;
	}

	public static int GetBikesMax()
	{
		return BikeDatas.datas.Length;
	}

	//--- upgrades

	public static int GetBikeLevel(eBike bike, eUpgrade upgrade)
	{
		return PlayerPrefs.GetInt("Upgrade_" + bike + "_" + upgrade, 0);
	}

	// Price of reaching this level: grows with the square of the level, dearer for the later bikes.
	public static int GetUpgradePrice(eBike bike, int level)
	{
		// Example: for the bike whose enum value is 2, reaching level 3 costs (500 + 500) x 9 =
		// 9000; level 0 costs nothing.
		return (500 + 250 * (int)bike) * level * level;
	}

	public static bool PurchaseUpgrade(eBike bike, int level, eUpgrade upgrade)
	{
		int price = GetUpgradePrice(bike, level);
		// Levels above 4 are refused, so 4 is the top. Unlike PurchaseBike, a successful upgrade
		// is saved at once.
		if(level > 4 || Cash < price)
			return false;
		Cash -= price;
		PlayerPrefs.SetInt("Upgrade_" + bike + "_" + upgrade, level);
		SaveData();
		return true;
	}

	//--- lives (fuel)

	// Adds the lives recovered since the stored time; the time moves on by the recovered intervals.
	public static int Lives {
		get {
			int lives = PlayerPrefs.GetInt("Lives", LivesMax);
			if(lives < LivesMax) {
				long t = LivesTime;
				// Integer division drops a partial interval. With no stored stamp the default "0"
				// gives a huge n, so lives refill to the maximum.
				long n = (DateTime.UtcNow.Ticks - t) / LifeTicks;
				if(n > 0) {
					lives = (int)Math.Min(LivesMax, lives + n);
					PlayerPrefs.SetInt("Lives", lives);
					// Example: 3 lives and a stamp 25 minutes old give n = 2, so 5 lives; the
					// stamp advances 20 minutes and the leftover 5 count toward the next life.
					LivesTime = t + n * LifeTicks;
				}
			}
			return lives;
		}
	}

	static long LivesTime {
		// The ticks are a long, which PlayerPrefs has no type for, so they are kept as a string.
		get { return long.Parse(PlayerPrefs.GetString("LivesTime", "0")); }
		set { PlayerPrefs.SetString("LivesTime", value.ToString()); }
	}

	public static float GetRechargeCountdown()
	{
		if(Lives >= LivesMax)
			return 0;
		// Example: a stamp 4 minutes old leaves 360 s until the next life.
		return (float)TimeSpan.FromTicks(LivesTime + LifeTicks - DateTime.UtcNow.Ticks).TotalSeconds;
	}

	public static bool ConsumeLives(int n)
	{
		// With the premium purchase, nothing is spent and the call always succeeds.
		if(HasPremiumIAP)
			return true;
		int lives = Lives;
		if(lives < n)
			return false;
		// A full tank starts the recharge clock now.
		if(lives >= LivesMax)
			LivesTime = DateTime.UtcNow.Ticks;
		PlayerPrefs.SetInt("Lives", lives - n);
		return true;
	}

	//--- flags and settings

	public static bool HasNoAdsIAP {
		get { return GetBool("HasNoAdsIAP", false); }
		set { SetBool("HasNoAdsIAP", value); }
	}

	public static bool HasDoubleCashIAP {
		get { return GetBool("HasDoubleCashIAP", false); }
		set { SetBool("HasDoubleCashIAP", value); }
	}

	public static bool HasPremiumIAP {
		get { return GetBool("HasPremiumIAP", false); }
		set { SetBool("HasPremiumIAP", value); }
	}

	public static bool IsRated {
		get { return GetBool("IsRated", false); }
		set { SetBool("IsRated", value); }
	}

	public static bool IsFacebookLiked {
		get { return GetBool("IsFacebookLiked", false); }
		set { SetBool("IsFacebookLiked", value); }
	}

	public static bool Helmet {
		get { return GetBool("Helmet", true); }
	}

	// 0: the rider's view, 1: the chase camera.
	public static int CameraMode {
		get { return PlayerPrefs.GetInt("CameraMode", 1); }
		set { PlayerPrefs.SetInt("CameraMode", value); }
	}

	public static eControlType ControlType {
		// Enum values are stored by number, so reordering eControlType or eGameMode changes what
		// saved data means.
		get { return (eControlType)PlayerPrefs.GetInt("ControlType", (int)eControlType.TouchTwoSides); }
		set { PlayerPrefs.SetInt("ControlType", (int)value); }
	}

	public static eGameMode GameMode {
		get { return (eGameMode)PlayerPrefs.GetInt("GameMode", (int)eGameMode.Normal); }
		set { PlayerPrefs.SetInt("GameMode", (int)value); }
	}

	public static int PlayCount {
		get { return PlayerPrefs.GetInt("PlayCount", 0); }
		set { PlayerPrefs.SetInt("PlayCount", value); }
	}

	public static int MissionLevel {
		// The level has no upper bound here; MissionSystem clamps it into its table.
		get { return PlayerPrefs.GetInt("MissionLevel", 0); }
		set { PlayerPrefs.SetInt("MissionLevel", value); }
	}

	//--- bests

	public static int BestScoreOneWay {
		get { return PlayerPrefs.GetInt("BestScoreOneWay", 0); }
		set { PlayerPrefs.SetInt("BestScoreOneWay", value); }
	}

	public static int BestScoreTwoWay {
		get { return PlayerPrefs.GetInt("BestScoreTwoWay", 0); }
		set { PlayerPrefs.SetInt("BestScoreTwoWay", value); }
	}

	// The best score of the current game mode.
	public static int BestScore {
		get { return GameMode == eGameMode.Normal ? BestScoreOneWay : BestScoreTwoWay; }
	}

	public static int BestDistance {
		// A single best distance covers both game modes, unlike the best scores.
		get { return PlayerPrefs.GetInt("BestDistance", 0); }
		set { PlayerPrefs.SetInt("BestDistance", value); }
	}
}
