// Stand-in for the Unity engine API: objects, game objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || Dead(a) && Dead(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// Handles only a GameObject or a component; any other Object, such as a Material, fails
		/// the cast, whereas Unity's Instantiate copies those too.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = EngineHost.Clone(src);
			return original is GameObject ? clone : clone.comps[src.comps.IndexOf((Component)original)];
		}

		/// <summary>
		/// Unity acts only on a root object or a component on one; here the topmost ancestor is
		/// marked instead, so a call on a child keeps its whole hierarchy across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = target is GameObject ? ((GameObject)target).transform : ((Component)target).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, asset, keep;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineHost.all.Add(this);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!self || destroyed) return false;
				Transform p = transform.parent;
				return p == null ? !asset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			EngineHost.Refresh(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			comps.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (c is MonoBehaviour && activeInHierarchy) EngineHost.Wake((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		// Calls the method of that name (any access level) on every behaviour of an active object.
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool any = false;
			foreach (Component c in comps.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? EngineHost.Method(c.GetType(), methodName, true) : null;
				if (m == null) continue;
				any = true;
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
			if (!any) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		// The first active object of that name.
		public static GameObject Find(string name)
		{
			foreach (GameObject g in EngineHost.all)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Runs the routine at once up to its first yield; it then resumes each frame after the Updates.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, e = routine };
			EngineHost.routines.Add(c);
			c.Step();
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal bool done;
		internal object wait;
		internal float until;
		internal int stamp;

		internal bool Ready { get { return wait is Coroutine ? ((Coroutine)wait).done : wait is WaitForSeconds ? Time.time >= until : true; } }

		internal void Step()
		{
			stamp = EngineHost.frame;
			while (!done)
			{
				if (!e.MoveNext())
				{
					done = true;
					// Those waiting for this one go on at once.
					foreach (Coroutine c in EngineHost.routines.ToArray())
						if (c.wait == this && !c.done) c.Step();
					return;
				}
				wait = e.Current;
				if (wait is IEnumerator) wait = owner.StartCoroutine((IEnumerator)wait);
				if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
				if (!(wait is Coroutine) || !((Coroutine)wait).done) return;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
