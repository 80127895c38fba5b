// Stand-in for the Unity engine API: application (scene loading, network, URLs) and player preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has ReachableViaCarrierDataNetwork, which cannot be set here.
	/// </summary>
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static NetworkReachability internetReachability { get { return EngineHost.reachability; } }

		// Done at the end of the frame.
		public static void LoadLevel(int index) { EngineHost.pending = index; }

		public static void LoadLevel(string name)
		{
			foreach (KeyValuePair<int, EngineHost.Scene> s in EngineHost.scenes)
				if (s.Value.name == name) { LoadLevel(s.Key); return; }
			Console.Error.WriteLine("Level '" + name + "' couldn't be loaded");
		}

		/// <summary>
		/// Only prints the address; Unity opens the URL with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	// Kept in memory; Save writes EngineHost.prefsFile (one key a line: type, key, value), which is read when assigned.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data = new Dictionary<string, object>();
		static CultureInfo inv = CultureInfo.InvariantCulture;

		static T Get<T>(string key, T def) { object v; return data.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { data[key] = value; }
		public static void SetFloat(string key, float value) { data[key] = value; }
		public static void SetString(string key, string value) { data[key] = value ?? ""; }
		public static void DeleteAll() { data.Clear(); }

		public static void Save()
		{
			// Without a prefsFile nothing is written, and nothing is saved on quit; Unity always
			// writes to its own store, and also does so by itself on quit.
			if (EngineHost.prefsFile == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in data)
			{
				string v = p.Value is float ? ((float)p.Value).ToString("R", inv) : p.Value is int ? ((int)p.Value).ToString(inv) : Uri.EscapeDataString((string)p.Value);
				sb.Append(p.Value is int ? 'i' : p.Value is float ? 'f' : 's').Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(v).Append('\n');
			}
			File.WriteAllText(EngineHost.prefsFile, sb.ToString());
		}

		internal static void Load(string path)
		{
			if (path == null || !File.Exists(path)) return;
			data.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string k = Uri.UnescapeDataString(f[1]);
				if (f[0] == "i") data[k] = int.Parse(f[2], inv);
				else if (f[0] == "f") data[k] = float.Parse(f[2], inv);
				else data[k] = Uri.UnescapeDataString(f[2]);
			}
		}
	}
}
