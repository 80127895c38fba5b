/*
 * Premium-purchase screen. Init looks up the store product and shows its formatted price, or
 * navigates back when there is no store plugin or no product. Show logs an analytics event, hides
 * the screen, parks it at y 10000 and routes Escape to the close handler before running the base
 * show. Update polls the tapped object each frame to either close or start the purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyPremiumGUI : GUI_Base {
   
	[Space(20)]	
	public Transform 	btn_close;
	public Transform	btn_buy;
	public TextMesh		txt_price;
	
	public void Init() {
		
		IAPProduct product = null;
		// When PluginManager.iap is null, product stays null and the screen navigates back.
		if( PluginManager.iap != null ) {
			product = PluginManager.iap.GetIAPProduct(eIAP.Premium_NC);
		}

		if( product != null ) {
		
            txt_price.SetText( product.formattedPrice );
		}
		else {
			// no valid iap product, cancel
			GUI2D.Instance.HandleNavigationBack(this);
		}
	}
	
	protected override void Update() {
		
		base.Update();
		
		// buttons
		if( GUI2D.Instance.tappedObject != null ) {
			
			if( GUI2D.Instance.tappedObject == btn_close  ) {
				GUI2D.Instance.StartCoroutine(OnButtonCloseIE());
			}
			
			if( GUI2D.Instance.tappedObject == btn_buy  ) {
				GUI2D.Instance.StartCoroutine(OnButtonBuyIE());
			}
		}
	}
	
	public IEnumerator Show() {
		
		Dictionary<string, string> analPars = new Dictionary<string, string>();
		PluginManager.analytics.TrackEvent(eEvent.Opened_PremiumMembership, analPars);
		
		// make gui invisible
		gameObject.SetActive(false);
		Vector3 pos = transform.position;
		pos.y = 10000;
		transform.position = pos;	
		
		OnEscapePressed = OnButtonCloseIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}
	
	IEnumerator OnButtonCloseIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}
	
	IEnumerator OnButtonBuyIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// This only starts the purchase; the screen stays open and no result is handled here.
		PluginManager.iap.PurchaseProduct(eIAP.Premium_NC);
		
		yield break;
	}
}
