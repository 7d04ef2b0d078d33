using System;

/// <summary>
/// The host program: starts the game in its first scene and reads commands from standard input, one a line.
/// Usage: GameHost [SCENE]   (default HomeScene; SkinDemo shows the UI skin kit)
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Waits pass in real time too, so network answers arrive; GAME_FAST=1 runs them at once.
        Host.RealTime = System.Environment.GetEnvironmentVariable("GAME_FAST") != "1";
        Host.Start(args.Length > 0 ? args[0] : "HomeScene");
        Host.Run(Console.In);
    }
}
