using System;
using System.IO;

/// <summary>
/// The start: stands in for the Unity player. Reads one command a line from standard input.
/// The data folder (save database, PlayerPrefs) is the first argument, or BUBBLE_DATA, or ./player-data.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BUBBLE_DATA") ?? "player-data";
		Session.Echo = true;
		Session session = new Session(Path.GetFullPath(data));
		foreach (string line in Session.Screen(null)) Console.WriteLine(line);
		string command;
		while (!session.Ended && (command = Console.ReadLine()) != null)
		{
			if (command.Trim().Length == 0) continue;
			Console.WriteLine("> " + command);
			foreach (string line in session.Do(command)) Console.WriteLine(line);
		}
		if (!session.Ended) session.Do("quit");
		return 0;
	}
}
