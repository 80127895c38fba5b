/*
 * Builds each scene in code when EngineHost loads index 1 or 2. Each build makes the GUI camera
 * first, then the screens through Root. Root adds the component to an inactive object and lets
 * Fill create every null public field as a child before activating it, so the components' Awake
 * runs with their references set. Make recurses through Fill for MonoBehaviour fields. Transforms
 * under a screen take the next tap cell from the shared counter cell, which MakeGUI2D resets per
 * scene. Under then regroups parts the way a scene hierarchy would.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the menu scene (index 1) and the race scene ("game", index 2) as Unity would load them:
/// blank placeholders, no art. Each public reference field a scene would set gets a child named
/// after it; GUI transforms get a BoxCollider2D on a cell of their own so they can be tapped.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The screens and parts depend on these counts, e.g. five cash packs in the shop; any other
	/// array field gets 3 elements.
	/// </summary>
	static readonly Dictionary<string, int> arrayLengths = new Dictionary<string, int> {
		{ "btn_buyPack", 5 }, { "txt_pack_value", 5 }, { "txt_pack_price", 5 }, { "podiums", 2 },
		{ "wheels", 4 }, { "flares", 2 }, { "clips2D", 6 }, { "ambientClips", 2 }
	};

	// Tap cells of the GUI: 19 columns x 13 rows over the 1136 x 640 view; the row at y -280 is
	// kept for the shop's scrolling cash packs.
	static int cell;

	public static void Register()
	{
		EngineHost.RegisterScene(1, "menu", BuildMenu);
		EngineHost.RegisterScene(2, "game", BuildGame);
	}

	static Vector3 NextCell(float z)
	{
		int c = cell++;
		// Cells run left to right, then down: column c % 19 at x -540 plus 60 per column, row c /
		// 19 at y 240 minus 40 per row; cell 20 is column 1, row 1, at (-480, 200).
		return new Vector3(-540 + (c % 19) * 60, 240 - (c / 19) * 40, z);
	}

	#region FILL

	public static T Root<T>(string name, bool active = true, Transform parent = null) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		// Held inactive while the component is added and filled; with active false the screen
		// stays hidden until it is opened.
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent;
		T c = go.AddComponent<T>();
		Fill(c);
		go.SetActive(active);
		return c;
	}

	/// <summary>Fills every public reference field that is still empty with a child named after it.</summary>
	public static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Fields already set by an initializer or an earlier Fill are left alone, so a second
			// Fill creates nothing.
			if (f.GetValue(c) != null)
				continue;
			Type t = f.FieldType;
			if (t.IsArray && Makeable(t.GetElementType()))
			{
				int n;
				// Elements are named after the field plus an index, e.g. btn_buyPack_0 to
				// btn_buyPack_4.
				Array a = Array.CreateInstance(t.GetElementType(), arrayLengths.TryGetValue(f.Name, out n) ? n : 3);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Make(f.Name + "_" + i, t.GetElementType(), c.transform), i);
				f.SetValue(c, a);
			}
			else if (Makeable(t))
				f.SetValue(c, Make(f.Name, t, c.transform));
		}
	}

	static bool Makeable(Type t)
	{
		// Camera fields and abstract component types are never made, so such fields stay null.
		return t == typeof(GameObject) || t == typeof(Material) || t == typeof(AudioClip)
			|| (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Camera));
	}

	static object Make(string name, Type t, Transform parent)
	{
		// Materials and audio clips return before any GameObject is created for them.
		if (t == typeof(Material))
			return new Material();
		if (t == typeof(AudioClip))
			return new AudioClip(name);
		GameObject go = new GameObject(name);
		// Kept inactive while the component is added and filled, as in Root, so its Awake runs
		// after Fill.
		go.SetActive(false);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		object made = go;
		// Under a screen, a Transform field also gets its own cell and a collider; names starting
		// "btn" sit at z -1 rather than 0.
		if (t == typeof(Transform))
		{
			made = go.transform;
			if (IsGUI(parent))
				Tappable(go.transform, NextCell(name.StartsWith("btn") ? -1 : 0));
		}
		else if (t != typeof(GameObject))
		{
			Component c = go.AddComponent(t);
			// Only MonoBehaviours recurse into their own public fields; built-in components keep
			// their defaults.
			if (c is MonoBehaviour)
				Fill(c);
			made = c;
		}
		go.SetActive(true);
		return made;
	}

	static bool IsGUI(Transform t)
	{
		// Walks up through every parent, so an object at any depth under a screen counts as GUI.
		for (; t != null; t = t.parent)
			if (t.GetComponent<GUI_Base>() != null)
				return true;
		return false;
	}

	static void Tappable(Transform t, Vector3 localPos)
	{
		t.localPosition = localPos;
		// An existing collider is reused; the 50 x 30 box fits inside its 60 x 40 cell, so
		// neighbouring boxes don't overlap.
		BoxCollider2D box = t.GetComponent<BoxCollider2D>() ?? t.gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(50, 30);
	}

	/// <summary>Puts scene parts under a panel, as the scene's hierarchy would hold them.</summary>
	static void Under(GameObject panel, params Component[] parts)
	{
		foreach (Component c in parts)
			c.transform.parent = panel.transform;
	}

	#endregion
	#region SHARED PARTS

	static GUI2D MakeGUI2D()
	{
		// The count restarts for each scene, so its taps begin at the top-left cell.
		cell = 0;
		GameObject go = new GameObject("GUI2D");
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 320;
		go.transform.position = new Vector3(0, 0, -10);
		GUI2D gui = go.AddComponent<GUI2D>();
		// There is one slot per eID name, so (int)id indexes any id; slots for screens this scene
		// doesn't build stay null.
		gui.guis = new GUI_Base[Enum.GetNames(typeof(GUI2D.eID)).Length];
		gui.fxYellowShine = new GameObject("fxYellowShine").AddComponent<ParticleSystem>();
		return gui;
	}

	static void MakeServices()
	{
		Root<PluginManager>("PluginManager");
		Root<SoundManager>("SoundManager");
		Game game = Root<Game>("Game");
		game.facebookURL = "https://www.facebook.com/";
		GameObject arrow = new GameObject("Arrow");
		EngineHost.MakeAsset(arrow);
		game.Arrow = arrow.transform;
		Root<AppLovinEventListener>("AppLovinEventListener");
	}

	static T MakeScreen<T>(GUI2D gui, GUI2D.eID id) where T : GUI_Base, new()
	{
		// Screens start inactive until OpenGUI shows them; with eID.none the screen goes into no
		// slot.
		T screen = Root<T>(typeof(T).Name, false);
		if (id != GUI2D.eID.none)
			gui.guis[(int)id] = screen;
		return screen;
	}

	static void MakeMenus(GUI2D gui)
	{
		gui.topBar = MakeScreen<TopBarGUI>(gui, GUI2D.eID.none);
		GameModeSelectorGUI modes = MakeScreen<GameModeSelectorGUI>(gui, GUI2D.eID.gm_select);
		Under(modes.go_TwoWay_locked, modes.txt_twoWayUnlockLevel);
		Under(modes.goFuel, modes.pbFuel, modes.rendFuel, modes.txt_fuelTime);

		ShopGUI shop = MakeScreen<ShopGUI>(gui, GUI2D.eID.shop);
		// The scroller starts at the view's left edge on the y -280 row; packs sit at local x 100,
		// 340, 580, 820 and 1060.
		shop.cashPackScroller.localPosition = new Vector3(-568, -280, 0);
		for (int i = 0; i < 5; i++)
		{
			Under(shop.cashPackScroller.gameObject, shop.btn_buyPack[i], shop.txt_pack_value[i], shop.txt_pack_price[i]);
			shop.btn_buyPack[i].localPosition = new Vector3(100 + 240 * i, 0, -1);
		}
		Under(shop.goNoAdsNo, shop.txt_noads_price);
		Under(shop.goDoubleCashNo, shop.txt_doublcash_price);
		Under(shop.goNoEnergyNo, shop.txt_noenergy_price);
		gui.yesNoGUI = MakeScreen<YesNoGUI>(gui, GUI2D.eID.none);
		Under(gui.yesNoGUI.btn_ok.gameObject, gui.yesNoGUI.txt_yes);
		Under(gui.yesNoGUI.btn_cancel.gameObject, gui.yesNoGUI.txt_no);
	}

	#endregion
	#region MENU

	static void BuildMenu()
	{
		GUI2D gui = MakeGUI2D();
		MakeMenus(gui);
		MakeScreen<StartBikeSelectGUI>(gui, GUI2D.eID.bikeselect);
		MakeScreen<BuyPremiumGUI>(gui, GUI2D.eID.premium);
		MakeScreen<CreditsGUI>(gui, GUI2D.eID.credits);
		MakeServices();
		Root<ChartboostPlugin>("ChartboostPlugin");

		Podiums podiums = Root<Podiums>("Podiums");
		GameObject bike = new GameObject("bike");
		bike.transform.parent = podiums.transform;
		bike.transform.localPosition = Vector3.up;

		GameObject main = new GameObject("MainCamera");
		main.tag = "MainCamera";
		Camera cam = main.AddComponent<Camera>();
		cam.fieldOfView = 40;
		main.transform.position = new Vector3(0, 2, -3);
		main.AddComponent<CamRotate>().target = bike.transform;

		GameObject quad = new GameObject("overlay");
		quad.transform.parent = main.transform;
		quad.transform.localPosition = new Vector3(0, 0, 1);
		quad.transform.localScale = new Vector3(1.6f, 0.9f, 1);
		quad.AddComponent<CameraOverlayScaler>().camera = cam;

		GameObject sky = new GameObject("sky");
		sky.AddComponent<MaterialOffset>().mat = sky.AddComponent<MeshRenderer>().material;
	}

	#endregion
	#region RACE

	static void BuildGame()
	{
		GUI2D gui = MakeGUI2D();

		HUD hud = MakeScreen<HUD>(gui, GUI2D.eID.hud);
		Under(hud.goHUD, hud.btnPause, hud.btnTurnLeft, hud.btnTurnRight, hud.btnBrake, hud.btnNitro, hud.txt_score,
			hud.txt_distance, hud.txt_scoreMul, hud.txt_scoreParams, hud.txt_speed, hud.txt_gear, hud.goScore.transform,
			hud.goCombo.transform, hud.goControlTouchOneSide, hud.goControlTouchTwoSides, hud.goControlTilt);
		Under(hud.goCombo, hud.txt_comboMul, hud.pb_comboTime);
		Under(hud.goReviveForVideo, hud.btnReviveVideo, hud.rend_reviveVideo, hud.btnReviveBackgroundVideo);
		Under(hud.goReviveForCash, hud.btnReviveCash, hud.rend_reviveCash, hud.txt_reviveCash, hud.btnReviveBackgroundCash);
		Under(hud.goControlSelect, hud.goControlSelected_Touch.transform, hud.goControlSelected_Touch2.transform,
			hud.goControlSelected_Tilt.transform, hud.btn_controlTouch, hud.btn_controlTouch2, hud.btn_controlTilt, hud.btn_selectControl);
		for (int i = 0; i < 3; i++)
			Under(hud.goMissionParams[i], hud.txt_missionTitles[i], hud.txt_missionValues[i], hud.goMissionCompleted[i].transform,
				hud.goMissionFailed[i].transform, hud.goMissionOncomingTraffic[i].transform, hud.progressBars[i], hud.psMissionCompleted[i]);
		Under(hud.goHUD, hud.goMissionParams[0].transform, hud.goMissionParams[1].transform, hud.goMissionParams[2].transform);
		// Touch layouts get all four spots and the tilt layout only Brake and Wheelie; each spot
		// takes its own cell in world space relative to the HUD.
		foreach (Transform layout in new[] { hud.goControlTouchOneSide, hud.goControlTouchTwoSides, hud.goControlTilt })
			foreach (string part in new[] { "TurnLeft", "TurnRight", "Brake", "Wheelie" })
				if (layout != hud.goControlTilt || part == "Brake" || part == "Wheelie")
				{
					GameObject spot = new GameObject(part);
					spot.transform.parent = layout;
					spot.transform.localPosition = Vector3.zero;
					spot.transform.position = hud.transform.position + NextCell(-1);
				}
		HUD_Fuel fuel = Root<HUD_Fuel>("HUD_Fuel", true, hud.goHUD.transform);
		fuel.fuel_added_obj.gameObject.AddComponent<MeshRenderer>();
		Under(fuel.fuel_added, fuel.fuel_added_obj);

		ResultsGUI results = MakeScreen<ResultsGUI>(gui, GUI2D.eID.results);
		Under(results.bikeUpgradeTutorial, results.btnBikeUpgradeTutorial, results.upgradeTutorialIcons[0],
			results.upgradeTutorialIcons[1], results.upgradeTutorialIcons[2]);
		Under(results.btn_doubleCash.gameObject, results.txt_doublcash);
		Under(results.btn_doubleCashIAP.gameObject, results.txt_doublcash_price);
		MakeMenus(gui);
		MakeServices();

		GameObject bike = new GameObject("bike");
		// The bike stays inactive until its cockpit, controller and camera are attached, so their
		// Awake calls run only once all of them exist.
		bike.SetActive(false);
		bike.transform.position = new Vector3(1, 0, 0);
		bike.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.5f, 2);
		CockPit1 cockpit = Root<CockPit1>("cockpit", true, bike.transform);
		bike.AddComponent<BikeController>().cockPit = cockpit;
		// The main camera exists, tagged, before CameraLogic's Awake reads Camera.main.
		GameObject main = new GameObject("MainCamera");
		main.tag = "MainCamera";
		main.transform.parent = bike.transform;
		main.AddComponent<Camera>().fieldOfView = 40;
		main.AddComponent<Animation>();
		Fill(main.AddComponent<ZZPostEffect>());
		main.AddComponent<CameraLogic>();
		bike.SetActive(true);

		new GameObject("GameLogic").AddComponent<GameLogic>().hudFuel = fuel;

		GameObject road = new GameObject("RoadGenerator");
		// The generator is activated only after levelData and carPrefabs are set.
		road.SetActive(false);
		RoadGenerator generator = road.AddComponent<RoadGenerator>();
		generator.levelData = new RoadGenerator.LevelData();
		List<Car> prefabs = new List<Car>();
		// One prefab per type and colour: 7 x 4 = 28.
		foreach (eCarType type in Enum.GetValues(typeof(eCarType)))
			foreach (eCarColor color in Enum.GetValues(typeof(eCarColor)))
				prefabs.Add(MakeCar(type, color));
		generator.carPrefabs = prefabs.ToArray();
		road.SetActive(true);
	}

	static Car MakeCar(eCarType type, eCarColor color)
	{
		GameObject go = new GameObject(type + "_" + color);
		EngineHost.MakeAsset(go);
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
		Car car = go.AddComponent<Car>();
		car.carType = type;
		car.carColor = color;
		Fill(car);
		// Fill leaves nearmiss as a bare GameObject; BikeController's near-miss test needs this
		// collider on it.
		car.nearmiss.AddComponent<BoxCollider>();
		return car;
	}

	#endregion
}
