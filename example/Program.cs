using System;
using System.Globalization;

/// <summary>
/// The start: plays Unity's part in a console. Starts in the menu scene and reads one command a line
/// from stdin, printing what the shown screens show after each.
/// </summary>
public static class Program
{
	const string Usage = "commands: tap NAME | hold NAME SECONDS | drag DX | key escape | tilt X SECONDS | wait SECONDS | "
		+ "offline on|off | open ID | scene menu|game | show | quit";

	public static void Main(string[] args)
	{
		// An optional argument names the file PlayerPrefs saves to, so the player's data lasts.
		Play.Start(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (w[0])
				{
					case "quit": return;
					case "tap": Play.Tap(w[1]); break;
					case "hold": Play.Hold(w[1], Number(w[2])); break;
					case "drag": Play.Drag(Number(w[1])); break;
					case "key": Play.Key(); break;
					case "tilt": Play.Tilt(Number(w[1]), Number(w[2])); break;
					case "wait": Play.Wait(Number(w[1])); break;
					case "offline": Play.Offline(w[1] == "on"); break;
					case "open": Play.Open(w[1]); break;
					case "scene": Play.Scene(w[1]); break;
					case "show": break;
					default: Console.WriteLine(Usage); continue;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine(Usage);
				continue;
			}
			Console.Write(Play.Show());
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
