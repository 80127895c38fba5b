/*
 * Keeps the top bar's cash, bike count, level and progress bar current, and turns button taps into
 * screen changes. Update throttles display refreshes to every half second and taps to one per
 * second. Each handler closes all screens and then opens the requested one, using activeGUIID to
 * skip a screen that is already open.
 */
using UnityEngine;
using System.Collections;

public class TopBarGUI : GUI_Base
{
	//======================================================================
	#region VARIABLES

	[Space(20)]

	public Transform btn_freeCash;
	public Transform btn_moreCash;
	public Transform btn_options;
	public Transform btn_missions;

	[Space(10)]

	public TextMesh txt_bikeCount;
	public TextMesh txt_cash;

	[Space(10)]

	public TextMesh txt_level;
	public Progressbar pb_level;

	/// <summary>
	/// The one-second tap cooldown is static, so every TopBarGUI instance shares it.
	/// </summary>
	static float lastTapTime = 0f;
	/// <summary>
	/// This is read here but never set in this class. It decides whether a button is ignored and is
	/// passed to OpenGUI.
	/// </summary>
	public static GUI2D.eID activeGUIID;

	#endregion
	//======================================================================
	#region HANDLE STATE

	static float lastSavedLevelProgress = 0;

	void RefreshGUI()
	{
		// refreshTimer starts at 0, so the first Update refreshes at once and later ones every 0.5
		// seconds.
		refreshTimer -= Time.deltaTime;
		if(refreshTimer > 0) return;
		
		refreshTimer = 0.5f;

		txt_cash.SetText("$" + Util.FormatCash(User.Cash));
		txt_bikeCount.SetText(string.Format("YOU OWN\n{0}/{1} BIKES", User.GetBikesOwned(), User.GetBikesMax()));

		// The level is shown one-based, so MissionLevel 0 displays as 1.
		txt_level.SetText((User.MissionLevel + 1) + "");

		float actualLevelProgress = MissionSystem.GetActualLevelProgress();
		// The bar animates only when the last value was above zero and below the new one, so 0.3
		// then 0.5 animates from 0.3 to 0.5. A first reading or a drop jumps straight to the
		// value.
		if(lastSavedLevelProgress > 0 && lastSavedLevelProgress < actualLevelProgress)
		{
			pb_level.SetProgress(lastSavedLevelProgress, actualLevelProgress, 1);
		}
		else
		{
			pb_level.SetProgress(actualLevelProgress);
		}

		lastSavedLevelProgress = actualLevelProgress;
	}

	#endregion
	//======================================================================
	#region TICK

	float refreshTimer = 0;
	protected override void Update()
	{
		base.Update();
		
		// The refresh runs before the cooldown check, so labels keep updating after a tap.
		RefreshGUI();
		
		if (Time.time - lastTapTime < 1f)
		{
			return;
		}
		
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_freeCash)
			{
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonFreeCashIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_moreCash)
			{
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonMoreCashIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_options)
			{
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonOptionsIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_missions)
			{
				lastTapTime = Time.time;
				GUI2D.Instance.StartCoroutine(OnButtonMissionsIE());
			}
		}
	}

	#endregion
	//======================================================================
	#region BUTTON HANDLERS

	IEnumerator OnButtonOptionsIE()
	{
		//already opened
		if(activeGUIID == GUI2D.eID.options)
		{
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		GUI2D.Instance.PlayFX_YellowButtonShine(btn_options);

		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));

		GUI2D.Instance.OpenGUI(GUI2D.eID.options, activeGUIID);
	}

	IEnumerator OnButtonMoreCashIE()
	{
		//already opened
		if(activeGUIID == GUI2D.eID.shop)
		{
			yield break;
		}

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		GUI2D.Instance.PlayFX_YellowButtonShine(btn_moreCash);

		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));

		GUI2D.Instance.OpenGUI(GUI2D.eID.shop, activeGUIID);
	}

	/// <summary>
	/// Free cash opens the same shop screen as more cash.
	/// </summary>
	IEnumerator OnButtonFreeCashIE()
	{
		//already opened
		if(activeGUIID == GUI2D.eID.shop)
		{
			yield break;
		}
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		GUI2D.Instance.PlayFX_YellowButtonShine(btn_freeCash);

		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(false));

		GUI2D.Instance.OpenGUI(GUI2D.eID.shop, activeGUIID);
	}


	IEnumerator OnButtonMissionsIE()
	{
		yield break;
	}
	
	#endregion
	//======================================================================
}
