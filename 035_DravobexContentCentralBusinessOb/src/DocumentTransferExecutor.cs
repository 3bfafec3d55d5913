/*
 * Carries out one approved document move or copy, checks whether a path lies within a catalog's
 * folders, and journals staged file copies in a SQL table. Execute loads the document, asks
 * DocumentTransferRules for a decision, and, when review is required, compares the caller's token
 * with one computed from current state. Only then does it call Copy or Move, all inside a
 * DocumentMoveTransaction that is completed as the last step. DocumentTransferFileJournal writes
 * each file through a temporary file beside the destination, recording a row and identities first.
 * Its Finish method later settles every recorded row for a commit or a rollback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The real-operation path for document-targeted transfers. Destination decisions
	/// come from the shared <see cref="DocumentTransferRules"/>; the mechanics are
	/// document.Move / document.Copy. Exceptions are logged and turned into failure
	/// results.
	/// </summary>
	public static class DocumentTransferExecutor
	{
		/// <param name="requireReview">
		/// When true, <paramref name="reviewToken"/> must equal the token computed
		/// from the document's current state, or the transfer is refused.
		/// </param>
		public static BulkOperationResult Execute(
			User user,
			Guid documentId,
			Guid targetCatalogId,
			string targetFolder,
			bool copy,
			bool requireReview,
			string reviewToken,
			string address,
			Action<Exception> log,
			Action<BulkOperationResult> persistSuccess = null,
			DocumentTransferFileJournal files = null,
			Action lockItem = null,
			DocumentTransferRules cachedRules = null)
		{
			// This string id goes on every result, failures included, so callers can match each
			// result to the document they requested.
			var id = documentId.ToString();
			// Set just before the file transaction completes: any exception after that
			// is reported as "check the destination" rather than a retryable failure.
			var effectExists = false;
			try
			{
				// Any early return or exception leaves this block without reaching Complete, so
				// the transaction is disposed uncompleted.
				using (var fileTransaction = new DocumentMoveTransaction(files))
				{
					// The lock is taken before the document is loaded, so the decision below is
					// made on state read after the lock is held.
					if (lockItem != null)
						lockItem();
				var document = new Document();
				if (!document.LoadForPropertyUpdate(documentId))
					return Failure(id, null, "Not found");

				// A batch can pass one shared rules object. Otherwise a non-preview rules object
				// is built for this document alone, so TypeOf uses the document's own DocType and
				// the read boundary is checked per document.
				var rules = cachedRules
					?? new DocumentTransferRules(user, targetCatalogId,
						new List<Guid> { documentId }, false);
				CrossCatalogTransfer.ResolvedType destination = null;
				CrossCatalogTransfer.FieldRisk copyRisk = null;
				// A non-null decision is a refusal already shaped as a result. Null means proceed:
				// destId then holds the destination type id, which is the document's own type in
				// the same catalog, and destination is set only for cross-catalog transfers.
				var decision = copy
					? rules.DecideCopy(id, document, out var destId, out destination, out copyRisk)
					: rules.DecideMove(id, document, out destId, out destination);
				if (decision != null)
					return decision;

				var docType = rules.TypeOf(document);
				// The success result is built before the effect so persistSuccess and the return
				// share one object; NewId is added later for copies.
				var result = DocumentTransferRules.TransferSuccessResult(id, destination, copyRisk);
				if (copy)
				{
					if (requireReview)
					{
						// Same-catalog copies are checked by the planner's review lock
						// before the token comparison.
						if (destination == null)
						{
							var lockRefusal = rules.Planner.LockSameCatalogCopyReview(document, docType);
							if (lockRefusal != null)
								return BulkOperationResult.Refused(id, lockRefusal);
						}
						// The comparison is ordinal and exact: the token must equal what the
						// planner computes now for this document, type, destination and folder.
						if (!string.Equals(
							rules.Planner.CopyReviewToken(document, docType, destination, targetFolder),
							reviewToken, StringComparison.Ordinal))
							return Failure(id, "COPY_REVIEW_REQUIRED",
								"The document or copy destination changed after the preview. "
								+ "Review the copy again before proceeding.");
					}
					var newDoc = document.Copy(docType.Id.Value, destId, targetFolder, user, files);
					// A null copy returns COPY_ERROR without completing the transaction.
					if (newDoc == null)
						return Failure(id, "COPY_ERROR",
							Diagnostics.ErrorCodes.GenericMessageFor("COPY_ERROR"));
					// The audit entry is written only when the copy received an id.
					result.NewId = newDoc.Id?.ToString();
					if (newDoc.Id != null)
						Audit(user, "Copy", "Copied from " + documentId + " to " + targetFolder, address, log);
				}
				else
				{
					// The token is rehashed from current state. For example, a document edited
					// after the preview has a different ModifiedUtc tick count, so the hash
					// differs and the move is refused.
					if (requireReview && !string.Equals(
						DocumentTransferRules.MoveReviewToken(document, targetCatalogId, targetFolder),
						reviewToken, StringComparison.Ordinal))
						return Failure(id, "MOVE_REVIEW_REQUIRED",
							"The document changed after the preview. Review the move again before proceeding.");
					// "document" is the fallback base name when the current major version has no
					// file.
					var fileName = document.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "document";
					// The field values are read once and feed both file-name building and Move.
					Dictionary<Guid, string> fieldsAndValues = document.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
					if (destination != null)
					{
						// Cross-catalog move: the destination type's file naming rule.
						fileName = rules.Planner.BuildMoveFileName(document, docType, destination, fileName);
					}
					else if (docType.FileBuildingEnabled.GetValueOrDefault())
					{
						// Same-catalog move: the type's own file rule, unless the type lets
						// the user bypass file building for a clipboard cut.
						if (!docType.AllowUserToBypassFolderFileBuildingForClipboardCut.GetValueOrDefault())
							fileName = DocTypeFileBuildItemCollection.BuildFileName(
								docType.Id.Value, fieldsAndValues, fileName, null);
					}
					// The transaction is passed in so the move's file work belongs to it. Only
					// cross-catalog moves are audited below.
					document.Move(docType.Id.Value, destId, targetFolder, fileName,
						user.Id, fieldsAndValues, user.DomainUserName,
						null, true, true,
						true, false,
						true, fileTransaction);
					if (destination != null)
						Audit(user, "Move", "Moved to " + targetFolder, address, log);
				}
				// persistSuccess runs before effectExists is set, so an exception here becomes an
				// ordinary failure and the transaction is not completed.
				if (persistSuccess != null)
					persistSuccess(result);
				// This flag is set before Complete, so an exception thrown by Complete reports
				// TRANSFER_OUTCOME_UNKNOWN.
				effectExists = true;
				fileTransaction.Complete();
				return result;
				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				if (log != null)
					log(ex);
				// The outcome could not be confirmed once the transaction was completing.
				if (effectExists)
					return Failure(id, "TRANSFER_OUTCOME_UNKNOWN",
						"The result could not be confirmed. Check the destination before retrying.");
				// Earlier failures never expose raw UnauthorizedAccessException text.
				if (!copy && ex is UnauthorizedAccessException)
					return Failure(id, null, "Server permission denied");
				// The message key follows the operation and exception: a copy gives COPY_ERROR, a
				// move IOException gives MOVE_IO_ERROR, and anything else MOVE_ERROR. Code stays
				// null.
				return Failure(id, null, Diagnostics.ErrorCodes.GenericMessageFor(
					copy ? "COPY_ERROR" : ex is System.IO.IOException ? "MOVE_IO_ERROR" : "MOVE_ERROR"));
			}
		}

		/// <summary>
		/// A failure result with an optional machine-readable code.
		/// </summary>
		internal static BulkOperationResult Failure(string id, string code, string error)
		{
			// Success is left at its default of false.
			return new BulkOperationResult { Id = id, Code = code, Error = error };
		}

		/// <summary>
		/// Audit failures are logged and swallowed, so a failed log write cannot turn a finished
		/// transfer into a failure before the transaction completes.
		/// </summary>
		private static void Audit(User user, string action, string details, string address, Action<Exception> log)
		{
			try
			{
				var logEntry = new LogEntry();
				logEntry.AddNew();
				logEntry.UserId = user.Id.Value;
				logEntry.DomainUserName = user.DomainUserName;
				// Entries without a caller address record "Unknown".
				logEntry.IPAddress = address ?? "Unknown";
				logEntry.Action = action;
				logEntry.Details = details;
				logEntry.Save();
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				if (log != null)
					log(ex);
			}
		}
	}

	/// <summary>
	/// Checks that a destination path belongs to a catalog's folders.
	/// </summary>
	public static class DocumentTransferDestination
	{
		/// <summary>
		/// True when the catalog exists and the path is one of its folders or lies
		/// below one at a path separator (full paths, trailing separators ignored,
		/// case-insensitive).
		/// </summary>
		public static bool CatalogOwnsPath(Guid catalogId, string path)
		{
			var catalog = new Catalog();
			return catalog.LoadByPrimaryKey(catalogId) && PathBelongsToCatalog(catalog, path);
		}

		/// <summary>
		/// The membership rule against an already-loaded catalog, with the same
		/// semantics as <see cref="CatalogOwnsPath(Guid, string)"/>.
		/// </summary>
		public static bool PathBelongsToCatalog(Catalog catalog, string path)
		{
			if (catalog == null || string.IsNullOrEmpty(path))
				return false;
			string normalizedPath;
			try
			{
				// Any exception from GetFullPath means "not owned". Trailing separators are
				// trimmed, so "C:\Docs\" and "C:\Docs" compare equal.
				normalizedPath = System.IO.Path.GetFullPath(path).TrimEnd('\\', '/');
			}
			catch
			{
				return false;
			}
			if (normalizedPath.Length == 0)
				return false;
			foreach (CatalogFolderToCatalog membership in catalog.CatalogFolderToCatalogCollectionByCatalogId)
			{
				// Empty or unresolvable folder entries are skipped rather than failing the whole
				// check.
				var folder = membership.Folder ?? string.Empty;
				if (folder.Length == 0)
					continue;
				string normalizedFolder;
				try
				{
					normalizedFolder = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/');
				}
				catch
				{
					continue;
				}
				if (normalizedFolder.Length == 0)
					continue;
				if (string.Equals(normalizedFolder, normalizedPath, StringComparison.OrdinalIgnoreCase))
					return true;
				// A separator is appended before comparing, so "C:\Docs2\a" is not inside
				// "C:\Docs" while "C:\Docs\a" is.
				if (normalizedPath.StartsWith(normalizedFolder + "\\", StringComparison.OrdinalIgnoreCase)
					|| normalizedPath.StartsWith(normalizedFolder + "/", StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Each staged file is recorded in dbo.DocumentTransferFile under this journal's job id and
	/// ordinal, using a connection the caller owns.
	/// </summary>
	public sealed class DocumentTransferFileJournal
	{
		private readonly System.Data.SqlClient.SqlConnection session;
		private readonly Guid jobId;
		private readonly int ordinal;
		internal DocumentTransferFileJournal(
			System.Data.SqlClient.SqlConnection session,
			Guid jobId,
			int ordinal)
		{
			this.session = session;
			this.jobId = jobId;
			this.ordinal = ordinal;
		}

		internal void Stage(string source, string destination, bool removeSource)
		{
			// Paths are compared as full paths, ignoring case; a file staged onto itself is
			// skipped and gets no row.
			source = System.IO.Path.GetFullPath(source);
			destination = System.IO.Path.GetFullPath(destination);
			if (string.Equals(source, destination, StringComparison.OrdinalIgnoreCase))
				return;
			var fileId = Guid.NewGuid();
			// The temporary file sits in the destination's directory, so the final File.Move is a
			// rename within that directory.
			var temporary = System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(destination),
				".cc-transfer-" + fileId.ToString("N") + ".tmp");
			// Read and Delete sharing lets other readers, or a deletion, proceed while the source
			// is copied.
			using (var input = new System.IO.FileStream(
				source, System.IO.FileMode.Open, System.IO.FileAccess.Read,
				System.IO.FileShare.Read | System.IO.FileShare.Delete))
			{
				var sourceIdentity = DocumentMoveTransaction.TransferFileIdentity(input);
				// The row is inserted before the temporary file exists; DestinationIdentity stays
				// null until it is recorded below.
				using (var record = Command("INSERT dbo.DocumentTransferFile " +
					"(Id,JobId,Ordinal,SourcePath,DestinationPath,TemporaryPath,SourceIdentity,RemoveSource) " +
					"VALUES (@id,@job,@ordinal,@source,@destination,@temporary,@sourceIdentity,@remove)"))
				{
					record.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = fileId;
					record.Parameters.Add("@source", System.Data.SqlDbType.NVarChar, 4000).Value = source;
					record.Parameters.Add("@destination", System.Data.SqlDbType.NVarChar, 4000).Value = destination;
					record.Parameters.Add("@temporary", System.Data.SqlDbType.NVarChar, 4000).Value = temporary;
					record.Parameters.Add("@sourceIdentity", System.Data.SqlDbType.VarChar, 96).Value = sourceIdentity;
					record.Parameters.Add("@remove", System.Data.SqlDbType.Bit).Value = removeSource;
					record.ExecuteNonQuery();
				}
				// CreateNew fails if the temporary name already exists. The identity is recorded
				// before any bytes are copied.
				using (var output = new System.IO.FileStream(temporary, System.IO.FileMode.CreateNew,
					System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
				{
					RecordDestinationIdentity(fileId, DocumentMoveTransaction.TransferFileIdentity(output));
					input.CopyTo(output);
					// Flush(true) also flushes the data to disk before the rename.
					output.Flush(true);
				}
				System.IO.File.SetLastWriteTimeUtc(temporary, System.IO.File.GetLastWriteTimeUtc(source));
				// File.Move throws if the destination already exists.
				System.IO.File.Move(temporary, destination);
			}
		}

		private void RecordDestinationIdentity(Guid id, string identity)
		{
			using (var record = Command("UPDATE dbo.DocumentTransferFile SET DestinationIdentity=@identity " +
				"WHERE Id=@id AND JobId=@job AND Ordinal=@ordinal"))
			{
				record.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = id;
				record.Parameters.Add("@identity", System.Data.SqlDbType.VarChar, 96).Value = identity;
				// The update must match exactly this journal's row; anything else aborts staging.
				if (record.ExecuteNonQuery() != 1)
					throw new InvalidOperationException("Transfer file ownership could not be recorded.");
			}
		}

		/// <summary>
		/// Returns true only when every recorded entry was settled; rows for unsettled entries stay
		/// in the table.
		/// </summary>
		internal bool Finish(bool committed)
		{
			var entries = new List<FileEntry>();
			using (var command = Command("SELECT Id,SourcePath,DestinationPath,TemporaryPath,SourceIdentity," +
				"DestinationIdentity,RemoveSource FROM dbo.DocumentTransferFile WHERE JobId=@job AND Ordinal=@ordinal"))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
					entries.Add(new FileEntry
					{
						Id = reader.GetGuid(0),
						Source = reader.GetString(1),
						Destination = reader.GetString(2),
						Temporary = reader.GetString(3),
						SourceIdentity = reader.IsDBNull(4) ? null : reader.GetString(4),
						DestinationIdentity = reader.IsDBNull(5) ? null : reader.GetString(5),
						RemoveSource = reader.GetBoolean(6),
					});
			}
			var allComplete = true;
			foreach (var entry in entries)
			{
				// The temporary file is removed first for both outcomes; an identity mismatch here
				// counts as incomplete.
				var fileComplete = RemoveOwnedFile(entry.Temporary, entry.DestinationIdentity, false);
				if (committed)
				{
					// On commit the destination must now read back the recorded identity, and a
					// null identity never counts as complete.
					fileComplete = fileComplete
						&& ReadIdentity(entry.Destination) == entry.DestinationIdentity
						&& entry.DestinationIdentity != null;
					// The source is deleted only after the destination has been verified.
					if (fileComplete && entry.RemoveSource)
						fileComplete = RemoveOwnedFile(entry.Source, entry.SourceIdentity, true);
				}
				else
					fileComplete = RemoveOwnedFile(entry.Destination, entry.DestinationIdentity, true) && fileComplete;
				if (!fileComplete)
				{
					allComplete = false;
					continue;
				}
				// The row is deleted only after its files are settled.
				using (var forget = Command("DELETE dbo.DocumentTransferFile " +
					"WHERE Id=@id AND JobId=@job AND Ordinal=@ordinal"))
				{
					forget.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier).Value = entry.Id;
					forget.ExecuteNonQuery();
				}
			}
			return allComplete;
		}

		/// <summary>
		/// A missing file or directory yields null rather than an exception.
		/// </summary>
		private static string ReadIdentity(string path)
		{
			try
			{
				using (var file = new System.IO.FileStream(path, System.IO.FileMode.Open,
					System.IO.FileAccess.Read, System.IO.FileShare.Read | System.IO.FileShare.Delete))
					return DocumentMoveTransaction.TransferFileIdentity(file);
			}
			catch (System.IO.FileNotFoundException)
			{
				return null;
			}
			catch (System.IO.DirectoryNotFoundException)
			{
				return null;
			}
		}

		private static bool RemoveOwnedFile(string path, string expectedIdentity, bool mismatchIsSafe)
		{
			return DocumentMoveTransaction.DeleteTransferFile(path, expectedIdentity, mismatchIsSafe);
		}

		private System.Data.SqlClient.SqlCommand Command(string sql)
		{
			var command = session.CreateCommand();
			command.CommandText = sql;
			// Every command carries @job and @ordinal, so each statement touches only this
			// journal's rows.
			command.CommandTimeout = 15;
			command.Parameters.Add("@job", System.Data.SqlDbType.UniqueIdentifier).Value = jobId;
			command.Parameters.Add("@ordinal", System.Data.SqlDbType.Int).Value = ordinal;
			return command;
		}

		/// <summary>
		/// FileEntry holds one row read by Finish.
		/// </summary>
		private sealed class FileEntry
		{
			internal Guid Id;
			internal string Source;
			internal string Destination;
			internal string Temporary;
			internal string SourceIdentity;
			internal string DestinationIdentity;
			internal bool RemoveSource;
		}
	}
}
