// The start: the Unity player's part and no more. Registers the scenes (Scenes.cs) and the prefabs
// (Prefabs.cs) that the game's code loads by name, loads MainMenu and then reads typed commands
// (Commands.cs) from standard input or from a file named on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string sessionFile = null;
            bool eventGame = false;
            List<string> gameArgs = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--param" && i + 1 < args.Length)
                {
                    gameArgs.Add(args[i]);
                    gameArgs.Add(args[++i]);
                }
                else if (args[i].StartsWith("--param="))
                {
                    gameArgs.Add("--param");
                    gameArgs.Add(args[i].Substring("--param=".Length));
                }
                else if (args[i] == "--event")
                {
                    eventGame = true;
                }
                else if (args[i] == "--help" || args[i] == "-h")
                {
                    PrintUsage();
                    return 0;
                }
                else if (sessionFile == null && !args[i].StartsWith("--"))
                {
                    sessionFile = args[i];
                }
                else
                {
                    gameArgs.Add(args[i]);
                }
            }

            EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.PlayerPrefsFile = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");

            // The web page's URL parameters of the web player: here `--param key=value` on the command line.
            RequestParameters.Load(gameArgs.ToArray());

            Scenes.RegisterAll();
            Prefabs.RegisterAll();

            TextReader input = Console.In;
            if (sessionFile != null)
            {
                if (!File.Exists(sessionFile))
                {
                    Console.Error.WriteLine("No such session file: " + sessionFile);
                    return 2;
                }
                input = new StreamReader(sessionFile);
            }

            // The drill event game is a program of its own: its scene instead of the main menu.
            Application.LoadLevel(eventGame ? Scenes.RegisterDrillEvent() : LevelNames.MainMenu.ToString());
            EngineHost.Step();

            Commands commands = new Commands();
            int result = commands.Run(input);
            // `quit` and the end of input end as the player's quit does (OnApplicationQuit, OnDisable, OnDestroy).
            if (!EngineHost.QuitRequested)
            {
                Application.Quit();
            }
            return result;
        }

        private static void PrintUsage()
        {
            Console.WriteLine("usage: Host [--event] [--param key=value]... [session.txt]");
            Console.WriteLine("Commands, one a line (from the file, else from standard input):");
            Console.WriteLine(Commands.Help);
        }
    }
}
