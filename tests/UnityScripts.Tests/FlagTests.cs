/*
 * Builds the flag scene, reads which flag the random start shows, then sends clicks and arrow keys
 * while moving an index over the same array, checking each shown name.
 */
using System;
using Scenes;
using Xunit;

namespace UnityScripts.Tests
{
    public class FlagTests
    {
        [Fact]
        public void ArrowsAndArrowKeysStepThroughTheFlagsAndWrapAtBothEnds()
        {
            SceneBuilder.Flags();
            Play.Start();
            string[] flags = { "France", "Germany", "Italy", "Japan", "Brazil" };
            // Splitting "Flag <Italy>" on the angle brackets leaves the name at position 1.
            int index = Array.IndexOf(flags, Play.Line("Flag").Split('<', '>')[1]);
            Assert.True(index >= 0, Play.Line("Flag"));

            // Five steps one way pass the end of the array whatever the random start.
            foreach (var (command, step) in new[] { ("click Right", 1), ("key LeftArrow", -1), ("key RightArrow", 1), ("click Left", -1) })
            {
                for (int i = 0; i < 5; i++)
                {
                    Play.Do(command);
                    // Adding the length before the modulo keeps a backward step non-negative: from
                    // 0, (0 - 1 + 5) % 5 = 4.
                    index = (index + step + flags.Length) % flags.Length;
                    Assert.Equal("Flag <" + flags[index] + ">", Play.Line("Flag"));
                }
            }
        }
    }
}
