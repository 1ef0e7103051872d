// Stand-in for Google Play Games (GooglePlayGames.BasicApi.SavedGame): saved games kept as files in a local folder, so a read gives back what a commit wrote.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    internal class LocalSavedGame : ISavedGameMetadata
    {
        internal readonly string filename;

        internal LocalSavedGame(string filename)
        {
            this.filename = filename;
        }
    }

    internal class LocalSavedGameClient : ISavedGameClient
    {
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, SavedGame.ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(SavedGameRequestStatus.Success, new LocalSavedGame(filename));
        }

        // A saved game that nothing was committed to yet reads as a failure, which the callers show as an empty server.
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = FileOf(metadata);
            if (File.Exists(path))
            {
                completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(path));
            }
            else
            {
                Debug.Log("Google Play Games: saved game " + ((LocalSavedGame)metadata).filename + " holds nothing yet");
                completedCallback(SavedGameRequestStatus.InternalError, new byte[0]);
            }
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string filename = ((LocalSavedGame)metadata).filename;
            File.WriteAllBytes(FileOf(metadata), updatedBinaryData);
            Debug.Log("Google Play Games: saved game " + filename + " committed, " + updatedBinaryData.Length + " bytes, \"" + updateForMetadata.description + "\"");
            callback(SavedGameRequestStatus.Success, new LocalSavedGame(filename));
        }

        private static string FileOf(ISavedGameMetadata metadata)
        {
            return PlayGamesPlatform.LocalFile("SavedGames", ((LocalSavedGame)metadata).filename, ".bin");
        }
    }
}
