// Starts the game in the console: typed lines, one a step, until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Game.Start(Console.Out);
        string line;
        while(!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Game.Play(line);
        }
    }
}
