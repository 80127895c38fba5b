/*
 * Runs the shop screen. It shows prices and owned states for cash packs and three one-off
 * purchases, and it turns taps into coroutines started on GUI2D.Instance. It also scrolls a
 * horizontal strip of packs by mouse drag with inertia. Pack 0 is a free rewarded video and packs
 * 1 to 4 are the four IapPack products, so iapPackValues, iapPackPrices, btn_buyPack and both text
 * arrays share one index. Every purchase handler shows a popup instead when the device is offline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopGUI : GUI_Base
{
	//======================================================================
	#region VARIABLES

	[Space(20)]

	public Transform btn_back;
	public Transform btn_buyNoAds;
	public Transform btn_buyDoubleCash;
	public Transform btn_buyNoEnergy;
	public Transform btn_restore;
	public Transform btn_facebook;

	[Space(10)]

	public Transform[] btn_buyPack;

	public TextMesh[] txt_pack_value;
	public TextMesh[] txt_pack_price;

	public TextMesh txt_noads_price;
	public TextMesh txt_doublcash_price;
	public TextMesh txt_noenergy_price;

	[Space(10)]

	public Transform cashPackScroller;

	[Space(10)]

	public GameObject goNoAdsNo;
	public GameObject goNoAdsYes;
	public GameObject goDoubleCashNo;
	public GameObject goDoubleCashYes;
	public GameObject goNoEnergyNo;
	public GameObject goNoEnergyYes;

	/// <summary>
	/// Cash granted per pack. Init replaces entry 0 with the rewarded-video reward. The list is
	/// static, so that value is shared by every ShopGUI.
	/// </summary>
	public static List<int> iapPackValues = new List<int>{
		2000,
		30000,
		80000,
		300000,
		1000000
	};

	/// <summary>
	/// RefreshGUI never writes entry 0, which belongs to the video pack. Entries 1 to 4 keep their
	/// placeholder until the IAP plugin reports products.
	/// </summary>
	public static List<string> iapPackPrices = new List<string>{
		"",
		"N/A",
		"N/A",
		"N/A",
		"N/A"
	};

	/// <summary>
	/// Drag state for UpdateScroll: isDown marks an active drag, dragStart holds the mouse position
	/// from the previous frame, and scrollSpeed is the strip's velocity in units per second.
	/// </summary>
	bool isDown = false;
	Vector3 dragStart;
	float scrollSpeed = 0f;

	#endregion
	//======================================================================
	#region INIT

	public void Init()
	{
		// This runs before RefreshGUI so that the video pack label shows the current reward rather
		// than the default 2000.
		iapPackValues[0] = User.GetRewardedVideoReward();
		RefreshGUI();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	void OnVideoCompleted(int i)
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();
		PluginManager.analytics.TrackEvent(eEvent.VideoWatched_FreeCash, analPars);

		// Credits the amount Init last stored in iapPackValues[0], which matches what the video
		// pack label showed.
		User.EarnCash(iapPackValues[0]);
	}

	#endregion
	//======================================================================
	#region HANDLE STATE

	public void RefreshGUI()
	{
		goNoAdsNo.SetActive(!User.HasNoAdsIAP);
		goNoAdsYes.SetActive(User.HasNoAdsIAP);
		goDoubleCashNo.SetActive(!User.HasDoubleCashIAP);
		goDoubleCashYes.SetActive(User.HasDoubleCashIAP);
		goNoEnergyNo.SetActive(!User.HasPremiumIAP);
		goNoEnergyYes.SetActive(User.HasPremiumIAP);

		// Prices are overwritten only when the plugin has a product list, so a pending or failed
		// store query leaves N/A visible.
		txt_noads_price.SetText("N/A");
		txt_doublcash_price.SetText("N/A");
		txt_noenergy_price.SetText("N/A");

		if (PluginManager.iap.GetIAPProducts() != null)
		{
			iapPackPrices[1] = PluginManager.iap.GetIAPProduct(eIAP.IapPack0_C).formattedPrice;
			iapPackPrices[2] = PluginManager.iap.GetIAPProduct(eIAP.IapPack1_C).formattedPrice;
			iapPackPrices[3] = PluginManager.iap.GetIAPProduct(eIAP.IapPack2_C).formattedPrice;
			iapPackPrices[4] = PluginManager.iap.GetIAPProduct(eIAP.IapPack3_C).formattedPrice;
			
			txt_noads_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.NoAds_NC).formattedPrice);
			txt_doublcash_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.DoubleCash_NC).formattedPrice);
			txt_noenergy_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.Premium_NC).formattedPrice);
		}

		// Both loops index the static five-entry lists by text index, so neither text array may be
		// longer than five.
		for (int i = 0; i < txt_pack_value.Length; i++)
		{
			txt_pack_value[i].SetText("+$" + Util.FormatCash(iapPackValues[i]));
		}

		for (int i = 0; i < txt_pack_price.Length; i++)
		{
			txt_pack_price[i].SetText(iapPackPrices[i]);
		}

		// After IsFacebookLiked is set, the button stays hidden, so the reward can be claimed
		// once.
		btn_facebook.gameObject.SetActive(!User.IsFacebookLiked);
	}

	public IEnumerator Show()
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();
		// When Cash is an integer, dividing and multiplying by 1000 drops the last three digits,
		// so 12345 is reported as 12000.
		analPars.Add("Cash", (User.Cash / 1000 * 1000).ToString());
		
		PluginManager.analytics.TrackEvent(eEvent.Opened_Shop, analPars);

		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000f;

		// While the shop is open, Escape goes to the back handler.
		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}
	
	protected override void Update()
	{
		base.Update();
		

		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_back)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyNoAds)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyNoAdsIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyDoubleCash)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyDoubleCashIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyNoEnergy)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyNoEnergyIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_restore)
			{
				GUI2D.Instance.StartCoroutine(OnButtonRestoreIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_facebook)
			{
				GUI2D.Instance.StartCoroutine(OnButtonFacebookIE());
			}
			else
			{
				// A tapped pack button passes its array index on as the pack index.
				for (int i = 0; i < btn_buyPack.Length; i++)
				{
					if (GUI2D.Instance.tappedObject == btn_buyPack[i])
					{
						GUI2D.Instance.StartCoroutine(OnButtonBuyPackIE(i));
					}
				}
			}
		}

		// Scrolling is processed every frame, whether or not anything was tapped.
		UpdateScroll();
	}

	bool IsValidScrollInputPosition()
	{
		float value = Input.mousePosition.y;
		// Drags may only start more than 150 pixels from the bottom and 100 from the top. On a
		// 1080-pixel screen that is y between 150 and 980.
		return (value < Screen.height - 100 && value > 150f);
	}


	void UpdateScroll()
	{
		if(Input.GetMouseButtonDown(0) && IsValidScrollInputPosition())
		{
			if(Input.mousePosition.x < Screen.width)
			{
				isDown = true;
				dragStart = Input.mousePosition;
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			isDown = false;
		}
		if(isDown)
		{
			// Each frame, the horizontal mouse travel as a fraction of screen width adds to the
			// speed. Resetting dragStart means only new movement counts.
			float diff = (Input.mousePosition - dragStart).x;
			diff /= Screen.width;
			dragStart = Input.mousePosition;
			scrollSpeed += diff * 300000f * Time.deltaTime;
		}
		
		// Each frame removes 5*deltaTime of the speed, about 8 percent at 60 fps, so the strip
		// coasts to a stop after release.
		scrollSpeed -= scrollSpeed * Time.deltaTime * 5f;
		
		float screenEnd = Game.GetScreenWidth() * 0.5f;
		Vector3 pos = cashPackScroller.transform.position;

		pos.x += scrollSpeed * Time.deltaTime;

		// Clamp range, with screenEnd as half of Game.GetScreenWidth(). For a width of 1000,
		// maxPos = max(-650, -500) = -500 and minPos = min(-500 - 1300 + 1000, -500) = -800. For a
		// width of 2000, both are -650, so the strip stays fixed.
		float packStripWidth = 1300f;
		float maxPos = Mathf.Max(-packStripWidth/2, -screenEnd);
		float minPos = Mathf.Min(maxPos - packStripWidth + (screenEnd*2), maxPos);
		
		pos.x = Mathf.Clamp(pos.x, minPos, maxPos);
		
		cashPackScroller.transform.position = pos;
	}

	#endregion
	//======================================================================
	#region BUTTON HANDLERS

	IEnumerator OnButtonBackIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

		GUI2D.Instance.HandleNavigationBack(this);

		yield break;
	}

	IEnumerator OnButtonBuyPackIE(int packIdx)
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else
		{
			switch(packIdx)
			{
				case 0:
				{
					if (PluginManager.ads.IsVideoAdAvailable())
					{
						// No cash is granted here. The credit is stored as Game.LastVideoAction
						// before the ad is shown.
						Game.LastVideoAction = delegate 
						{ 
							OnVideoCompleted(0);
						};
						PluginManager.ads.ShowVideoAd();
					}
					else
					{
						yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "No video available\nat the moment."));
					}
				}
				break;
				
				// Pack numbers are one ahead of the product names: pack 1 buys IapPack0_C and pack
				// 4 buys IapPack3_C.
				case 1:
				{
					PluginManager.iap.PurchaseProduct(eIAP.IapPack0_C);
				}
				break;
				
				case 2:
				{
					PluginManager.iap.PurchaseProduct(eIAP.IapPack1_C);
				}
				break;
				
				case 3:
				{
					PluginManager.iap.PurchaseProduct(eIAP.IapPack2_C);
				}
				break;
				
				case 4:
				{
					PluginManager.iap.PurchaseProduct(eIAP.IapPack3_C);
				}
				break;
			}
		}
	}


	IEnumerator OnButtonBuyNoAdsIE()
	{
		// An item the user already owns returns before the click sound, so tapping it does
		// nothing.
		if(User.HasNoAdsIAP)
		{
			yield break;
		}

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.NoAds_NC);
		}
	}

	IEnumerator OnButtonBuyDoubleCashIE()
	{
		if(User.HasDoubleCashIAP)
		{
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
		}
	}

	/// <summary>
	/// The no-energy button is tied to the Premium product and to User.HasPremiumIAP.
	/// </summary>
	IEnumerator OnButtonBuyNoEnergyIE()
	{
		if(User.HasPremiumIAP)
		{
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.Premium_NC);
		}
	}

	IEnumerator OnButtonRestoreIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else
		{
			PluginManager.iap.RestorePurchase();
		}
	}

	IEnumerator OnButtonFacebookIE()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, "Please check your\ninternet connection."));
		}
		else if(!User.IsFacebookLiked)
		{
			// The flag and the 3000 cash are set before the page opens. RefreshGUI then hides the
			// button.
			User.IsFacebookLiked = true;
			User.EarnCash(3000);

			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

			Game.Instance.OpenFacebookPage();

			RefreshGUI();
		}
	}

	#endregion
	//======================================================================
}
