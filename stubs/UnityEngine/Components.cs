// Stand-in for the Unity engine API: plain components (no rendering, physics or audio output).
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureScale = Vector2.one;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		/// <summary>
		/// Unity needs a shader or a source material; here no argument or null gives a blank
		/// material.
		/// </summary>
		public Material(Material source = null)
		{
			if (source == null) return;
			name = source.name;
			color = source.color;
			mainTextureScale = source.mainTextureScale;
			floats = new Dictionary<string, float>(source.floats);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; offsets.TryGetValue(name, out v); return v; }
	}

	public class Renderer : Component
	{
		internal Material mat;
		// Each renderer has its own material, made on first access.
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true for good; Unity's turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Does nothing; Unity starts emitting particles.
		/// </summary>
		public void Play() { }
	}

	public class BoxCollider : Component
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 offset;
		public Vector2 size = Vector2.one;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The enabled camera of the first active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineHost.all)
				{
					Camera c = g.tag == "MainCamera" && g.activeInHierarchy ? g.GetComponent<Camera>() : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// For an orthographic camera looking along +z; z is kept.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// z is kept as given, whereas Unity reads screen z as distance from the camera and
			// adds it to the world depth.
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	// Nothing is heard; it keeps what it was told.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public int priority = 128;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) isPlaying = true; }
	}
}
