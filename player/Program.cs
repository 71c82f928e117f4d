using System;
using UnityEngine;

/// <summary>
/// Starts the game at the menu and plays typed lines.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Output = Console.WriteLine;
        Host.Start("Menu");
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
    }
}
