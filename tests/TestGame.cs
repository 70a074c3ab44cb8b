using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A scene built by the host's code on a temporary data folder (and, for the editor, a copy of
    /// the Resources), started as the player starts it; Do runs typed commands and returns what
    /// they print.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Data;
        public readonly string Assets;
        readonly Player player;

        public TestGame(string scene = "Main", string data = null, string assets = null)
        {
            Data = data ?? Temp();
            Assets = assets ?? (scene == "Editor" ? CopyAssets() : Path.Combine(Repo, "src", "Assets"));
            player = new Player(TextWriter.Null);
            Scene.Build(scene, Assets, Data);
            Engine.Run(0.3f);
        }

        public static Main Main { get { return Main.Instance; } }

        public string Do(params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines)
                player.Execute(line, output);
            return output.ToString();
        }

        /// <summary>A copy of src/Assets/Resources, so the editor's Save never writes the repo's.</summary>
        public static string CopyAssets()
        {
            string assets = Temp();
            Directory.CreateDirectory(Path.Combine(assets, "Resources"));
            foreach (var file in Directory.GetFiles(Path.Combine(Repo, "src", "Assets", "Resources")))
                File.Copy(file, Path.Combine(assets, "Resources", Path.GetFileName(file)));
            return assets;
        }

        public static string Temp()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            player.Dispose();
        }

        static string FindRepo()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                    return dir.FullName;
            throw new DirectoryNotFoundException("src/Game.csproj");
        }
    }
}
