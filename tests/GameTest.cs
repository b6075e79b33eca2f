using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elnetec.Example;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elnetec.Tests
{
    /// <summary>
    /// Each test gets its own data folder (ELNETEC_DATA), a seeded Random and the lines the run prints.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> Lines = new List<string>();
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "elnetec-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("ELNETEC_DATA", DataFolder);
            Engine.Reset();
            UnityEngine.Random.InitState(7);
            Engine.Output = Lines.Add;
        }

        /// <summary>Loads the scene as the host does and types the commands.</summary>
        protected void Play(string scene, params string[] commands)
        {
            Host.Start(scene, 7);
            Type(commands);
        }

        /// <summary>Loads the scene and types the played-through example that README points to.</summary>
        protected void PlayExample(string scene)
        {
            var folder = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "example", "plays")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            Play(scene, File.ReadAllLines(Path.Combine(folder, "example", "plays", scene + ".txt")));
        }

        /// <summary>The last line that tells how the minigame ended.</summary>
        protected string Ending
        {
            get { return Lines.LastOrDefault(l => l.StartsWith("finished") || l.StartsWith("closed")); }
        }

        /// <summary>The minigame ended with success and nothing threw.</summary>
        protected void AssertFinishedWithSuccess()
        {
            Assert.Equal("finished success=True", Ending);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        protected void Type(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Execute(command);
            }
        }

        protected int Count(string line)
        {
            return Lines.Count(l => l == line);
        }

        public void Dispose()
        {
            Engine.Output = Console.WriteLine;
            Engine.Reset();
            Environment.SetEnvironmentVariable("ELNETEC_DATA", null);
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }
    }
}
