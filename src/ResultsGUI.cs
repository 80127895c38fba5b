/*
 * Builds the end-of-run results screen from GameLogic's result data: it shows score, distance and
 * cash with best-value badges, submits leaderboards and achievements, and then shows at most one
 * of a rating prompt, a purchase prompt or a fullscreen ad. Init must run before Show, because it
 * fills the texts and RefreshGUI hides the IAP and social buttons. Update polls GUI2D's tapped
 * object each frame and starts the matching handler coroutine. The double-cash video path works
 * through a callback stored in Game.LastVideoAction, which runs OnVideoCompleted and sets the
 * static isCashDoubled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultsGUI : GUI_Base {
	[Space(20)]
	public Transform btn_back;
	public Transform btn_play;
	public Transform btn_facebook;
	public Transform btn_doubleCashIAP;
	public Transform btn_doubleCash;
	
	[Space(10)]
	public TextMesh txt_score;
	public TextMesh txt_distance;
	public TextMesh txt_cash;
	public TextMesh txt_doublcash;
	public TextMesh txt_score_best;
	public TextMesh txt_distance_best;
	public TextMesh txt_doublcash_price;
	
	[Space(10)]
	public GameObject go_best_distance;
	public GameObject go_best_score;
	
	[Space(10)]
	public BikeUpgradeGUI bikeUpgradeGUI;
	
	[Space(10)]
	public GameObject bikeUpgradeTutorial;
	public Transform btnBikeUpgradeTutorial;
	public Transform[] upgradeTutorialIcons;
	
	private int score;
	private int distance;
	private int cash;
	
	/// <summary>
	/// Static, so the count carries over between results screens; Init uses its parity to pick
	/// which ad call is made.
	/// </summary>
	public static int adcount;
	
	/// <summary>
	/// Set when the upgrade tutorial is dismissed; until then the first-game Play press shows the
	/// tutorial instead of leaving.
	/// </summary>
	private bool hadUpgradeTutorial;
	/// <summary>
	/// Static and never reset here, so once set it stays set for later Init calls: they show
	/// doubled cash and keep the video button hidden.
	/// </summary>
	public static bool isCashDoubled = false;
	
	void Awake()
	{
		TopBarGUI.activeGUIID = GUI2D.eID.results;
	}
	public void Init()
	{
		bikeUpgradeTutorial.SetActive(false);
		
		score = GameLogic.Instance.resultData.score;
		distance = GameLogic.Instance.resultData.distance;
		cash = GameLogic.Instance.resultData.cash;
		
		// These compare for equality, so a run that only ties the stored best also shows the
		// badge.
		bool isNewDistanceBest = (distance == User.BestDistance);
		bool isNewScoreBest = (score == User.BestScore);
		go_best_distance.SetActive(isNewDistanceBest);
		go_best_score.SetActive(isNewScoreBest);
		
		// Distance is divided by 1000 and shown with one decimal, so 2360 becomes "2.4 mi".
		txt_distance.SetText((distance/1000f).ToString("F1")+" mi");
		txt_score.SetText(Util.FormatCash(score));
		if(isCashDoubled) {
			txt_cash.SetText("$"+Util.FormatCash(cash*2));
		} else {
			txt_cash.SetText("$"+Util.FormatCash(cash));
		}
		txt_distance_best.SetText((User.BestDistance/1000f).ToString("F1")+" mi");
		txt_score_best.SetText(Util.FormatCash(User.BestScore));
		
		// The video double-cash offer is hidden when offline, and also whenever Random.value is
		// below 0.7. So it appears on roughly 30% of online results, and only if cash is not
		// already doubled.
		if(Application.internetReachability == NetworkReachability.NotReachable || Random.value<0.7f) {
			btn_doubleCash.gameObject.SetActive(false);
		} else {
			btn_doubleCash.gameObject.SetActive(isCashDoubled==false);
		}
		
		// The price label falls back to "N/A" when the store returns no product list.
		if(PluginManager.iap.GetIAPProducts()!=null) {
			txt_doublcash_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.DoubleCash_NC).formattedPrice);
		} else {
			txt_doublcash_price.SetText("N/A");
		}
		
		RefreshGUI();
		
		// Submit scores
		if(User.GameMode==eGameMode.Normal) {
			PluginManager.social.SubmitScore(eLeaderboard.OneWayScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.OneWayDistance, distance);
		} else {
			PluginManager.social.SubmitScore(eLeaderboard.TwoWayScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.TwoWayDistance, distance);
		}
		
		// Achievements
		if(score>=5000) PluginManager.social.ReportAchievement(eAchievement.Reach1000Score);
		if(score>=25000) PluginManager.social.ReportAchievement(eAchievement.Reach3000Score);
		if(score>=100000) PluginManager.social.ReportAchievement(eAchievement.Reach9000Score);
		
		// Show Dialogs
		if(User.IsRated==false && User.PlayCount%10==7) {
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI("Do you enjoy the game?\n\nPlease give it a good rating!", "Yes", "No", 
					delegate() {
						User.IsRated = true;
						PluginManager.core.ReviewNow();
					},
					null
				));
		} else if(User.PlayCount==11) {
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI("Do you want to remove ads?", "Yes", "No", 
					delegate() {
						if(Application.internetReachability == NetworkReachability.NotReachable) {
							StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
						} else {
							PluginManager.iap.PurchaseProduct(eIAP.NoAds_NC);
						}
					},
					null
				));
		} else if(User.PlayCount==15) {
			StartCoroutine(GUI2D.Instance.ShowYesNoGUI("Do you want to double\nevery cash you earn?", "Yes", "No", 
					delegate() {
						if(Application.internetReachability == NetworkReachability.NotReachable) {
							StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
						} else {
							PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
						}
					},
					null
				));
		} else {
			// With PossibleAdCount at 1, 4, 7 and so on, no ad is shown; at 2, 3, 5 or 6 an ad is
			// shown, but only once PlayCount is above 5.
			GameLogic.PossibleAdCount++;
			if((GameLogic.PossibleAdCount%3) != 1 && User.PlayCount > 5) {
				adcount++;
				// On even adcount values, the named network is used when it has a cached ad;
				// otherwise the default fullscreen call is made.
				if(adcount%2==0) {
					if(PluginManager.ads.HasCachedFullscreenAd(eAdNetwork.Chartboost)) {
						PluginManager.ads.ShowFullscreenAd(eAdNetwork.Chartboost);
					} else {
						PluginManager.ads.ShowFullscreenAd();
					}
				} else {
					PluginManager.ads.ShowFullscreenAd();
				}
			}
		}
	}
	
	/// <summary>
	/// Both the IAP and social buttons are always hidden here, then the upgrade panel is redrawn
	/// for the selected bike; the upgrade handlers call this again after a purchase.
	/// </summary>
	public void RefreshGUI()
	{
		btn_doubleCashIAP.gameObject.SetActive(false);
		btn_facebook.gameObject.SetActive(false);
		
		BikeData bd = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
		bikeUpgradeGUI.RefreshGUI(bd);
	}
	
	IEnumerator PlayBestDistanceDelayed()
	{
		yield return new WaitForSeconds(3f);
		go_best_distance.GetComponent<Animation>().Play();
	}
	IEnumerator PlayBestScoreDelayed()
	{
		yield return new WaitForSeconds(3f);
		go_best_score.GetComponent<Animation>().Play();
	}
	
	/// <summary>
	/// The object is deactivated and moved before base.Show runs. The escape key is mapped to the
	/// garage exit.
	/// </summary>
	public new IEnumerator Show()
	{
		gameObject.SetActive(false);
		// The screen is parked far off-camera before the base Show runs, so it is not seen in its
		// default place before being positioned.
		transform.position = Vector3.down * 10000; // HACK
		OnEscapePressed = this.OnButtonGarageIE;
		// The coroutine is started on GUI2D because this GameObject was just deactivated, and
		// coroutines cannot run on an inactive object.
		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Only the first matching branch runs, so one tap starts one handler. Handlers run on
		// GUI2D so they keep going if this screen closes.
		if(GUI2D.Instance.tappedObject!=null) {
			if(GUI2D.Instance.tappedObject==btn_play) {
				GUI2D.Instance.StartCoroutine(this.OnButtonRestartIE());
			} else if(GUI2D.Instance.tappedObject==btn_back) {
				GUI2D.Instance.StartCoroutine(this.OnButtonGarageIE());
			} else if(GUI2D.Instance.tappedObject==btn_doubleCashIAP) {
				GUI2D.Instance.StartCoroutine(this.OnButtonDoubleCashIAPIE());
			} else if(GUI2D.Instance.tappedObject==btn_doubleCash) {
				GUI2D.Instance.StartCoroutine(this.OnButtonDoubleCashIE());
			} else if(GUI2D.Instance.tappedObject==btn_facebook) {
				GUI2D.Instance.StartCoroutine(this.OnButtonFacebookIE());
			} else if(GUI2D.Instance.tappedObject==bikeUpgradeGUI.btn_upgradeBike_Speed) {
				GUI2D.Instance.StartCoroutine(this.OnButtonBuyUpgradeSpeedIE());
			} else if(GUI2D.Instance.tappedObject==bikeUpgradeGUI.btn_upgradeBike_Handling) {
				GUI2D.Instance.StartCoroutine(this.OnButtonBuyUpgradeHandlingIE());
			} else if(GUI2D.Instance.tappedObject==bikeUpgradeGUI.btn_upgradeBike_Fuel) {
				GUI2D.Instance.StartCoroutine(this.OnButtonBuyUpgradeFuelIE());
			} else if(GUI2D.Instance.tappedObject==btnBikeUpgradeTutorial) {
				GUI2D.Instance.PlayFX_YellowButtonShine(btnBikeUpgradeTutorial);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				bikeUpgradeTutorial.SetActive(false);
				this.hadUpgradeTutorial = true;
			}
		}
		
		if(bikeUpgradeTutorial.activeSelf) {
			foreach(Transform t in upgradeTutorialIcons) {
				Vector3 v = t.position;
				// The tutorial icons bob vertically between y = -170 and -130, at a rate set by
				// Time.time*3.
				v.y = -150f+Mathf.Sin(Time.time*3f)*20f;
				t.position = v;
			}
		}
	}

	IEnumerator OnButtonRestartIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		// On the first game, the first Play press only opens the tutorial. After the tutorial
		// button sets hadUpgradeTutorial, the next press moves on.
		if(User.PlayCount==1 && this.hadUpgradeTutorial==false) {
			bikeUpgradeTutorial.SetActive(true);
		} else {
			GUI2D.Instance.HideTopBarGUI();
			GUI2D.Instance.HandleNavigationNext(this);
		}
		yield return null;
	}
	
	IEnumerator OnButtonGarageIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		// All GUIs finish closing before scene index 1 loads.
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll());
		Application.LoadLevel(1);
	}
	
	IEnumerator OnButtonDoubleCashIAPIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		} else {
			PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
		}
	}
	
	IEnumerator OnButtonDoubleCashIE()
	{
		if(PluginManager.ads.IsVideoAdAvailable()) {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			// The doubling happens only when the ad plugin runs this stored callback; the button
			// is hidden right away in both branches.
			Game.LastVideoAction = () => this.OnVideoCompleted(0);
			PluginManager.ads.ShowVideoAd();
		} else {
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "No video available\nat the moment."));
		}
		btn_doubleCash.gameObject.SetActive(false);
	}
	
	IEnumerator OnButtonFacebookIE()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		} else {
			// The 3000 cash reward is guarded by IsFacebookLiked, so it is paid once. The button
			// is hidden on any online press.
			if(User.IsFacebookLiked == false) {
				User.IsFacebookLiked = true;
				User.EarnCash(3000);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				Game.Instance.OpenFacebookPage();
			}
			btn_facebook.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// This is called after a successful purchase, so it reports the new levels of the three stats.
	/// </summary>
	void SendUpgradeAnalytics()
	{
		BikeData bd = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Bike",bd.Name);
		parameters.Add("Speed",User.GetBikeLevel(bd.BikeType, eUpgrade.speed).ToString());
		parameters.Add("Handling",User.GetBikeLevel(bd.BikeType, eUpgrade.handling).ToString());
		parameters.Add("Brake",User.GetBikeLevel(bd.BikeType, eUpgrade.brake).ToString());
		parameters.Add("Screen","Results");
		PluginManager.analytics.TrackEvent(eEvent.UpgradeBike, parameters);
	}
	
	IEnumerator OnButtonBuyUpgradeSpeedIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Speed);
		// The target level is always the current level plus one; PurchaseUpgrade's return value
		// decides between the success and shop-prompt paths.
		bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)+1, eUpgrade.speed);
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike);
			// The max achievement is reported only when speed, handling and brake all equal 4
			// after this purchase.
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)==4) PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax);
			SendUpgradeAnalytics();
			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			// If the player answers Yes, this screen closes and the shop opens; No does nothing.
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI("NOT ENOUGH CASH!\nDO YOU WANT TO GET MORE?", "YES", "NO", 
					delegate() {
						GUI2D.Instance.CloseGUI(this);
						GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
					},
					null
			));
		}
	}
	
	/// <summary>
	/// Works the same way as the speed handler, but for the handling stat.
	/// </summary>
	IEnumerator OnButtonBuyUpgradeHandlingIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Handling);
		bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)+1, eUpgrade.handling);
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike);
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)==4) PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax);
			
			SendUpgradeAnalytics();
			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI("NOT ENOUGH CASH!\nDO YOU WANT TO GET MORE?", "YES", "NO", 
					delegate() {
						GUI2D.Instance.CloseGUI(this);
						GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
					},
					null
			));				
		}
	}
	
	/// <summary>
	/// The fuel button buys the brake upgrade: it raises the level that SendUpgradeAnalytics
	/// reports as "Brake".
	/// </summary>
	IEnumerator OnButtonBuyUpgradeFuelIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Fuel);
		bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)+1, eUpgrade.brake);
		if(success)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			
			PluginManager.social.ReportAchievement(eAchievement.UpgradeBike);
			if(User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)==4 && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)==4) PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax);

			SendUpgradeAnalytics();
			RefreshGUI();
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI("NOT ENOUGH CASH!\nDO YOU WANT TO GET MORE?", "YES", "NO", 
					delegate() {
						GUI2D.Instance.CloseGUI(this);
						GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
					},
					null
			));
		}
	}
	
	/// <summary>
	/// EarnCash adds the original amount once, so with 150 cash earned the player gets 150 more,
	/// and the label and result data both show 300.
	/// </summary>
	void OnVideoCompleted(int i)
	{
		Dictionary<string, string> analyticsParameters = new Dictionary<string, string>();
		PluginManager.analytics.TrackEvent(eEvent.VideoWatched_DoubleCash, analyticsParameters);
		
		User.EarnCash(cash);
		cash *= 2;
		GameLogic.Instance.resultData.cash *= 2;
		txt_cash.SetText("$"+Util.FormatCash(cash));
		isCashDoubled = true;
	}

	/// <summary>
	/// Only forwards to the base class cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
