using System;
using UnityEngine;

/// <summary>
/// Plays the game in the console: dotnet run --project host [-- --seed N --prefs FILE], then one command a line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		int seed = Environment.TickCount;
		string prefs = "playerprefs.txt";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--prefs") prefs = args[i + 1];
		}
		Host.Start(seed, prefs);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Host.Execute(line);
		}
	}
}
