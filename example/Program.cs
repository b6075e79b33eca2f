using System;
using UnityEngine.StandIn;

namespace Elnetec.Example
{
    /// <summary>
    /// The example host: loads the scene named on the command line, then plays the commands typed
    /// on standard input (tap, drag, hold, wait, show, quit), one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || !Scenes.Builders.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <scene>");
                Console.Error.WriteLine("scenes: " + string.Join(", ", Scenes.Builders.Keys));
                return 2;
            }
            Host.Start(args[0], Environment.TickCount);
            string line;
            while ((line = Console.ReadLine()) != null && Host.Execute(line))
            {
            }
            return Engine.ExceptionCount == 0 ? 0 : 1;
        }
    }
}
