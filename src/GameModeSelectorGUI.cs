/*
 * Mode selection screen shown before a run. Init uses the mission level, premium state and best
 * scores to set locks, the fuel display and mode highlights. It may also show a fullscreen ad,
 * which starts a one-second tap lock. Update counts that lock down, sends taps to their handlers
 * and redraws the lives bar every frame. Picking a mode writes User.GameMode and redraws the
 * highlights. Play spends one life and loads the game scene, or swaps to the out-of-energy screen.
 */
using UnityEngine;
using System.Collections;

public class GameModeSelectorGUI : GUI_Base {

	[Space(20)]	
	public Transform btn_back;
	public Transform btn_play;
	public Transform btn_oneWay;
	public Transform btn_twoWay;
	public Transform btn_ranking;
	
	[Space(10)]
	public TextMesh txt_highscore_oneWay;
	public TextMesh txt_highscore_twoWay;	
	public GameObject go_OneWay_selected;
	public GameObject go_TwoWay_selected;
	public GameObject go_TwoWay_locked;
	
	[Space(10)]
	public GameObject   goFuel;
	public Progressbar 	pbFuel;
	public MeshRenderer rendFuel;
	public TextMesh 	txt_fuelTime;
	
	public TextMesh 	txt_twoWayUnlockLevel;
	
	/// <summary>
	/// Seconds left during which taps are ignored; Init sets it to 1 when an ad is shown, and
	/// Update decrements it.
	/// </summary>
	float 	denyTime;
	/// <summary>
	/// Set once Play has spent a life so repeated taps during the closing coroutine spend no more;
	/// it is never reset here.
	/// </summary>
	bool 	isPlayTapped;
	
	public void Init() {
		TopBarGUI.activeGUIID = GUI2D.eID.gm_select;
		
		goFuel.SetActive(!User.HasPremiumIAP);
		
		// Two-way unlocks at mission level 5; until then its collider is disabled so it cannot be
		// tapped.
		bool twoWayUnlocked = User.MissionLevel>=5;
		go_TwoWay_locked.SetActive(!twoWayUnlocked);
		btn_twoWay.GetComponent<BoxCollider2D>().enabled = twoWayUnlocked;
		
		txt_twoWayUnlockLevel.SetText((5+1).ToString());
		
		RefreshModes();
		
		
		//// show ads?
		denyTime=0;
		// The counter rises on every Init, and an ad may show when count mod 3 is not 1: counts 2
		// and 3 qualify, 4 does not. It also needs more than five plays, ads enabled and a cached
		// ad.
		GameLogic.PossibleAdCount++;
		if( GameLogic.PossibleAdCount%3!=1 && User.PlayCount>5 && PluginManager.ads.AdsEnabled && PluginManager.ads.HasCachedFullscreenAd()) {
			denyTime = 1;
			PluginManager.ads.ShowFullscreenAd();
		}
		
	}
	
	public IEnumerator Show() {
		
		// make gui invisible
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;
		
		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
		
		MissionSystem.OnResetLastMatchData();
	}
	
	protected override void Update() {
		
		base.Update();
		
		// The value keeps falling below zero after the lock ends; only <= 0 is tested.
		denyTime-=Time.deltaTime;
		
		// buttons
		if( GUI2D.Instance.tappedObject != null && denyTime<=0 ) {
			
			if( GUI2D.Instance.tappedObject == btn_oneWay ) {
				GUI2D.Instance.StartCoroutine(OnButtonNormalIE());
			}
			else if( GUI2D.Instance.tappedObject == btn_twoWay ) {
				GUI2D.Instance.StartCoroutine(OnButtonReverseIE());
			}
			else if( GUI2D.Instance.tappedObject == btn_back ) {
				GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			}
			else if( GUI2D.Instance.tappedObject == btn_play ) {
				GUI2D.Instance.StartCoroutine( OnButtonPlayIE() );
			}
			else if( GUI2D.Instance.tappedObject == btn_ranking ) {
				OnButtonRanking();
			}

		}
		
		RefreshEnergy();
	}
	
	void RefreshModes() {
		
		txt_highscore_oneWay.text = Util.FormatCash( User.BestScoreOneWay );
		txt_highscore_twoWay.text = Util.FormatCash( User.BestScoreTwoWay );
		
		go_OneWay_selected.SetActive( User.GameMode == eGameMode.Normal );
		go_TwoWay_selected.SetActive( User.GameMode == eGameMode.Reverse );
		
	}

	void RefreshEnergy() {
		int lives = User.Lives;
		// With 3 of 6 lives the bar is 0.5 wide.
		float progress = lives/(float)User.LivesMax;
		pbFuel.SetProgress(progress);
		rendFuel.material.mainTextureScale = new Vector2(progress,1);
		
		// Below the maximum the recharge countdown is shown; at or above it the label reads FULL.
		if( lives<User.LivesMax ) {
			txt_fuelTime.SetText( Util.GetFormattedTime(User.GetRechargeCountdown()) );	
		}
		else {
			txt_fuelTime.SetText( "FULL" );	
		}
	}
	
	IEnumerator OnButtonNormalIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		User.GameMode = eGameMode.Normal;
		RefreshModes();

		yield break;
	}
	
	IEnumerator OnButtonReverseIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		User.GameMode = eGameMode.Reverse;
		RefreshModes();

		yield break;
	}
	
	IEnumerator OnButtonBackIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		
		// In scene 1 this navigates back through the GUI stack; from any other scene it loads
		// scene 1.
		if( Application.loadedLevel==1 ) {
			GUI2D.Instance.HandleNavigationBack(this);
		}
		else {
			Application.LoadLevel( 1 );
		}
		
		yield break;
	}
	
	IEnumerator OnButtonPlayIE() {
		
		if( isPlayTapped ) {
			yield break;
		}
		
		// When ConsumeLives returns false, this screen is replaced by the out-of-energy screen.
		if( User.ConsumeLives(1) ) {
			
			isPlayTapped = true;
			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			
			// All GUIs finish closing before the game scene loads.
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(true));
			Application.LoadLevel("game");
		}
		else {
			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
			
			GUI2D.Instance.CloseGUI(this);
			GUI2D.Instance.OpenGUI(GUI2D.eID.outofenergy, GUI2D.eID.none, GUI2D.eID.none);
		}
	}
	
	void OnButtonRanking() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		PluginManager.social.ShowLeaderboards();
	}
}
