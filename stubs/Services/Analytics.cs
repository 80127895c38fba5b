// Stand-in for the analytics SDK: prints each event with its parameters.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class Analytics
	{
		public static void LogEvent(string name, Dictionary<string, string> parameters)
		{
			string line = "Analytics: " + name;
			foreach (KeyValuePair<string, string> kv in parameters)
				line += " " + kv.Key + "=" + kv.Value;
			Debug.Log(line);
		}
	}
}
