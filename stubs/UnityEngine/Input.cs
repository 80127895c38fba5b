// Stand-in for the Unity engine API: input (fed by EngineHost each frame) and 2-D ray picking.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static bool down, up;
		internal static Touch[] now = new Touch[0];
		public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static int touchCount { get { return now.Length; } }
		public static Touch[] touches { get { return (Touch[])now.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == EngineHost.keyDown; }
		public static Vector3 acceleration { get { return EngineHost.acceleration; } }
	}

	public struct RaycastHit2D
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics2D
	{
		// Only a point test (the game casts with a zero direction): the enabled BoxCollider2D of an active object whose
		// world box (position + offset, size scaled by lossyScale) holds the point; the smallest world z wins.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (GameObject g in EngineHost.all)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				foreach (Component c in g.comps)
				{
					BoxCollider2D b = c as BoxCollider2D;
					if (b == null || !b.enabled) continue;
					Vector3 p = t.position, s = t.lossyScale;
					if (Mathf.Abs(origin.x - p.x - b.offset.x) <= Mathf.Abs(b.size.x * s.x) / 2 && Mathf.Abs(origin.y - p.y - b.offset.y) <= Mathf.Abs(b.size.y * s.y) / 2 && p.z < best)
					{
						best = p.z;
						hit.transform = t;
					}
				}
			}
			return hit;
		}
	}
}
