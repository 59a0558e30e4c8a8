using System;
using System.IO;

/// <summary>
/// The start: stands in for the Unity player. Reads one command a line from standard input.
/// The data folder (save database, PlayerPrefs) is the first argument, or BUBBLE_DATA, or ./player-data.
/// With --example NAME it runs one of the examples of the parts that no scene places.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "--example")
		{
			Examples.Run(args.Length > 1 ? args[1] : string.Empty, Path.GetFullPath(Environment.GetEnvironmentVariable("BUBBLE_DATA") ?? "player-data"));
			return 0;
		}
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
