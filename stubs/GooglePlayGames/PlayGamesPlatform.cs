// Stand-in for the Google Play Games plugin (GooglePlayGames), a sign-in and cloud-save service: Play Games
// is not supported on this platform and no one is ever signed in; each saved-game request ends in its
// callback with an authentication error.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public ISavedGameClient SavedGame { get; } = new SavedGameClient();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		/// <summary>The server auth code of the signed-in user; empty, since no one signs in.</summary>
		public string GetServerAuthCode()
		{
			return string.Empty;
		}

		private class SavedGameClient : ISavedGameClient
		{
			public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>());
			}

			public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
			{
				callback(SelectUIStatus.AuthenticationError, null);
			}
		}
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class PlatformUtils
	{
		/// <summary>Play Games runs on Android devices only.</summary>
		public static bool Supported
		{
			get { return false; }
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork
	}

	/// <summary>The client's configuration; nothing reads it, since the client never signs in.</summary>
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				return this;
			}

			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		AuthenticationError
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	/// <summary>A change to a saved game's metadata; nothing is saved, since the client never signs in.</summary>
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedDescription(string description)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}
}
