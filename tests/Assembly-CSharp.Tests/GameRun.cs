using System;
using System.IO;
using System.Linq;
using System.Text;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    // The start as a player runs it: a fresh engine on a PlayerPrefs file, typed commands, and what they print.
    public sealed class GameRun : IDisposable
    {
        /// <summary>
        /// Every line the engine prints during this run; Do returns only the part its own commands
        /// added.
        /// </summary>
        readonly StringBuilder log = new StringBuilder();
        readonly Shell shell;

        // A new miner past the tutorial, at home.
        public static readonly string[] NewMinerAtHome = { "click TitlePanel/OnMinerButtonClick", "wait 3", "click HudManager/TutorialSkipButton", "wait 3" };

        public static ItemData Item(string name)
        {
            return DataManager.Instance.GetItemData(name);
        }

        // The loaded scenes' names, in load order.
        public static string Scenes()
        {
            return string.Join(" ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        }

        public static bool Loaded(string scene)
        {
            // Matches whole scene names only, since the list is split on spaces; a prefix of a
            // name does not count.
            return Scenes().Split(' ').Contains(scene);
        }

        public static int Count(string holder)
        {
            // GameObject.Find returns null for a missing holder, so a missing holder throws here
            // rather than counting 0.
            return GameObject.Find(holder).transform.childCount;
        }

        // Kills the enemies, as many as given, with hits through Enemy.TakeDamage.
        public static void Kill(GameRun run, int enemies)
        {
            for (int i = 0; i < enemies; i++)
            {
                // One tap per enemy with a short wait after each; the closing second lets the last
                // death play out before the caller checks.
                run.Do("tap Enemy.TakeDamage 100000", "wait 0.3");
            }
            run.Do("wait 1");
        }

        public GameRun(string prefsPath = null)
        {
            // Without a path, each run gets its own temp directory, so PlayerPrefs written by one
            // test never reach another.
            PrefsPath = prefsPath ?? Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.json");
            // Output is redirected before the Shell is built, so lines printed during startup are
            // captured too.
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
            // Only this call's output is returned: if the log is 120 chars before and 150 after,
            // the last 30 come back.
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
            // Output goes back to the console so later engine output does not land in this
            // finished run's log.
            EngineLoop.Output = Console.WriteLine;
        }
    }
}
