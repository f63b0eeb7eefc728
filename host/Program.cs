// The start: does the engine's part for the game (scenes, frame loop, input) from commands.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("host: scenes are not built yet");
        return 0;
    }
}
