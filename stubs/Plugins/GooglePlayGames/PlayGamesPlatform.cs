// Stand-in for Google Play Games (GooglePlayGames): the platform; sign-in succeeds with a local player, scores and saved games are kept in a local folder.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly ISavedGameClient savedGameClient = new LocalSavedGameClient();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        /// <summary>
        /// The configuration argument is ignored here, unlike the plugin, which builds its client
        /// from it; here saved games work whether or not the builder enabled them.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGameClient; }
        }

        // A leaderboard keeps the best score reported to it.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.Log("Google Play Games: not signed in, score " + score + " not reported");
                callback(false);
                return;
            }

            string path = LocalFile("Leaderboards", board, ".txt");
            long best;
            if (!File.Exists(path) || !long.TryParse(File.ReadAllText(path), out best) || score > best)
            {
                File.WriteAllText(path, score.ToString());
            }
            Debug.Log("Google Play Games: score " + score + " reported to leaderboard " + board);
            callback(true);
        }

        /// <summary>
        /// Only prints the stored best score to the log, unlike the plugin, which opens the
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            string path = LocalFile("Leaderboards", leaderboardId, ".txt");
            if (File.Exists(path))
            {
                Debug.Log("Google Play Games: leaderboard " + leaderboardId + ": " + PlayGamesLocalUser.Name + " " + File.ReadAllText(path));
            }
            else
            {
                Debug.Log("Google Play Games: leaderboard " + leaderboardId + ": no score yet");
            }
        }

        // The file for one name of a kind (leaderboard, saved game) under the app's persistent data folder.
        internal static string LocalFile(string kind, string name, string extension)
        {
            string folder = Path.Combine(Application.persistentDataPath, "GooglePlayGames", kind);
            Directory.CreateDirectory(folder);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return Path.Combine(folder, name + extension);
        }
    }
}
