/*
 * Drives the engine host directly. Start resets it and loads the menu scene, and every helper
 * after it sets one host input, advances fixed frames through Frame or Wait, then clears that
 * input or leaves it set. Find and Tap share ScreenPoint, so a tap lands on the collider's centre,
 * where GUI2D's raycast looks for it. Show reads the active screens' hierarchies and User's state.
 * The helpers use GUI2D.Instance, which exists only after Start has built a scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part: loads the scenes, runs frames at 30 a second of game time and delivers taps,
/// touches, the back key and tilt. The console start and the tests both drive the game through it.
/// </summary>
public static class Play
{
	/// <summary>
	/// Each Frame(Step) advances 1/30 s of game time, so one second of Wait is 30 frames.
	/// </summary>
	public const float Step = 1f / 30f;

	public static void Start(string prefsFile = null)
	{
		EngineHost.Reset();
		EngineHost.prefsFile = prefsFile;
		Scenes.Register();
		EngineHost.LoadScene(1);
		// TopBarGUI ignores taps in the first second.
		Wait(1);
	}

	public static void Wait(float seconds)
	{
		// The 0.001 margin stops float rounding from adding a frame: thirty additions of 1/30 may
		// leave t a hair under 1, which would otherwise run a 31st frame. A zero or negative wait
		// runs no frames.
		for (float t = 0; t < seconds - 0.001f; t += Step)
			EngineHost.Frame(Step);
	}

	static Vector3 ScreenPoint(Transform t)
	{
		// Adding the collider offset gives the box's centre, which GUI2D's Physics2D raycast hits;
		// t needs a BoxCollider2D, which Find checks.
		return GUI2D.Instance.GetComponent<Camera>().WorldToScreenPoint(t.position + (Vector3)t.GetComponent<BoxCollider2D>().offset);
	}

	/// <summary>The shown, tappable object of that name inside the view.</summary>
	public static Transform Find(string name)
	{
		foreach (GameObject go in EngineHost.Objects)
		{
			if (go.name != name || !go.activeInHierarchy || go.GetComponent<BoxCollider2D>() == null)
				continue;
			Vector3 p = ScreenPoint(go.transform);
			// Only an on-screen point counts, so a same-named copy scrolled out of view is passed
			// over; the first match in EngineHost.Objects order wins.
			if (p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height)
				return go.transform;
		}
		// A missing name prints a line instead of throwing, so a script goes on and Tap or Hold
		// does nothing.
		Console.WriteLine("nothing named " + name + " to tap");
		return null;
	}

	public static void Tap(string name)
	{
		Transform t = Find(name);
		if (t == null)
			return;
		EngineHost.mousePosition = ScreenPoint(t);
		// The button is down for one frame and up for the next, which is the frame where GUI2D's
		// GetMouseButtonUp raycasts at mousePosition.
		EngineHost.mouseButton = true;
		EngineHost.Frame(Step);
		EngineHost.mouseButton = false;
		EngineHost.Frame(Step);
		Wait(0.5f);
	}

	public static void Hold(string name, float seconds)
	{
		Transform t = Find(name);
		if (t == null)
			return;
		EngineHost.touches = new Vector2[] { ScreenPoint(t) };
		Wait(seconds);
		// Emptying touches drops touchCount, so GUI2D also taps where the touch was last seen.
		EngineHost.touches = new Vector2[0];
	}

	public static void Drag(float dx)
	{
		Vector3 p = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
		EngineHost.mousePosition = p;
		EngineHost.mouseButton = true;
		// Drags in ten frames from the screen centre; with dx 300 the held frames see offsets 0,
		// 30 … 270, and the release frame sees the full 300.
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.Frame(Step);
			EngineHost.mousePosition = p + Vector3.right * dx * i / 10f;
		}
		EngineHost.mouseButton = false;
		Wait(1);
	}

	public static void Key()
	{
		EngineHost.keyDown = KeyCode.Escape;
		Wait(0.5f);
	}

	public static void Tilt(float x, float seconds)
	{
		EngineHost.acceleration = new Vector3(x, 0, 0);
		Wait(seconds);
		EngineHost.acceleration = Vector3.zero;
	}

	public static void Offline(bool on)
	{
		// on means offline.
		EngineHost.reachability = on ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static void Open(string id)
	{
		// id must spell a GUI2D.eID name exactly; otherwise Enum.Parse throws ArgumentException,
		// which Program answers with its usage line.
		GUI2D.Instance.OpenGUI((GUI2D.eID)Enum.Parse(typeof(GUI2D.eID), id));
		Wait(0.5f);
	}

	public static void Scene(string name)
	{
		Application.LoadLevel(name);
		Wait(0.5f);
	}

	/// <summary>Visible texts and tappable names of each shown screen; cash, lives, mission level.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		// The top bar and the dialog are kept outside guis, so they are added here; null slots are
		// skipped below.
		List<GUI_Base> screens = new List<GUI_Base>(GUI2D.Instance.guis) { GUI2D.Instance.topBar, GUI2D.Instance.yesNoGUI };
		foreach (GUI_Base screen in screens)
		{
			if (screen == null || !screen.gameObject.activeInHierarchy)
				continue;
			List<string> texts = new List<string>(), taps = new List<string>();
			Collect(screen.transform, texts, taps);
			sb.AppendLine("[" + screen.GetType().Name + "] " + string.Join(" | ", texts));
			sb.AppendLine("   taps: " + string.Join(" ", taps));
		}
		// MissionLevel is shown counting from 1.
		sb.Append("cash $" + User.Cash + "  lives " + User.Lives + "  mission level " + (User.MissionLevel + 1));
		if (BikeController.Instance != null)
			sb.Append(string.Format("  bike x {0:F1} z {1:F0} speed {2:F0}", BikeController.Instance.transform.position.x,
				BikeController.Instance.transform.position.z, BikeController.Instance.currentSpeed));
		return sb.AppendLine().ToString();
	}

	static void Collect(Transform t, List<string> texts, List<string> taps)
	{
		// Stops at an object that is inactive itself, so hidden subtrees add no texts or taps.
		if (!t.gameObject.activeSelf)
			return;
		TextMesh text = t.GetComponent<TextMesh>();
		if (text != null && !string.IsNullOrEmpty(text.text))
			texts.Add(text.text.Replace("\n", " "));
		BoxCollider2D box = t.GetComponent<BoxCollider2D>();
		if (box != null && box.enabled)
			taps.Add(t.name);
		for (int i = 0; i < t.childCount; i++)
			Collect(t.GetChild(i), texts, taps);
	}
}
