using System;
using UnityEngine;

/// <summary>
/// Starts the game at the menu (or the scene named on the command line) and plays typed lines.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Output = Console.WriteLine;
        Host.Start(args.Length > 0 ? args[0] : "Menu");
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
    }
}
