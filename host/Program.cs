/*
 * Reads the command-line options, finds the repository folder, builds the chosen scene and runs a
 * short stretch of frames. It then hands console input and output to a Player until quit or end of
 * input. Bad options print usage and exit with code 2.
 */
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host [-- --scene Game|Editor] [--assets DIR] [--data DIR] [--verbose]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Main", assets = null, data = null;
            bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    // A --scene with any value other than Game, Main or Editor falls to the
                    // default case, as do unknown options and options missing their value.
                    case "--scene" when value == "Game" || value == "Main": scene = "Main"; i++; break;
                    case "--scene" when value == "Editor": scene = "Editor"; i++; break;
                    case "--assets" when value != null: assets = value; i++; break;
                    case "--data" when value != null: data = value; i++; break;
                    case "--verbose": verbose = true; break;
                    default:
                        Console.Error.WriteLine("usage: host [--scene Game|Editor] [--assets DIR] [--data DIR] [--verbose]");
                        return 2;
                }
            }
            string repo = FindRepo();
            // Both folders default to places under the repository and are made absolute; the data
            // folder is created if absent.
            assets = Path.GetFullPath(assets ?? Path.Combine(repo, "src", "Assets"));
            data = Path.GetFullPath(data ?? Path.Combine(repo, "data"));
            Directory.CreateDirectory(data);

            // Echo is on when input is redirected, so a piped script's commands show in the
            // output. Disposing the player detaches it from the log.
            using (var player = new Player(Console.Out) { Verbose = verbose, Echo = Console.IsInputRedirected })
            {
                Scene.Build(scene, assets, data);
                // Startup is spread over Invoke delays.
                Engine.Run(0.3f);
                Console.WriteLine("Scene " + scene + " started (assets " + assets + ", data " + data + "); type help for the commands.");
                return player.Run(Console.In, Console.Out);
            }
        }

        /// <summary>The folder holding src/Game.csproj, above the current directory or the program.</summary>
        static string FindRepo()
        {
            // Searches the current directory and its parents first, then the program's folder and
            // its parents. It falls back to the current directory.
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                        return dir.FullName;
            return Directory.GetCurrentDirectory();
        }
    }
}
