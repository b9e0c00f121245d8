using System;
using System.IO;
using PoolPartyPanic.Host;
using UnityEngine;
using Xunit;

// The stand-in engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// Base of the tests: a fresh game at the main menu with its own PlayerPrefs file, and the console captured.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        private readonly string _folder;
        private readonly TextWriter _console;
        private readonly StringWriter _output = new StringWriter();

        protected readonly CommandRunner Runner = new CommandRunner();

        protected HostTest()
        {
            _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(_folder);
            // Each test gets its own prefs file, set before the game boots, so saved stars and
            // settings never carry over from another test.
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(_folder, "prefs"));
            _console = Console.Out;
            Console.SetOut(_output);
            Game.Boot();
        }

        /// <summary>Everything written to the console since the game booted.</summary>
        protected string Output
        {
            get { return _output.ToString(); }
        }

        /// <summary>Runs the commands as typed and returns what they printed.</summary>
        protected string Run(params string[] commands)
        {
            // Offset into the captured text, so that only what these commands printed is returned,
            // not the whole output.
            int start = _output.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Runner.Run(command);
            }
            return _output.ToString().Substring(start);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            Console.SetOut(_console);
            // Recursive, because the prefs file the game wrote lies inside the folder.
            Directory.Delete(_folder, true);
        }
    }
}
