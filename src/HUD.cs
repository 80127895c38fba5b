/*
 * Runs the in-race head-up display: it shows score, distance, speed and mission progress, routes
 * taps and touches to the bike and to menu actions, and runs the revive offer after a crash. The
 * integer passed to ShowHUD picks which one of four panels is visible: 1 is the normal HUD, 2 the
 * video revive, 3 the cash revive and 4 the control picker, and any other value hides all four.
 * Init must run first. It places the control buttons and, on a first play, freezes time and opens
 * the control picker until OnButtonControlSelect resumes the game. Each frame Update dispatches
 * the tapped object from GUI2D, raycasts every touch against the steering buttons and rebuilds the
 * mission rows. WaitForRevive counts down reviveT, which the revive buttons shorten or end before
 * OnVideoCompleted restarts the bike.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class HUD : GUI_Base
{
	//-------------------------------------------------------
	// REFERENCES
	//-------------------------------------------------------

	[Header("HUD ELEMENTS")]
	[Space(20)]

	public Transform btnPause;
	public Transform btnTurnLeft;
	public Transform btnTurnRight;
	public Transform btnBrake;
	public Transform btnNitro;

	[Space(10)]
	public TextMesh txt_score;
	public TextMesh txt_distance;
	public TextMesh txt_scoreMul;
	public TextMesh txt_scoreParams;
	public TextMesh txt_comboMul;
	public TextMesh txt_speed;
	public TextMesh txt_gear;

	[Space(10)]
	public MeshRenderer rend_speedometer;
	public MeshRenderer[] rend_inputIcons;

	[Space(10)]
	public GameObject[] goLightsOff;
	public GameObject[] goLightsOn;

	[Space(10)]
	public Progressbar pb_comboTime;

	[Space(10)]
	public GameObject goScore;
	public GameObject goCombo;

	[Space(10)]
	public GameObject goHUD;

	[Space(20)]
	[Header("VIDEO REVIVE ELEMENTS")]
	public GameObject goReviveForVideo;
	public Transform btnReviveVideo;
	public MeshRenderer rend_reviveVideo;
	public Transform btnReviveBackgroundVideo;

	[Header("CASH REVIVE ELEMENTS")]
	public GameObject goReviveForCash;
	public Transform btnReviveCash;
	public MeshRenderer rend_reviveCash;
	public TextMesh txt_reviveCash;
	public Transform btnReviveBackgroundCash;

	[Header("HELMET OVERLAY")]
	public MeshRenderer helmet;
	public MeshRenderer helmet_broken;

	[Header("MISSION COMPLETED")]
	public Transform trMissionCompleted;
	public TextMesh txtMissionCompletedTitle;


	[Header("CONTROL TYPES")]
	public Transform goControlTouchOneSide;
	public Transform goControlTouchTwoSides;
	public Transform goControlTilt;

	[Header("CONTROL SELECT")]

	public GameObject goControlSelect;
	public GameObject goControlSelected_Touch;
	public GameObject goControlSelected_Touch2;
	public GameObject goControlSelected_Tilt;
	public Transform  btn_controlTouch;
	public Transform  btn_controlTouch2;
	public Transform  btn_controlTilt;
	public Transform  btn_selectControl;


	[Header("MISSIONS")]
	public GameObject[] goMissionParams;
	public TextMesh[] txt_missionTitles;
	public TextMesh[] txt_missionValues;

	public GameObject[] goMissionCompleted;
	public GameObject[] goMissionFailed;
	public GameObject[] goMissionOncomingTraffic;

	public ParticleSystem[] psMissionCompleted;
	public Progressbar[] progressBars;


	//-------------------------------------------------------
	// PRIVATE MEMBERS
	//-------------------------------------------------------

	float hideWheelieTime=0;
	float hideOnComingTrafficTime=0;
	float hideTopSpeedTime=0;

	/// <summary>
	/// Seconds spent within 5 units of top speed; UpdateSpeed adds to it and resets it to zero.
	/// </summary>
	float topSpeedTime=0;
	/// <summary>
	/// Set by UpdateSpeed and read by UpdateScores, so the HIGH SPEED line reflects the last speed
	/// update.
	/// </summary>
	bool isHighSpeed=false;

	/// <summary>
	/// Gate for ShowMissionCompleted, so only one completed-mission banner slides at a time.
	/// </summary>
	int missionsInQueue=0;
	/// <summary>
	/// Kept true only while hudState is 1, so Escape pauses the game only from the normal HUD.
	/// </summary>
	bool isEscEnabled=true;

	/// <summary>
	/// Seconds left on the revive countdown. The background buttons subtract from it, and a revive
	/// button sets it to 0 to end the loop.
	/// </summary>
	float reviveT = 0;
	/// <summary>
	/// Is 1 from a revive tap until OnVideoCompleted clears it; WaitForRevive does not return while
	/// it is set.
	/// </summary>
	int reviveBtnTappedState=0;
	/// <summary>
	/// Only feeds the revive analytics event with "Cash" or "Video".
	/// </summary>
	bool isCashRevive;

	//-------------------------------------------------------
	// PUBLIC MEMBERS
	//-------------------------------------------------------
	public int hudState=-1;



	//-------------------------------------------------------
	// INIT
	//-------------------------------------------------------
	public void Init()
	{
		// Buttons are placed for the saved control type before either panel is shown.
		RefreshControls();
		if(User.PlayCount==0) {
			// With timeScale at 0, deltaTime-driven motion stops, including the icon fade, until
			// OnButtonControlSelect sets it back to 1.
			Time.timeScale=0;
			BikeController.Instance.Pause(true);
			ShowHUD(4);

			// Marks the currently saved control type in the picker.
			goControlSelected_Tilt.SetActive(User.ControlType == eControlType.Tilt);
			goControlSelected_Touch.SetActive(User.ControlType == eControlType.TouchOneSide);
			goControlSelected_Touch2.SetActive(User.ControlType == eControlType.TouchTwoSides);
		}
		else {
			ShowHUD(1);
		}

		// The coroutine runs on GUI2D, so it does not depend on this object being active; Show
		// deactivates this object.
		GUI2D.Instance.StartCoroutine(FlashInputButtons());

		// Both helmet overlays stay hidden without a helmet or in camera mode 1.
		if(!User.Helmet || User.CameraMode == 1)
		{
			helmet.gameObject.SetActive(false);
			helmet_broken.gameObject.SetActive(false);
		}

		// Scales the overlays to the screen size so they cover the whole display.
		helmet.transform.localScale = new Vector3(Game.GetScreenWidth(), Game.GetScreenHeight(), 1);
		helmet_broken.transform.localScale = new Vector3(Game.GetScreenWidth(), Game.GetScreenHeight(), 1);
	}

	//-------------------------------------------------------
	// SHOW
	//-------------------------------------------------------

	public IEnumerator Show()
	{
		gameObject.SetActive(false);

		transform.position = Vector3.down * 10000;
		// Escape takes the same path as the pause button.
		OnEscapePressed = OnButtonPauseIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	//-------------------------------------------------------
	// SHOW OVERRIDES
	//-------------------------------------------------------

	protected override bool IsEscEnabled()
	{
		return isShown && isEscEnabled;
	}

	//-------------------------------------------------------
	// DESTROOOOY!
	//-------------------------------------------------------

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	//-------------------------------------------------------
	// UPDATE
	//-------------------------------------------------------

	protected override void Update()
	{
		base.Update();
		// GUI2D reports at most one tapped transform per frame. Both revive background buttons
		// share one handler.
		if(GUI2D.Instance.tappedObject!=null) {
			if(GUI2D.Instance.tappedObject==btnPause) {
				GUI2D.Instance.StartCoroutine(OnButtonPauseIE());
			}
			else if(GUI2D.Instance.tappedObject==btnReviveVideo) {
				OnButtonRevive(true);
			}
			else if(GUI2D.Instance.tappedObject==btnReviveCash) {
				OnButtonRevive(false);
			}
			else if(GUI2D.Instance.tappedObject==btnReviveBackgroundVideo) {
				OnButtonReviveBackground();
			}
			else if(GUI2D.Instance.tappedObject==btnReviveBackgroundCash) {
				OnButtonReviveBackground();
			}
			else if(GUI2D.Instance.tappedObject==btn_controlTilt) {
				OnButtonControl(eControlType.Tilt);
			}
			else if(GUI2D.Instance.tappedObject==btn_controlTouch) {
				OnButtonControl(eControlType.TouchOneSide);
			}
			else if(GUI2D.Instance.tappedObject==btn_controlTouch2) {
				OnButtonControl(eControlType.TouchTwoSides);
			}
			else if(GUI2D.Instance.tappedObject==btn_selectControl) {
				OnButtonControlSelect();
			}
		}


		// Steering buttons are polled for every touch on every frame rather than taken as taps. A
		// held finger keeps setting its flag, and several fingers can press several buttons at
		// once.
		for (int i = 0; i < Input.touchCount; i++)
		{
			// A raycast with a zero direction returns the 2D collider under the touch point,
			// converted through the GUI camera.
			RaycastHit2D hit = Physics2D.Raycast(
				GUI2D.Instance.GetComponent<Camera>().ScreenToWorldPoint(Input.touches[i].position),
				Vector2.zero);

			if (hit.transform != null)
			{
				if(hit.transform==btnTurnLeft) {
					OnButtonTurnLeft();
				}
				else if(hit.transform==btnTurnRight) {
					OnButtonTurnRight();
				}
				else if(hit.transform==btnBrake) {
					OnButtonBrake();
				}
				else if(hit.transform==btnNitro) {
					OnButtonNitro();
				}
			}
		}

		// Mission rows are rebuilt every frame from MissionSystem's live values.
		RefreshMissions();
	}

	//-------------------------------------------------------
	// ON BUTTON CONTROL
	//-------------------------------------------------------
	void OnButtonControl(eControlType type)
	{
		// Saves the choice and reports it but leaves the picker open; only the select button
		// closes it.
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		User.ControlType = type;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("Mode", User.ControlType.ToString());
		PluginManager.analytics.TrackEvent(eEvent.ControlModeChanged, data);
		goControlSelected_Tilt.SetActive(User.ControlType == eControlType.Tilt);
		goControlSelected_Touch.SetActive(User.ControlType == eControlType.TouchOneSide);
		goControlSelected_Touch2.SetActive(User.ControlType == eControlType.TouchTwoSides);
	}
	void OnButtonControlSelect()
	{
		// Undoes the pause set in Init for a first play, then places the buttons for the chosen
		// control type.
		Time.timeScale=1;
		BikeController.Instance.Pause(false);
		ShowHUD(1);
		RefreshControls();
	}

	//-------------------------------------------------------
	// ON BUTTON PAUSE
	//-------------------------------------------------------

	IEnumerator OnButtonPauseIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// The bike is paused before the HUD closes and the pause GUI opens.
		BikeController.Instance.Pause(true);
		GUI2D.Instance.CloseGUI(this);
		GUI2D.Instance.OpenGUI(GUI2D.eID.pause,GUI2D.eID.garage,GUI2D.eID.hud);
		yield break;
	}

	//-------------------------------------------------------
	// REFRESH MISSIONS
	//-------------------------------------------------------

	void RefreshMissions()
	{
		// All three rows are hidden first, so only rows that have a mission are shown again below.
		goMissionParams[0].SetActive(false);
		goMissionParams[1].SetActive(false);
		goMissionParams[2].SetActive(false);

		MissionSystem.Level level = MissionSystem.GetActualLevel();
		for (int i = 0; i < level.missions.Count; i++)
		{
			goMissionParams[i].SetActive(true);
			txt_missionTitles[i].SetText(level.missions[i].ToStringShortName());

			bool isFailed = false;

			// A time-limited mission that is still unfinished counts as failed once race time
			// passes its limit.
			if(!MissionSystem.IsMissionFinished(i) && level.missions[i].timeLimit>0 && MissionSystem.ingameParams.time > level.missions[i].timeLimit) {
				isFailed = true;
			}

			// A distance window fails only for one-match missions, once distance passes
			// maxDistance unfinished.
			if(!MissionSystem.IsMissionFinished(i) && level.missions[i].maxDistance>0 && MissionSystem.ingameParams.distance > level.missions[i].maxDistance && level.missions[i].isOneMatch) {
				isFailed = true;
			}

			// A finished or failed row shows only its completed or failed mark.
			if(MissionSystem.IsMissionFinished(i) || isFailed) {
				goMissionCompleted[i].SetActive(!isFailed);
				goMissionFailed[i].SetActive(isFailed);

				goMissionOncomingTraffic[i].SetActive(false);
				txt_missionTitles[i].gameObject.SetActive(false);
				txt_missionValues[i].gameObject.SetActive(false);
				progressBars[i].gameObject.SetActive(false);
			}
			else {
				goMissionCompleted[i].SetActive(false);
				goMissionFailed[i].SetActive(false);

				goMissionOncomingTraffic[i].SetActive(level.missions[i].isOnlyOpposingLane);
				txt_missionTitles[i].gameObject.SetActive(true);
				txt_missionValues[i].gameObject.SetActive(true);

				// Before the window starts, the row shows the distance left. With minDistance 3000
				// and distance 1500, 1500/1000 = 1.5 is formatted before " mi".
				if(level.missions[i].maxDistance>0 && level.missions[i].minDistance>MissionSystem.ingameParams.distance) {
					txt_missionValues[i].SetText("starts in "+Util.FormatFloat( (level.missions[i].minDistance - MissionSystem.ingameParams.distance)/1000f )+" mi");
				}
				else {
					txt_missionValues[i].SetText( MissionSystem.ToStringParamProgress(i) );
				}

				// A distance-window bar appears only once distance passes minDistance.
				if(level.missions[i].maxDistance>0f) {
					progressBars[i].gameObject.SetActive(MissionSystem.ingameParams.distance>level.missions[i].minDistance);
				}

				// A mission with no time limit (-1) and no distance window has no bar.
				if(level.missions[i].timeLimit == -1 && level.missions[i].maxDistance<=0) {
					progressBars[i].gameObject.SetActive(false);
				}
				else if(level.missions[i].timeLimit>0) {
					// The time bar drains as time runs. With a limit of 60 and time 15, progress
					// is 1 - 0.25 = 0.75.
					progressBars[i].SetProgress(1 - Mathf.Clamp01( MissionSystem.ingameParams.time/level.missions[i].timeLimit) );
				}
				else {
					// The distance bar drains across the window. With min 1000, max 3000 and
					// distance 1500, progress is 1 - 500/2000 = 0.75.
					progressBars[i].SetProgress(1 - Mathf.Clamp01( (MissionSystem.ingameParams.distance-level.missions[i].minDistance)/(level.missions[i].maxDistance-level.missions[i].minDistance)) );
				}
			}
		}
	}

	//-------------------------------------------------------
	// REFRESH CONTROLS
	//-------------------------------------------------------
	void RefreshControls()
	{
		// The two-sided layout is used when the saved type matches no case.
		Transform trControl = goControlTouchTwoSides;
		switch(User.ControlType) {
			case eControlType.TouchOneSide : trControl = goControlTouchOneSide; break;
			case eControlType.TouchTwoSides : trControl = goControlTouchTwoSides; break;
			case eControlType.Tilt : trControl = goControlTilt; break;
		}

		// Each button is hidden, then shown and moved onto the same-named child of the chosen
		// layout only if that child exists. The "Wheelie" child places the nitro button.
		btnTurnLeft.gameObject.SetActive(false);
		if(trControl.FindChild("TurnLeft")!=null) {
			btnTurnLeft.gameObject.SetActive(true);
			btnTurnLeft.transform.position = trControl.FindChild("TurnLeft").transform.position;
		}

		btnTurnRight.gameObject.SetActive(false);
		if(trControl.FindChild("TurnRight")!=null) {
			btnTurnRight.gameObject.SetActive(true);
			btnTurnRight.transform.position = trControl.FindChild("TurnRight").transform.position;
		}

		btnBrake.gameObject.SetActive(false);
		if(trControl.FindChild("Brake")!=null) {
			btnBrake.gameObject.SetActive(true);
			btnBrake.transform.position = trControl.FindChild("Brake").transform.position;
		}

		btnNitro.gameObject.SetActive(false);
		if(trControl.FindChild("Wheelie")!=null) {
			btnNitro.gameObject.SetActive(true);
			btnNitro.transform.position = trControl.FindChild("Wheelie").transform.position;
		}
	}

	//-------------------------------------------------------
	// UPDATE SCORES
	//-------------------------------------------------------

	public void UpdateScores(int _score, int _distance, int _combo, int _comboMult, float _scoreMult, float _comboTimeT, float wheelieTime, float onComingTrafficTime)
	{
		txt_score.SetText(Util.FormatCash(_score));
		txt_distance.SetText(Util.FormatFloat(_distance/1000f)+" mi");
		// The multiplier is rounded for display, so 2.6 shows as "x3".
		txt_scoreMul.SetText("x"+Mathf.RoundToInt( _scoreMult ));
		txt_comboMul.SetText("x"+_comboMult);

		pb_comboTime.SetProgress( _comboTimeT );

		// Builds one line per active bonus; the high-speed line depends on the last UpdateSpeed
		// call.
		string s = string.Empty;
		if(isHighSpeed) {
			s += "HIGH SPEED\n";
		}
		if(wheelieTime>0) {
			s += "WHEELIE\n";
		}
		if(onComingTrafficTime>0) {
			s += "ONCOMING TR.\n";
		}
		txt_scoreParams.SetText(s);

		// The combo panel is visible only while the combo multiplier is above zero.
		goCombo.SetActive( _comboMult>0 );
	}

	public void UpdateSpeed(int _speed, int _maxspeed)
	{
		txt_speed.SetText(Util.ConvertToFakeSpeed(_speed)+"");
		// High speed starts at 80% of max. With a max of 200, that is any speed of 160 or more.
		isHighSpeed = _speed >= _maxspeed*0.8f;
		// Top-speed time grows by deltaTime each call at max-5 or above (195 for a max of 200), so
		// it assumes one call per frame.
		if(_speed >= _maxspeed-5) {
			topSpeedTime+=Time.deltaTime;
		}
		else {
			topSpeedTime = 0;
		}
	}

	//-------------------------------------------------------
	// SHOW MISSION COMPLETED
	//-------------------------------------------------------
	public IEnumerator ShowMissionCompleted(MissionSystem.Mission mission)
	{
		// Waits while another banner is sliding. Coroutines resume one at a time, so the first to
		// see 0 takes the slot.
		while(missionsInQueue>0) {
			yield return 0;
		}
		missionsInQueue++;

		List<MissionSystem.Mission> missions = MissionSystem.GetActualLevel().missions;
		//play fx
		for (int i = 0; i < missions.Count; i++)
		{
			// Plays the particle effect of the first level mission with the same type.
			if(missions[i].type == mission.type) {
				psMissionCompleted[i].Play();
				break;
			}
		}

		txtMissionCompletedTitle.SetText( mission.ToString(), 4,500,50 );

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Mission_Complete_01);

		float t = 0;
		Vector3 pos = trMissionCompleted.localPosition;

		//fade in
		while(t<1f) {
			// At 2 per second, each slide takes about half a second, moving the banner from y 150
			// to 0 and back.
			t += Time.deltaTime*2;
			pos.y = Mathf.Lerp(150,0, t);
			trMissionCompleted.localPosition = pos;
			yield return 0;
		}

		//wait
		yield return new WaitForSeconds(5);

		//fade out
		t = 0;
		while(t<1f) {
			t += Time.deltaTime*2;
			pos.y = Mathf.Lerp(0,150, t);
			trMissionCompleted.localPosition = pos;
			yield return 0;
		}
		// Frees the slot for the next queued banner.
		missionsInQueue--;
	}

	//-------------------------------------------------------
	// SHOW HUD
	//-------------------------------------------------------
	public void ShowHUD(int n)
	{
		// The state is kept public so other code can read which panel is up.
		hudState = n;
		isEscEnabled = n==1;

		// Each panel is null-checked, so a HUD without some panels still switches the others.
		if(goHUD!=null) {
			goHUD.SetActive( n == 1 );
		}
		if(goReviveForVideo!=null) {
			goReviveForVideo.SetActive( n == 2 );
		}
		if(goReviveForCash!=null) {
			goReviveForCash.SetActive( n == 3 );
		}
		if(goControlSelect != null) {
			goControlSelect.SetActive( n == 4 );
		}
		Debug.Log("---------------------- SHOW HUD - "+n);
	}

	//-------------------------------------------------------
	// WAIT FOR REVIVE
	//-------------------------------------------------------
	public IEnumerator WaitForRevive()
	{

		// No revive is offered during the first five plays; the coroutine returns at once.
		if(User.PlayCount<5) {
			yield break;
		}
		// Video is preferred; the cash offer appears only with at least 500 cash, which is also
		// the price shown.
		if(PluginManager.ads.IsVideoAdAvailable()) {
			ShowHUD(2);
		}
		else if(User.Cash>=500) {
			ShowHUD(3);
			txt_reviveCash.SetText("$"+Util.FormatCash(500));
		}
		else {
			yield break;
		}

		// The offer lasts 4 seconds while the button alpha rises from 0 to 1. With 1 second left,
		// alpha is 1 - 1/4 = 0.75.
		reviveT = 4;
		while(reviveT > 0) {
			reviveT -= Time.deltaTime;
			if(rend_reviveVideo!=null) {
				rend_reviveVideo.material.SetFloat("_Alpha", 1 - reviveT/4 );
			}
			if(rend_reviveCash!=null) {
				rend_reviveCash.material.SetFloat("_Alpha", 1 - reviveT/4 );
			}
			yield return 0;
		}

		// Without a revive, state 0 hides every panel; GameLogic.wasRevived is set in
		// OnVideoCompleted.
		if(!GameLogic.wasRevived) {
			ShowHUD(0);
		}
		yield return new WaitForSeconds(0.2f);
		// After a revive tap, the caller is held here until OnVideoCompleted clears the state, for
		// example while a video plays.
		while(reviveBtnTappedState>0)
		{
			yield return 0;
		}

	}

	IEnumerator FlashInputButtons()
	{
		Color c = Color.white;
		c.a = 0.75f;
		// Fades the input icons from alpha 0.75 to 0.3 at 0.05 per second, which is about 9
		// seconds of scaled time.
		while(c.a > 0.3f) {
			c.a -= Time.deltaTime * 0.05f;
			foreach (Renderer rend in rend_inputIcons) {
				// A missing icon or material stops the fade for all icons.
				if(rend == null || rend.material == null) {
					yield break;
				}
				rend.material.color = c;
			}
			yield return 0;
		}
	}

	//-------------------------------------------------------
	// ON BUTTON IGNORE TURN
	//-------------------------------------------------------
	void OnButtonTurnLeft()
	{
		// Called for each touching finger every frame, so the flag stays set while the button is
		// held.
		BikeController.Instance.turnLeft = true;
		BikeController.Instance.turning = 1;
	}
	void OnButtonTurnRight()
	{
		BikeController.Instance.turnRight = true;
		BikeController.Instance.turning = 1;
	}
	void OnButtonBrake()
	{
		BikeController.Instance.brake = true;
	}
	void OnButtonNitro()
	{
		BikeController.Instance.nitro = true;
	}

	//-------------------------------------------------------
	// ON BUTTON REVIVE
	//-------------------------------------------------------
	void OnButtonRevive(bool forVideo)
	{
		// Marks a pending revive so WaitForRevive keeps waiting after its countdown.
		reviveBtnTappedState = 1;
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// Ends the countdown loop on its next frame.
		reviveT = 0;

		ShowHUD(1);

		// When video was chosen but no ad is available any more, the cash branch runs instead.
		if(forVideo && PluginManager.ads.IsVideoAdAvailable()) {
			// The revive finishes when Game.LastVideoAction is invoked after the ad.
			Game.LastVideoAction = () => {OnVideoCompleted(0);};
			isCashRevive = false;
			PluginManager.ads.ShowVideoAd();
		}
		else {
			User.ReviveForCash();
			isCashRevive = true;
			// A cash revive finishes at once, before the countdown loop checks wasRevived.
			OnVideoCompleted(0);
		}
	}

	void OnButtonReviveBackground()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		// Each background tap cuts 2 seconds, so two taps from a full countdown end it.
		reviveT -= 2;
	}

	void OnVideoCompleted(int i)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("Type", isCashRevive ? "Cash" : "Video");

		PluginManager.analytics.TrackEvent(eEvent.Revive, data);
		// Clearing the state releases the final wait in WaitForRevive.
		reviveBtnTappedState = 0;

		GameLogic.Instance.Revive();
		GameLogic.wasRevived = true;
    	BikeController.Instance.Restart(false);
    	SoundManager.Instance.PlayMusic(false);
		// The ambient track follows the level type, with Desert used for all non-storm levels.
		SoundManager.Instance.PlayAmbient((RoadGenerator.Instance.levelData.LevelType == eLevel.TropicalStorm ? SoundManager.eAmbientType.Tropical_Storm : SoundManager.eAmbientType.Desert));

    	// Brings the HUD back even if WaitForRevive hid all panels while the video played.
    	ShowHUD(1);

	}


}
