/*
 * Opens the prefs file and starts the game, inside Facebook when --facebook is passed. It prints
 * the first screen, then echoes each input line with its result until end of input or Player.quit.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.Open("PlayerPrefs.txt");
        Game.Start(Array.IndexOf(args, "--facebook") >= 0);
        Console.Write(Game.Screen());
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write("> " + line + "\n");
            Console.Write(Game.Command(line));
        }
    }
}
