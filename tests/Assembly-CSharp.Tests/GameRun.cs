using System;
using System.IO;
using System.Text;
using Host;
using UnityEngine;

namespace Tests
{
    // The start as a player runs it: a fresh engine on a PlayerPrefs file, typed commands, and what they print.
    public sealed class GameRun : IDisposable
    {
        readonly StringBuilder log = new StringBuilder();
        readonly Shell shell;

        public GameRun(string prefsPath = null)
        {
            PrefsPath = prefsPath ?? Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.json");
            EngineLoop.Output = line => log.AppendLine(line);
            shell = new Shell(PrefsPath);
        }

        public string PrefsPath { get; }

        public string Log
        {
            get { return log.ToString(); }
        }

        // Runs the commands and returns what they printed.
        public string Do(params string[] commands)
        {
            int start = log.Length;
            foreach (string command in commands)
            {
                shell.Execute(command);
            }
            return log.ToString(start, log.Length - start);
        }

        // The text of the Text at PATH, as `show` prints it.
        public string Text(string path)
        {
            return Shell.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        public void Dispose()
        {
            shell.Quit();
            EngineLoop.Output = Console.WriteLine;
        }
    }
}
