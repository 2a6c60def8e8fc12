// The start: plays Unity's part for the game's scripts. Reads commands from standard input (see Commands).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	// The save folder: the first argument, else EXAMPLE_DATA_PATH, else a folder under the user's home.
	public static void Main(string[] args)
	{
		string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		string path = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("EXAMPLE_DATA_PATH");
		if (string.IsNullOrEmpty(path))
			path = Path.Combine(string.IsNullOrEmpty(home) ? Directory.GetCurrentDirectory() : home, ".example-game");
		Directory.CreateDirectory(path);

		EngineHost.Reset();
		EngineHost.PersistentDataPath = path;
		Scenes.RegisterAll();
		Scenes.Start();

		string line;
		while (!Commands.Finished && (line = Console.ReadLine()) != null)
			Commands.Run(line, Console.Out);
		if (!Commands.Finished)
			Commands.Run("quit", Console.Out);
	}
}
