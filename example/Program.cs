/*
 * Turns the options into a scene name, seed, prefs file and block-script flag and starts Host with
 * them. It then prints Host's screen and the reply to each input line until input ends or a line
 * reads quit, saving PlayerPrefs after every command and again at exit.
 */
using System;
using UnityEngine;

public static class Program
{
    /* dotnet run --project example [-- SCENE] [--seed N] [--prefs FILE] [--player2] */
    public static void Main(string[] args)
    {
        string scene = "MainMenu";
        string prefs = null;
        int seed = -1;
        bool player2 = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--prefs")
            {
                prefs = args[++i];
            }
            else if (args[i] == "--player2")
            {
                player2 = true;
            }
            else
            {
                // Any other argument is taken as the scene name, so the last one given wins.
                scene = args[i];
            }
        }
        Host.Start(scene, seed, prefs, player2);
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Host.Do(line));
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
    }
}
