// The start: does the engine's part for the game (scenes, frame loop, input) from commands read from a script file or standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		HostGame.Start();
		using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
			for (string line; (line = input.ReadLine()) != null && line.Trim() != "quit";) HostGame.Run(line);
		HostGame.Run("state");
		return 0;
	}
}
