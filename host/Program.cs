// The start: does the Unity Player's part, then reads typed commands, one a line, from standard input.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "playerprefs.json";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--prefs")
                {
                    prefs = args[i + 1];
                }
            }
            var shell = new Shell(prefs);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!shell.Execute(line))
                {
                    break;
                }
            }
            shell.Quit();
            return 0;
        }
    }
}
