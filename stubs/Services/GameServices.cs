// Stand-in for the phone's game services (leaderboards, achievements): keeps best scores and unlocked achievements in memory and prints them.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class GameServices
	{
		public static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();
		static readonly List<string> achievements = new List<string>();

		public static void SubmitScore(string board, int score)
		{
			int best;
			if (!bestScores.TryGetValue(board, out best) || score > best)
				bestScores[board] = score;
			Debug.Log("GameServices: " + board + " score " + score + ", best " + bestScores[board]);
		}

		public static void UnlockAchievement(string id)
		{
			if (achievements.Contains(id))
				return;
			achievements.Add(id);
			Debug.Log("GameServices: achievement " + id + " unlocked");
		}

		public static void ShowLeaderboards()
		{
			Debug.Log("GameServices: leaderboards");
			foreach (KeyValuePair<string, int> kv in bestScores)
				Debug.Log("  " + kv.Key + ": " + kv.Value);
		}
	}
}
