// Stand-in for Google Play Games (GooglePlayGames.BasicApi.SavedGame): the saved game client, its metadata, statuses and conflict strategies.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, SavedGame.ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>
    /// Empty, unlike the real metadata, which exposes filename, description and play time.
    /// </summary>
    public interface ISavedGameMetadata
    {
    }

    public enum SavedGameRequestStatus
    {
        Success,
        InternalError
    }

    // DataCenterPanel names the strategy as SavedGame.ConflictResolutionStrategy, which C# resolves only to a type, so the enum sits in this class.
    public static class SavedGame
    {
        public enum ConflictResolutionStrategy
        {
            UseLongestPlaytime
        }
    }

    public class SavedGameMetadataUpdate
    {
        internal string description;

        private SavedGameMetadataUpdate()
        {
        }

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }
}
