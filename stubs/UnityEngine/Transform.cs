// Stand-in for the Unity engine API: transforms (world = parent's TRS applied to local).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		Vector3 ToWorld(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return par == null ? v : par.ToWorld(v);
		}

		Vector3 ToLocal(Vector3 w)
		{
			Vector3 v = par == null ? w : par.ToLocal(w);
			return Vector3.Unscale(Quaternion.Inverse(lr) * (v - lp), ls);
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position { get { return par == null ? lp : par.ToWorld(lp); } set { lp = par == null ? value : par.ToLocal(value); } }
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Keeps the world position, rotation and scale, as Unity's parent setter does.
		public Transform parent
		{
			get { return par; }
			set
			{
				if (ReferenceEquals(value, par)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (par != null) par.kids.Remove(this);
				par = value;
				if (value != null) value.kids.Add(this);
				position = p;
				rotation = r;
				ls = Vector3.Unscale(s, value == null ? Vector3.one : value.lossyScale);
				EngineHost.Refresh(gameObject);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		// In local space (Unity's default Space.Self).
		public void Translate(Vector3 translation) { position += rotation * translation; }

		// A direct child by name.
		public Transform FindChild(string name)
		{
			// Unlike Unity's, a path such as "a/b" is not followed; only the name of a direct
			// child matches.
			foreach (Transform t in kids)
				if (t.name == name) return t;
			return null;
		}

		public int childCount { get { return kids.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return kids[index]; }
	}
}
