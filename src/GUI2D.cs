using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// On the GUI camera: opens and closes the screens, keeps their back/next navigation and finds
/// the tapped object each frame. Must be created first in a scene so its Update runs first.
/// </summary>
public class GUI2D : MonoBehaviour
{
	//======================================================================
	#region VARIABLES

	public enum eID { none, garage, gm_select, results, outofenergy, pause, hud, shop, options, bikeselect, credits, premium }

	public static GUI2D Instance;

	[Space(20)]

	/// <summary>
	/// Indexed by (int)eID; null where the scene has no such screen.
	/// </summary>
	public GUI_Base[] guis;
	public TopBarGUI topBar;
	public YesNoGUI yesNoGUI;
	public ParticleSystem fxYellowShine;

	/// <summary>
	/// The object under the pointer on the frame the button went up or a touch ended, else null.
	/// </summary>
	public Transform tappedObject;

	internal List<GUI_Base> shownOrder = new List<GUI_Base>();
	internal bool escHandled;

	// Per screen: { back, next }.
	Dictionary<GUI_Base, eID[]> navigation = new Dictionary<GUI_Base, eID[]>();
	Camera cam;
	Vector3 lastTouch;
	int lastTouchCount;

	#endregion
	//======================================================================
	#region INIT

	void Awake()
	{
		Instance = this;
		cam = GetComponent<Camera>();
	}

	void Start()
	{
		if (Application.loadedLevel != 1)
			return;

		StartCoroutine(ShowOf(topBar));
		OpenGUI(User.GetBikesOwned() == 0 ? eID.bikeselect : eID.garage);
	}

	#endregion
	//======================================================================
	#region TICK

	void Update()
	{
		escHandled = false;
		tappedObject = null;
		Vector3 point = Input.mousePosition;
		bool up = Input.GetMouseButtonUp(0);
		// A touch that ended taps where it was last seen.
		if (Input.touchCount < lastTouchCount)
		{
			up = true;
			point = lastTouch;
		}
		if (Input.touchCount > 0)
			lastTouch = Input.touches[0].position;
		lastTouchCount = Input.touchCount;
		if (up)
		{
			tappedObject = Physics2D.Raycast(cam.ScreenToWorldPoint(point), Vector2.zero).transform;
		}
	}

	#endregion
	//======================================================================
	#region NAVIGATION

	public void OpenGUI(eID id, eID back = eID.none, eID next = eID.none)
	{
		GUI_Base gui = (int)id < guis.Length ? guis[(int)id] : null;
		if (gui == null)
		{
			// The menu scene (1) holds the garage.
			if (id == eID.garage && Application.loadedLevel != 1)
				Application.LoadLevel(1);
			else
				Debug.Log("OpenGUI: no " + id + " screen in this scene");
			return;
		}

		navigation[gui] = new eID[] { back, next };

		// Init runs on the active screen (ResultsGUI's Init starts its dialogs on itself); the
		// screens' Init and Show hide the base ones, so both are called by name.
		gui.gameObject.SetActive(true);
		MethodInfo init = gui.GetType().GetMethod("Init", Type.EmptyTypes);
		if (init != null)
			init.Invoke(gui, BindingFlags.DoNotWrapExceptions, null, null, null);
		// An Init that closed its own screen (e.g. no store product) cancels the opening.
		if (gui.gameObject.activeSelf)
			StartCoroutine(ShowOf(gui));
		// A dialog that Init opened counts as shown after its screen, so it answers Escape first.
		if (yesNoGUI.isShown)
		{
			shownOrder.Remove(yesNoGUI);
			shownOrder.Add(yesNoGUI);
		}
	}

	IEnumerator ShowOf(GUI_Base gui)
	{
		MethodInfo show = null;
		for (Type t = gui.GetType(); show == null; t = t.BaseType)
			show = t.GetMethod("Show", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		return (IEnumerator)show.Invoke(gui, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	public void CloseGUI(GUI_Base gui)
	{
		gui.isShown = false;
		gui.gameObject.SetActive(false);
	}

	public void HandleNavigationBack(GUI_Base gui)
	{
		Navigate(gui, 0);
	}

	public void HandleNavigationNext(GUI_Base gui)
	{
		Navigate(gui, 1);
	}

	/// <summary>
	/// Closes gui and opens its back (0) or next (1) screen, which keeps its own back and next.
	/// </summary>
	void Navigate(GUI_Base gui, int which)
	{
		CloseGUI(gui);

		eID[] nav;
		if (!navigation.TryGetValue(gui, out nav) || nav[which] == eID.none)
			return;

		eID id = nav[which];
		GUI_Base target = (int)id < guis.Length ? guis[(int)id] : null;
		eID[] own;
		if (target != null && navigation.TryGetValue(target, out own))
			OpenGUI(id, own[0], own[1]);
		else
			OpenGUI(id);
	}

	public IEnumerator CloseAll(bool withTopBar = true)
	{
		foreach (GUI_Base gui in guis)
		{
			if (gui != null && gui.isShown)
				CloseGUI(gui);
		}
		if (yesNoGUI.isShown)
			CloseGUI(yesNoGUI);
		if (withTopBar)
			HideTopBarGUI();
		yield return null;
	}

	public void HideTopBarGUI()
	{
		CloseGUI(topBar);
	}

	#endregion
	//======================================================================
	#region DIALOG

	public IEnumerator ShowYesNoGUI(string desc, string yes, string no, System.Action actionYes, System.Action actionNo)
	{
		yesNoGUI.btn_ok.gameObject.SetActive(true);
		yesNoGUI.btn_cancel.gameObject.SetActive(true);
		yesNoGUI.Init(desc, yes, no, actionYes, actionNo);
		yield return StartCoroutine(yesNoGUI.Show());
	}

	/// <summary>
	/// The yes/no dialog as a message with "OK"; with one button the cancel button is hidden.
	/// </summary>
	public IEnumerator ShowPopupGUI(int buttons, string text)
	{
		yesNoGUI.btn_ok.gameObject.SetActive(true);
		yesNoGUI.btn_cancel.gameObject.SetActive(buttons > 1);
		yesNoGUI.Init(text, "OK", "CANCEL", null, null);
		yield return StartCoroutine(yesNoGUI.Show());
	}

	public IEnumerator CloseYesNoGUI()
	{
		CloseGUI(yesNoGUI);
		yield return null;
	}

	#endregion
	//======================================================================
	#region FX

	public void PlayFX_YellowButtonShine(Transform t)
	{
		fxYellowShine.transform.position = t.position;
		fxYellowShine.Play();
	}

	#endregion
	//======================================================================
}
