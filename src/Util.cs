using UnityEngine;
using System.Globalization;

public static class Util
{
	/// <summary>
	/// 12345 -> "12,345".
	/// </summary>
	public static string FormatCash(int cash)
	{
		return cash.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// One decimal: 1.75 -> "1.8".
	/// </summary>
	public static string FormatFloat(float f)
	{
		return f.ToString("0.0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A countdown as "m:ss", whole seconds rounded up: 65.2 -> "1:06".
	/// </summary>
	public static string GetFormattedTime(float seconds)
	{
		int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
		return (s / 60) + ":" + (s % 60).ToString("00");
	}

	/// <summary>
	/// The speed shown to the player; CockPit1 scales its needle by the same 1.5.
	/// </summary>
	public static int ConvertToFakeSpeed(int speed)
	{
		return Mathf.RoundToInt(speed * 1.5f);
	}

	public static void SetText(this TextMesh tm, string text)
	{
		tm.text = text;
	}

	/// <summary>
	/// Sets the text and the largest characterSize up to maxCharSize at which it fits width x height.
	/// </summary>
	public static void SetText(this TextMesh tm, string text, float maxCharSize, int width, int height)
	{
		tm.text = text;

		string[] lines = text.Split('\n');
		int longest = 1;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);

		// The rule: a line is 10 x characterSize high and a character 0.6 of that (6 x characterSize) wide.
		tm.characterSize = Mathf.Min(maxCharSize, Mathf.Min(width / (6f * longest), height / (10f * lines.Length)));
	}
}
