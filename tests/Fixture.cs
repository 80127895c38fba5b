using System;
using System.IO;
using System.Reflection;
using Services;
using UnityEngine;
using Xunit;

// The game keeps static state (PlayerPrefs, User, the scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new player in the menu scene, with the store unpaid and a video ready.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Store.approvePurchases = false;
		AdNetwork.videoReady = true;
		Game.LastVideoAction = null;
		GameLogic.PossibleAdCount = 0;
		ResultsGUI.adcount = 0;
		// The top bar's tap cooldown is static and would outlive the previous test's clock.
		typeof(TopBarGUI).GetField("lastTapTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10f);
		Play.Start();
	}

	protected static string Shown { get { return Play.Show(); } }

	/// <summary>The race scene, past the first-play control choice.</summary>
	protected static void Race()
	{
		Play.Scene("game");
		if (User.PlayCount == 0)
			Play.Tap("btn_selectControl");
	}

	/// <summary>What the game printed while a ran.</summary>
	protected static string Log(Action a)
	{
		TextWriter o = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(o); }
		return w.ToString();
	}

	/// <summary>Closes the HUD and opens the results as GameLogic does; returns what they printed.</summary>
	protected static string Results()
	{
		GameLogic.PossibleAdCount = ResultsGUI.adcount = 1;
		GUI2D.Instance.CloseGUI(GUI2D.Instance.guis[(int)GUI2D.eID.hud]);
		return Log(() => { GUI2D.Instance.OpenGUI(GUI2D.eID.results, GUI2D.eID.garage, GUI2D.eID.gm_select); Play.Wait(0.5f); });
	}
}
