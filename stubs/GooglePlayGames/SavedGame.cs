// Stand-in for Google Play Games' saved games API (plug-in not available here); saves are files under persistentDataPath,
// and every answer comes on a later frame of the game thread, whichever thread asked.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	/// <summary>
	/// Only Success exists here, while the plug-in's enum also has error values such as timeout and
	/// authentication errors, and every call in this stub reports Success.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1 }

	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
		ISavedGameMetadata unmerged, byte[] unmergedData);

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	public struct SavedGameMetadataUpdate
	{
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public class Builder
		{
			private TimeSpan? playedTime;
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedPlayedTime = playedTime }; }
		}
	}

	// Each version is one file: the played time in ticks (8 bytes), then the data.
	public class FileSavedGameClient : ISavedGameClient
	{
		private class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
			public string Path;
		}

		private class Resolver : IConflictResolver
		{
			public Action<ISavedGameMetadata> choose;
			public void ChooseMetadata(ISavedGameMetadata chosenMetadata) { choose(chosenMetadata); }
		}

		private static string Dir { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }
		private static string MainPath(string filename) { return Path.Combine(Dir, filename + ".sav"); }
		private static string ConflictPath(string filename) { return Path.Combine(Dir, filename + ".conflict.sav"); }

		// Test code alone calls this: leaves a second version of a save, so the next open reports a conflict.
		public static void LeaveConflictForTests(string filename, byte[] data, TimeSpan totalTimePlayed)
		{
			Write(ConflictPath(filename), totalTimePlayed, data);
		}

		private static void Write(string path, TimeSpan played, byte[] data)
		{
			Directory.CreateDirectory(Dir);
			byte[] all = new byte[8 + data.Length];
			BitConverter.GetBytes(played.Ticks).CopyTo(all, 0);
			data.CopyTo(all, 8);
			File.WriteAllBytes(path, all);
		}

		private static Metadata Read(string filename, string path, out byte[] data)
		{
			byte[] all = File.ReadAllBytes(path);
			data = new byte[all.Length - 8];
			Array.Copy(all, 8, data, 0, data.Length);
			return new Metadata { Filename = filename, Path = path, TotalTimePlayed = new TimeSpan(BitConverter.ToInt64(all, 0)) };
		}

		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			EngineHost.Later(() => Open(filename, source, prefetchDataOnConflict, conflictCallback, completedCallback));
		}

		/// <summary>
		/// The source argument is never read here, unlike the plug-in, where it chooses between
		/// cached and network-only reads.
		/// </summary>
		private void Open(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			string main = MainPath(filename), conflict = ConflictPath(filename);
			if (!File.Exists(main)) Write(main, TimeSpan.Zero, new byte[0]);
			byte[] data;
			Metadata original = Read(filename, main, out data);
			if (!File.Exists(conflict))
			{
				completedCallback(SavedGameRequestStatus.Success, original);
				return;
			}
			byte[] unmergedData;
			Metadata unmerged = Read(filename, conflict, out unmergedData);
			Resolver resolver = new Resolver();
			resolver.choose = chosen =>
			{
				// Any metadata other than the unmerged object, even one from outside the conflict,
				// keeps the main file, whereas the plug-in rejects a choice that was not part of
				// the conflict.
				if (chosen == unmerged) Write(main, unmerged.TotalTimePlayed, unmergedData);
				File.Delete(conflict);
				Open(filename, source, prefetchDataOnConflict, conflictCallback, completedCallback);
			};
			conflictCallback(resolver, original, prefetchDataOnConflict ? data : null, unmerged, prefetchDataOnConflict ? unmergedData : null);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			EngineHost.Later(() =>
			{
				byte[] data;
				Read(metadata.Filename, ((Metadata)metadata).Path, out data);
				completedCallback(SavedGameRequestStatus.Success, data);
			});
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			EngineHost.Later(() =>
			{
				string main = MainPath(metadata.Filename);
				Write(main, updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed, updatedBinaryData);
				byte[] data;
				callback(SavedGameRequestStatus.Success, Read(metadata.Filename, main, out data));
			});
		}
	}
}
