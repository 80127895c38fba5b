/*
 * Drives the menu screens through Play's taps, holds, keys and drags, and checks what the screens
 * print through Shown and Log and what they leave in User and the store. Each test starts from the
 * fresh menu scene that SceneTest sets up. Tests that touch shared static objects put them back:
 * the swapped PluginManager.core is restored in finally, the store's paid list is cleared before
 * buying, and the temporary save file is deleted.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Services;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void FirstBikeChoiceGrantsSelectsAndSavesTheBike()
	{
		// The first-bike screen lists the bikes by name; btn_bike2 is the Cruiser, and btn_select
		// grants it, makes it the selected bike and closes the screen.
		Assert.Contains("SCOOTER | CRUISER", Shown);
		// A finger lifted from the button taps it, as the mouse does.
		Play.Hold("btn_bike2", 0.1f);
		Play.Wait(0.1f);
		Play.Tap("btn_select");
		Assert.True(User.IsBikeOwned(eBike.Cruiser));
		Assert.Equal((int)eBike.Cruiser, User.SelectedBike);
		Assert.Contains("YOU OWN 1/6 BIKES", Shown);
		Assert.DoesNotContain("[StartBikeSelectGUI]", Shown);
	}

	/// <summary>
	/// Seeds Random with 1 so each run's traffic repeats, enters the race and pauses the bike so
	/// nothing moves while the results are checked.
	/// </summary>
	static void RaceStopped()
	{
		UnityEngine.Random.InitState(1);
		Race();
		BikeController.Instance.Pause(true);
	}

	[Fact]
	public void TopBarShowsProgressAndMoreCashOpensTheShopOverTheScreenUnderIt()
	{
		User.Cash = 12345;
		User.MissionLevel = 2;
		PlayerPrefs.SetFloat("Mission0", 5);
		// Opens the mode select with credits as the screen its back button returns to, which the
		// last taps check.
		GUI2D.Instance.OpenGUI(GUI2D.eID.gm_select, GUI2D.eID.credits);
		Play.Wait(1);
		// Cash prints with thousands separators; the level shows as 3 for MissionLevel 2, and the
		// level bar is expected to be a third full.
		Assert.Contains("YOU OWN 0/6 BIKES | $12,345 | 3", Shown);
		Assert.Equal(1 / 3f, GUI2D.Instance.topBar.pb_level.transform.localScale.x, 3);
		Play.Tap("btn_moreCash");
		Assert.Contains("[ShopGUI]", Shown);
		Assert.DoesNotContain("[GameModeSelectorGUI]", Shown);
		// Closing the shop brings back the screen it covered instead of leaving no screen.
		Play.Tap("btn_back");
		Assert.Contains("[GameModeSelectorGUI]", Shown);
		// The reopened screen keeps its own back.
		Play.Tap("btn_back");
		Assert.Contains("[CreditsGUI]", Shown);
		Assert.DoesNotContain("[GameModeSelectorGUI]", Shown);
	}

	[Fact]
	public void ShopShowsStorePricesPaysTheLikeOnceAndGrantsNothingUnpaid()
	{
		Play.Open("shop");
		// The listed prices are what the store reports; with purchases unapproved, neither pack
		// nor no-ads below grants anything.
		Assert.Contains("+$1,000,000 | $9.99 | $1.99 | $2.99 | $4.99", Shown);
		Play.Tap("btn_buyPack_1");
		Play.Tap("btn_buyNoAds");
		Assert.Equal(0, User.Cash);
		Assert.False(User.HasNoAdsIAP);
		// The like reward pays 3000 and then hides its button, so it is paid once.
		Play.Tap("btn_facebook");
		Assert.Equal(3000, User.Cash);
		Assert.DoesNotContain("btn_facebook", Shown);
		// Offline, restore answers with a connection message in a dialog that btn_ok dismisses.
		Play.Offline(true);
		Play.Tap("btn_restore");
		Assert.Contains("Please check your internet connection.", Shown);
		Play.Tap("btn_ok");
		Transform s = ((ShopGUI)GUI2D.Instance.guis[(int)GUI2D.eID.shop]).cashPackScroller;
		// Large drags stop at -732 to the left and -568 to the right: the 400 drag back from
		// somewhere between -700 and -600 would otherwise pass -568, so the scroller is held
		// inside that span, while the 60 drag moves freely within it.
		Play.Drag(-400);
		Assert.Equal(-732, s.position.x, 1);
		Play.Drag(60);
		Assert.InRange(s.position.x, -700, -600);
		Play.Drag(400);
		Assert.Equal(-568, s.position.x, 1);
	}

	[Fact]
	public void PremiumShowsThePriceAsksTheStoreAndCloses()
	{
		Play.Open("premium");
		Assert.Contains("[BuyPremiumGUI] $4.99", Shown);
		// With purchases unapproved the store only logs the refusal and grants nothing.
		Assert.Contains("Store: Premium_NC not paid", Log(() => Play.Tap("btn_buy")));
		Assert.False(User.HasPremiumIAP);
		Play.Tap("btn_close");
		Assert.DoesNotContain("[BuyPremiumGUI]", Shown);
	}

	[Fact]
	public void EscapeClosesOnlyTheCreditsShownLastThenTheShop()
	{
		Play.Open("shop");
		Play.Open("credits");
		// Each Escape closes only the topmost screen: first credits, opened last, then the shop.
		Play.Key();
		Assert.DoesNotContain("[CreditsGUI]", Shown);
		Assert.Contains("[ShopGUI]", Shown);
		Play.Key();
		Assert.DoesNotContain("[ShopGUI]", Shown);
	}

	[Fact]
	public void ModeSelectShowsBestsLockAndFuelAndPlaysForOneLife()
	{
		User.BestScoreOneWay = 1234;
		User.BestScoreTwoWay = 56789;
		Play.Open("gm_select");
		// 1,234 and 56,789 are the two bests, 6 the full lives count and FULL the fuel state; at
		// the starting mission level the two-way button is hidden and tapping it leaves the mode
		// Normal.
		Assert.Contains("1,234 | 56,789 | 6 | FULL", Shown);
		Assert.DoesNotContain("btn_twoWay", Shown);
		Play.Tap("btn_twoWay");
		Assert.Equal(eGameMode.Normal, User.GameMode);
		Assert.Contains("GameServices: leaderboards", Log(() => Play.Tap("btn_ranking")));
		// With all six lives spent, play only logs the missing out-of-energy screen, yet the
		// selector still closes.
		User.ConsumeLives(6);
		Assert.Contains("no outofenergy screen", Log(() => Play.Tap("btn_play")));
		Assert.DoesNotContain("[GameModeSelectorGUI]", Shown);
		PlayerPrefs.SetInt("Lives", 6);
		// Lives are refilled through the saved key and MissionLevel 5 unlocks two-way, whose race
		// loads level 2, spends one life (6 to 5) and reports its result to the TwoWayScore board.
		User.MissionLevel = 5;
		Play.Open("gm_select");
		Assert.Contains("btn_twoWay", Shown);
		Play.Tap("btn_twoWay");
		Assert.Equal(eGameMode.Reverse, User.GameMode);
		Play.Tap("btn_play");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(5, User.Lives);
		Assert.Contains("GameServices: TwoWayScore", Results());
	}

	[Fact]
	public void DialogAnswersAfterClosingAndBeforeTheShopUnderIt()
	{
		Play.Open("shop");
		YesNoGUI d = GUI2D.Instance.yesNoGUI;
		string said = "";
		// The first round answers with OK, the second with Escape; each callback reads the
		// dialog's activeSelf, so "yesFalsenoFalse" shows both ran after the dialog closed, and
		// the shop under it stays open.
		for (int i = 0; i < 2; i++)
		{
			GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI("Sure?", "Yes", "No",
				() => said += "yes" + d.gameObject.activeSelf, () => said += "no" + d.gameObject.activeSelf));
			Play.Wait(0.5f);
			Assert.Contains("[YesNoGUI] Yes | No | Sure?", Shown);
			if (i == 0)
				Play.Tap("btn_ok");
			else
				Play.Key();
		}
		Assert.Equal("yesFalsenoFalse", said);
		Assert.Contains("[ShopGUI]", Shown);
		// A popup with one button shows only OK and no cancel button.
		GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Hi"));
		Play.Wait(0.5f);
		Assert.Contains("[YesNoGUI] OK | Hi", Shown);
		Assert.DoesNotContain("btn_cancel", Shown);
	}

	/// <summary>
	/// Counts review requests in place of the editor adapter's ReviewNow, so the test can see the
	/// core was asked.
	/// </summary>
	class CoreSpy : CoreAdapterEditor
	{
		public int reviews;
		public override void ReviewNow() { reviews++; }
	}

	[Fact]
	public void ResultsRatingYesReviewsThroughTheCoreAndPlayOpensTheNextScreen()
	{
		Assert.IsType<CoreAdapterEditor>(PluginManager.core);
		ICoreAdapter core = PluginManager.core;
		CoreSpy spy = new CoreSpy();
		// PluginManager.core is static and outlives this test, so the original adapter is put back
		// in finally.
		PluginManager.core = spy;
		try
		{
			// With seven plays the results open with the rating question; escaping it does not
			// rate, since the second opening asks again, and OK then marks the game rated and
			// calls ReviewNow once.
			User.PlayCount = 7;
			RaceStopped();
			Results();
			// Escape answers the dialog, not the results under it.
			Play.Key();
			Assert.DoesNotContain("[YesNoGUI]", Shown);
			Assert.Contains("[ResultsGUI]", Shown);
			Results();
			Assert.Contains("Do you enjoy the game?", Shown);
			Play.Tap("btn_ok");
			Assert.True(User.IsRated);
			Assert.Equal(1, spy.reviews);
			// Play on the results moves on to the mode select and closes the results.
			Play.Tap("btn_play");
			Assert.Contains("[GameModeSelectorGUI]", Shown);
			Assert.DoesNotContain("[ResultsGUI]", Shown);
		}
		finally { PluginManager.core = core; }
	}

	[Fact]
	public void FullscreenAdsShowTwoOfThreeTimesPreferCachedChartboostAndStopAfterNoAds()
	{
		// At six plays, two of three openings of the mode select show a fullscreen ad, counted
		// from the log.
		User.PlayCount = 6;
		int ads = 0;
		for (int i = 0; i < 3; i++)
			if (Log(() => Play.Open("gm_select")).Contains("interstitial shown"))
				ads++;
		Assert.Equal(2, ads);
		RaceStopped();
		// A cached Chartboost ad is used instead of the logged interstitial and its cached flag is
		// cleared; once the cache is reported gone the interstitial returns, and the no-ads
		// purchase stops both.
		ChartboostPlugin.OnHasCachedFullscreenAd();
		Assert.DoesNotContain("interstitial shown", Results());
		Assert.False(PluginManager.ads.HasCachedFullscreenAd(eAdNetwork.Chartboost));
		ChartboostPlugin.OnHasCachedFullscreenAd();
		ChartboostPlugin.OnNotHasCachedFullscreenAd();
		Assert.Contains("interstitial shown", Results());
		User.HasNoAdsIAP = true;
		Assert.DoesNotContain("interstitial shown", Results());
	}

	[Fact]
	public void VideoRewardPaysOnceThroughTheAdListenerAndNoVideoPaysNothing()
	{
		// At mission level 3 the video reward is 800 and is paid by the tap; the later
		// REWARDAPPROVED event sent to the AppLovin listener must not pay it again.
		User.MissionLevel = 3;
		Play.Open("shop");
		Play.Tap("btn_buyPack_0");
		Assert.Equal(User.GetRewardedVideoReward(), User.Cash);
		GameObject.Find("AppLovinEventListener").SendMessage("onAppLovinEventReceived", "REWARDAPPROVED");
		Assert.Equal(800, User.Cash);
		// Without a ready video the tap shows a message and pays nothing.
		AdNetwork.videoReady = false;
		Play.Tap("btn_buyPack_0");
		Assert.Contains("No video available at the moment.", Shown);
		Assert.Equal(800, User.Cash);
	}

	[Fact]
	public void ApprovedPurchasesGrantAndSaveAndRestoreGivesBackOnlyPaidOneTimeProducts()
	{
		// The store keeps what earlier tests paid for.
		((List<string>)typeof(Store).GetField("owned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// A temporary save file lets the restarted game reload what was bought.
		string file = Path.GetTempFileName();
		Store.approvePurchases = true;
		try
		{
			Play.Start(file);
			Play.Open("shop");
			string log = Log(() => { Play.Tap("btn_buyNoAds"); Play.Tap("btn_buyNoEnergy"); Play.Tap("btn_buyPack_2"); });
			Assert.True(User.HasNoAdsIAP && User.HasPremiumIAP);
			Assert.Equal(ShopGUI.iapPackValues[2], User.Cash);
			// The purchase is also reported to analytics with its product id.
			Assert.Contains("Analytics: IAPBought Product=IapPack1_C", log);
			// Restarting from the same file keeps the cash, so purchases are saved.
			Play.Start(file);
			Assert.Equal(ShopGUI.iapPackValues[2], User.Cash);
			// A fresh player's restore gives back only the one-time products paid above, no-ads
			// and the NoEnergy purchase that set premium; double cash was never paid and the cash
			// pack is not returned.
			Play.Start();
			Play.Open("shop");
			Play.Tap("btn_restore");
			Assert.True(User.HasNoAdsIAP && User.HasPremiumIAP);
			Assert.False(User.HasDoubleCashIAP);
			Assert.Equal(0, User.Cash);
			Play.Tap("btn_buyDoubleCash");
			Assert.True(User.HasDoubleCashIAP);
		}
		finally
		{
			Store.approvePurchases = false;
			File.Delete(file);
		}
	}
}
