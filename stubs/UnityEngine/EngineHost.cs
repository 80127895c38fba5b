// Stand-in for the Unity engine: the host that plays the engine's part (scenes, frames, input, life cycle). Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Scene { public string name; public Action build; }
		internal static Dictionary<int, Scene> scenes = new Dictionary<int, Scene>();
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static int frame, pending = -1;
		static bool lastButton;
		static string prefs;
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static Vector2[] touches = new Vector2[0];
		public static KeyCode keyDown = KeyCode.None;
		public static Vector3 acceleration;
		public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Assigning a readable file loads its values into PlayerPrefs.
		public static string prefsFile { get { return prefs; } set { prefs = value; PlayerPrefs.Load(value); } }
		public static IEnumerable<GameObject> Objects { get { return all.ToArray(); } }

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new Scene { name = name, build = build }; }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void LoadScene(int index)
		{
			foreach (GameObject g in all.ToArray())
				if (g.transform.parent == null && !g.keep) Kill(g);
			Application.loadedLevel = index;
			scenes[index].build();
		}

		// Start (new behaviours), Update, coroutines, LateUpdate, then a pending level load. Objects made during a frame
		// join from the next one.
		public static void Frame(float step)
		{
			// Only Start, Update, coroutines and LateUpdate run here; unlike Unity, the host calls
			// no FixedUpdate, OnEnable, OnDisable or OnGUI, and there is no physics step.
			frame++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = mouseButton && !lastButton;
			Input.up = !mouseButton && lastButton;
			Input.now = Array.ConvertAll(touches ?? new Vector2[0], p => new Touch { position = p });
			List<MonoBehaviour> bs = new List<MonoBehaviour>();
			foreach (GameObject g in all)
				foreach (Component c in g.comps)
					if (c is MonoBehaviour) bs.Add((MonoBehaviour)c);
			foreach (MonoBehaviour b in bs)
				if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in bs)
				if (Live(b) && b.started) Call(b, "Update");
			for (int i = 0; i < routines.Count; i++)
				if (!routines[i].done && routines[i].stamp < frame && routines[i].Ready) routines[i].Step();
			foreach (MonoBehaviour b in bs)
				if (Live(b) && b.started) Call(b, "LateUpdate");
			routines.RemoveAll(c => c.done);
			keyDown = KeyCode.None;
			lastButton = mouseButton;
			if (pending >= 0)
			{
				int p = pending;
				pending = -1;
				LoadScene(p);
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in all.ToArray()) Kill(g);
			all.Clear();
			routines.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			frame = 0;
			pending = -1;
			mousePosition = acceleration = Vector3.zero;
			mouseButton = lastButton = Input.down = Input.up = false;
			touches = new Vector2[0];
			Input.now = new Touch[0];
			keyDown = KeyCode.None;
			reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			PlayerPrefs.DeleteAll();
			SetScreen(1136, 640);
			Application.loadedLevel = 0;
		}

		// A prefab: out of the scene, no life cycle; Instantiate of it makes live objects.
		public static void MakeAsset(GameObject root)
		{
			root.asset = true;
			Unlist(root);
		}

		static void Unlist(GameObject g)
		{
			all.Remove(g);
			foreach (Component c in g.comps)
				if (c is MonoBehaviour) Stop((MonoBehaviour)c);
			foreach (Transform k in g.transform.kids) Unlist(k.gameObject);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

		// A life-cycle or message method by name at any access level, the most derived first.
		internal static MethodInfo Method(Type t, string name, bool withArg)
		{
			MethodInfo m;
			if (methods.TryGetValue((t, name, withArg), out m)) return m;
			for (Type b = t; m == null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && (x.GetParameters().Length == 0 || withArg && x.GetParameters().Length == 1)) { m = x; break; }
			return methods[(t, name, withArg)] = m;
		}

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name, false);
			// An exception from a game method is not wrapped and leaves Frame, so the rest of the
			// frame is skipped; Unity logs it and goes on with the next behaviour.
			object r = m == null ? null : m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
			if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
		}

		internal static void Wake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void Stop(MonoBehaviour b)
		{
			foreach (Coroutine c in routines)
				if (c.owner == b) c.done = true;
		}

		// After an object's activeInHierarchy may have changed: wakes what became active, stops coroutines of what did not.
		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (!g.activeInHierarchy) Stop(b);
				else if (!b.awoken) Wake(b);
			}
			foreach (Transform k in g.transform.kids.ToArray()) Refresh(k.gameObject);
		}

		internal static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			Transform t = g.transform;
			if (t.par != null) t.par.kids.Remove(t);
			foreach (Transform k in t.kids.ToArray()) Kill(k.gameObject);
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour) End((MonoBehaviour)c);
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			all.Remove(g);
		}

		internal static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour) End((MonoBehaviour)c);
			c.destroyed = true;
			c.gameObject.comps.Remove(c);
		}

		static void End(MonoBehaviour b)
		{
			Stop(b);
			if (b.awoken) Call(b, "OnDestroy");
		}

		// Clones the hierarchy with its components and field values; references inside it point to the clones.
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			Copy(src, map, made);
			foreach (GameObject g in made)
				foreach (Component c in g.comps)
				{
					Remap(c, map);
					Renderer r = c as Renderer;
					if (r != null && r.mat != null) r.mat = new Material(r.mat);
				}
			GameObject root = made[0];
			Transform rt = root.transform;
			rt.par = null;
			rt.lp = src.transform.position;
			rt.lr = src.transform.rotation;
			root.name = src.name + "(Clone)";
			all.AddRange(made);
			foreach (GameObject g in made)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour && g.activeInHierarchy && !((MonoBehaviour)c).awoken) Wake((MonoBehaviour)c);
			return root;
		}

		static void Copy(GameObject g, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject n = (GameObject)g.Copy();
			n.comps = new List<Component>();
			n.asset = n.keep = false;
			map[g] = n;
			made.Add(n);
			foreach (Component c in g.comps)
			{
				// MemberwiseClone copies every field, private and unserialized ones too, and
				// leaves reference fields other than Unity objects, arrays and lists (a
				// dictionary, a plain class instance) shared with the source; Unity's Instantiate
				// copies only serialized fields and gives the rest the values a new component has.
				Component k = (Component)c.Copy();
				map[c] = k;
				n.comps.Add(k);
				MonoBehaviour b = k as MonoBehaviour;
				if (b != null) b.awoken = b.started = false;
			}
			foreach (Transform t in g.transform.kids) Copy(t.gameObject, map, made);
		}

		// Fields (all levels) that refer to an object of the clone map, also inside arrays and lists, which are copied.
		static void Remap(object o, Dictionary<Object, Object> map)
		{
			for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					IList list = null;
					if (v is Object) f.SetValue(o, Map(v, map));
					else if (v is Array && ((Array)v).Rank == 1) list = (IList)((Array)v).Clone();
					else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) list = (IList)Activator.CreateInstance(v.GetType(), v);
					if (list == null) continue;
					for (int i = 0; i < list.Count; i++)
						if (list[i] is Object) list[i] = Map(list[i], map);
					f.SetValue(o, list);
				}
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			Object n;
			return map.TryGetValue((Object)v, out n) ? n : v;
		}
	}
}
