/*
 * Keeps per-session records of uploaded files, keyed by an upload Guid, so a later request can
 * claim their metadata exactly once. AddUploadToSession stores a metadata array with a ten-minute
 * lifetime. GetUploadedFileMetadataFromSession removes the entry and returns it after checking
 * every file name against a configured extension blacklist. Both go through
 * GetUploadFilesDictionary under one static lock, which creates the session dictionary on first
 * use and prunes expired entries on each later access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.SessionState;
using System.Configuration;
using Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.Base
{
	using Dravobex.ContentCentral.WebUI.Properties;
	internal static class UploadHelper
	{
		/// <summary>
		/// Static, so this one lock serializes dictionary access for every session in the process,
		/// not just within one session.
		/// </summary>
		private static object _uploadDictionaryLock = new object();

		public static void AddUploadToSession(HttpSessionState session, Guid uploadId, UploadHelper.UploadedFileMetadata[] file)
		{
			lock (_uploadDictionaryLock)
			{
				var availableUploads = GetUploadFilesDictionary(session);

				// The indexer replaces any earlier entry with the same Guid instead of throwing,
				// which also restarts its ten-minute expiry.
				availableUploads[uploadId] = new UploadedFileMetadataEntry(file);
			}
		}

		public static UploadHelper.UploadedFileMetadata[] GetUploadedFileMetadataFromSession(HttpSessionState session, Guid uploadId)
		{
			lock (_uploadDictionaryLock)
			{
				var availableUploads = GetUploadFilesDictionary(session);

				if (availableUploads.ContainsKey(uploadId))
				{
					UploadedFileMetadataEntry entry = availableUploads[uploadId];
					// The entry is removed before the blacklist check, so a rejected upload cannot
					// be claimed again; the rejection exception propagates to the caller.
					availableUploads.Remove(uploadId);

					CheckFilesAgainstBlackList(entry.Files.Select(f => f.FileName).ToList());

					return entry.Files;
				}
			}

			// If we don't have one, return null
			return null;
		}

		public static void RemoveUploadedFile(string uploadFilePath)
		{
			try
			{
				if (File.Exists(uploadFilePath))
					File.Delete(uploadFilePath);
			}
			catch
			{
				// do not throw, just ignore if unable to delete temp files
			}
		}

		public static void CheckFilesAgainstBlackList(List<string> filenames)
		{
			// A missing setting disables the check. The value is a comma-separated list such as
			// ".exe,bat" with empty items dropped, but items are not trimmed of spaces.
			string blacklisted = ConfigurationManager.AppSettings["FileUploadExtensionBlackList"];
			if (blacklisted != null)
			{
				var extensions = blacklisted.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string fileName in filenames)
				{
					// For "a.EXE", Path.GetExtension gives ".EXE"; the comparer strips leading
					// dots and lowercases both sides, so it matches a configured "exe".
					if (extensions.Contains(Path.GetExtension(fileName), new ExtensionEqualityComparer()))
					{
						throw new FileTypeRejectedException(Resources.exception_FileTypeCannotBeUploaded);
					}
				}
			}
		}

		/// <summary>
		/// GetHashCode normalizes the same way as Equals, ignoring leading dots and case with the
		/// invariant culture, so the two stay consistent.
		/// </summary>
		class ExtensionEqualityComparer : IEqualityComparer<string>
		{
			public bool Equals(string x, string y)
			{
				return x.TrimStart(new[] { '.' }).ToLowerInvariant() == y.TrimStart(new[] { '.' }).ToLowerInvariant();
			}

			public int GetHashCode(string obj)
			{
				return obj.TrimStart(new[] { '.' }).ToLowerInvariant().GetHashCode();
			}
		}

		public class FileTypeRejectedException : Exception
		{
			public FileTypeRejectedException(string message) : base(message)
			{
			}
		}

		private static Dictionary<Guid, UploadedFileMetadataEntry> GetUploadFilesDictionary(HttpSessionState session)
		{
			Dictionary<Guid, UploadedFileMetadataEntry> availableDownloads =
				(Dictionary<Guid, UploadedFileMetadataEntry>)
					session[WebSessionKeys.WebSession_Upload_AvailableUploadsStringUploadedFileMetadataDict];

			// A missing dictionary means first use in this session: it is created and stored.
			// Otherwise expired entries are pruned before it is returned.
			if (availableDownloads == null)
			{
				availableDownloads = new Dictionary<Guid, UploadedFileMetadataEntry>();

				session.Add(WebSessionKeys.WebSession_Upload_AvailableUploadsStringUploadedFileMetadataDict,
					availableDownloads);
			}
			else
			{
				RemoveExpiredEntries(availableDownloads);
			}

			return availableDownloads;
		}

		private static void RemoveExpiredEntries(Dictionary<Guid, UploadedFileMetadataEntry> availableDownloads)
		{
			var nowUtc = DateTime.UtcNow;

			// ToArray collects the expired keys first, because removing from a Dictionary while
			// enumerating it would throw.
			foreach (var key in availableDownloads.Where(x => x.Value.ExpirationDateUtc < nowUtc).Select(x => x.Key).ToArray())
				availableDownloads.Remove(key);
		}

		/// <summary>
		/// Marked Serializable so the entry can be stored in session state that serializes its
		/// contents.
		/// </summary>
		[Serializable]
		private class UploadedFileMetadataEntry
		{
			public UploadedFileMetadataEntry(UploadedFileMetadata[] files)
			{
				ExpirationDateUtc = DateTime.UtcNow.AddMinutes(10);
				Files = files;
			}

			public DateTime ExpirationDateUtc { get; private set; }
			public UploadedFileMetadata[] Files { get; private set; }
		}

		[Serializable]
		public class UploadedFileMetadata
		{
			public UploadedFileMetadata(string fileName, string path, long length)
			{
				FileName = fileName;
				Path = path;
				Length = length;
			}

			public string FileName { get; private set; }
			public string Path { get; private set; }
			public long Length { get; private set; }
		}

		/// <summary>
		/// Pairs a NeatUpload UploadedFile with a Number and a metadata copy of its name, path and
		/// length; unlike the metadata types it is not Serializable.
		/// </summary>
		public class UploadedFileWithMetadata
		{
			public UploadedFileWithMetadata(UploadedFile uploadedFile, string number, string fileName, string path, long length)
			{
				UploadedFile = uploadedFile;
				Number = number;
				Metadata = new UploadedFileMetadata(fileName, path, length);
			}

			public UploadedFile UploadedFile { get; private set; }
			public string Number { get; private set; }
			public UploadedFileMetadata Metadata { get; private set; }
		}
	}
}
