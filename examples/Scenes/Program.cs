using System;
using UnityEngine;

namespace Scenes
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // No arguments give the empty string, which, like "survey" without a URL, falls to the
            // usage message and exit code 2.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "flags":
                    SceneBuilder.Flags();
                    break;
                case "survey" when args.Length > 1:
                    SceneBuilder.Survey(args[1]);
                    break;
                case "chat":
                    SceneBuilder.Chat();
                    break;
                default:
                    Console.Error.WriteLine("usage: Scenes flags | survey URL | chat");
                    return 2;
            }
            PlayerLoop.Run(Console.In);
            return 0;
        }
    }
}
