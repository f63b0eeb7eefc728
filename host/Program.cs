// The start: does the engine's part for the game (scenes, frame loop, input) from commands read from a script file or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>[--save DIR] [script]: with --save, PlayerPrefs, persistentDataPath and the Parse store live in DIR from run to run.</summary>
	public static int Main(string[] args)
	{
		string save = args.Length > 1 && args[0] == "--save" ? Directory.CreateDirectory(args[1]).FullName : null;
		if (save != null)
		{
			args = args[2..];
			Application.persistentDataPath = save;
			Parse.ParseClient.StorePath = Path.Combine(save, "parse.json");
		}
		HostGame.Start(save == null ? null : Path.Combine(save, "playerprefs.json"));
		using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
			for (string line; (line = input.ReadLine()) != null && line.Trim() != "quit";) HostGame.Run(line);
		HostGame.Run("state");
		return 0;
	}
}
