using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnityScripts.Tests
{
    /// <summary>Plays a loaded scene as a user would: typed commands, frames, and what shows or is logged.</summary>
    public static class Play
    {
        public static StringWriter Log = new StringWriter();

        /// <summary>Catches what the scene logs from here on.</summary>
        public static void Start()
        {
            Log = new StringWriter();
            PlayerLoop.Output = Log;
            PlayerLoop.Frame();
        }

        public static void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                PlayerLoop.Command(command);
                for (int i = 0; i < 10; i++)
                {
                    PlayerLoop.Frame();
                }
            }
        }

        /// <summary>Runs frames until the condition holds, for work that waits on the network.</summary>
        public static void Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out; log:\n" + Log);
                PlayerLoop.Frame();
                Thread.Sleep(5);
            }
        }

        public static bool Shows(string text) => PlayerLoop.Screen().Contains(text);

        /// <summary>The shown line of the object, for example "Flag &lt;France&gt;".</summary>
        public static string Line(string name) => PlayerLoop.Screen().Split('\n').Skip(1)
            .Select(l => l.Trim()).Where(l => l.Length > 0)
            .Select(l => l.Substring(l.IndexOf(' ')).Trim()).First(l => l == name || l.StartsWith(name + " "));
    }
}
