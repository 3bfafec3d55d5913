/*
 * Keeps a folder of locally cached server documents, one entry per user and document major id.
 * Reading and writing entries is left to an XmlLocalDocumentPersistor built for the current
 * folder. Manifests are .xml files at the folder's top level, and document bodies sit in per-user,
 * per-document subfolders. Moving the repository takes two steps: PrepareToMoveEntireRepository
 * locks every manifest and body with exclusive streams. MoveEntireRepository then copies each
 * entry into a repository at the target, deletes the originals and points this instance at the new
 * folder. Dispose releases any locks still held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dravobex.ContentCentral.ContentDirector.Domain.Repositories
{
	public class LocalDocumentRepository : ILocalDocumentRepository, IDisposable
	{
		/// <summary>
		/// Paths longer than this are shortened in CreateDocumentFilePath.
		/// </summary>
		public const int MaxPath = 259;
		private const string Documents = "Documents";
		public static readonly string DefaultRepositoryBasePath = Path.Combine(Program.UserAppDataPath, Documents);

		private string _repoPath;
		private ILocalDocumentPersistor _persistor;
		private string _moveRepoPath;
		/// <summary>
		/// Exclusive manifest streams taken by PrepareToMoveEntireRepository, with body streams in
		/// the next list. Both stay open until MoveEntireRepository, Init or Dispose closes them.
		/// </summary>
		private List<FileStream> _moveRepoXmlFileStreams = new List<FileStream>();
		private List<FileStream> _moveRepoDocFileStreams = new List<FileStream>();
		private bool _disposed;

		public LocalDocumentRepository() : this(DefaultRepositoryBasePath)
		{
		}

		/// <summary>
		/// Creates the folder if it is missing, then Init builds the persistor for it.
		/// </summary>
		public LocalDocumentRepository(string repoPath)
		{
			if(!Directory.Exists(repoPath)) {
				Directory.CreateDirectory(repoPath);
			}
			Init(repoPath);
		}

		//---------------------------------------------------------------------
		#region LoadAll()
		//
		public LocalDocument[] LoadAll()
		{
			string[] refIds = Directory.GetFiles(_repoPath, "*.xml", SearchOption.TopDirectoryOnly);
			List<LocalDocument> lDocList = new List<LocalDocument>();
			Guid userId;
			Guid documentMajorId;
			foreach(string refId in refIds) {
				// Files whose names don't parse as two ids joined by an underscore are skipped, so
				// stray .xml files don't stop the load.
				if(_persistor.TryGetId(refId, out userId, out documentMajorId)) {
					LocalDocument localDoc = Load(userId, documentMajorId);
					lDocList.Add(localDoc);
				}
			}
			return lDocList.ToArray();
		}
		//
		#endregion
		#region Load(Guid userId, Guid documentMajorId)
		//
		public LocalDocument Load(Guid userId, Guid documentMajorId)
		{
			return _persistor.Load(userId, documentMajorId);
		}
		//
		#endregion
		#region Add(string serverBaseUrl, Guid userId, Guid documentId, Guid documentMajorId, string serverFileName, Stream data)
		//
		public LocalDocument Add(string serverBaseUrl, Guid userId, Guid documentId, Guid documentMajorId, string serverFileName, Stream data)
		{
			// Only the file-name part of the server name is kept, so "a/b/report.docx" becomes
			// "report.docx".
			serverFileName = Path.GetFileName(serverFileName);
			LocalDocument localDoc = new LocalDocument();
			localDoc.LocalFilePath = CreateDocumentFilePath(userId, documentMajorId, serverFileName);
			localDoc.UserId = userId;
			localDoc.DocumentId = documentId;
			localDoc.DocumentMajorId = documentMajorId;
			localDoc.ServerBaseUrl = serverBaseUrl;
			localDoc.ServerDocumentName = serverFileName;
			// A failed copy of the data returns null. On success the entry is read back from its
			// manifest rather than returning localDoc.
			if(!Save(localDoc, data)) { return null; }
			return Load(userId, documentMajorId);
		}
		//
		#endregion
		#region Save(LocalDocument localDoc, Stream data)
		//
		public bool Save(LocalDocument localDoc, Stream data)
		{
			return _persistor.Save(localDoc, data);
		}
		//
		#endregion
		#region Delete(Guid userId, Guid documentMajorId)
		//
		public void Delete(Guid userId, Guid documentMajorId)
		{
			// The entry is loaded first because the persistor needs its stored LocalFilePath to
			// remove the body and its folder.
			_persistor.Delete(Load(userId, documentMajorId));
		}
		//
		#endregion
		//---------------------------------------------------------------------
		#region PrepareToMoveEntireRepository(string newPath)
		//
		public void PrepareToMoveEntireRepository(string newPath)
		{
			_moveRepoPath = Path.GetFullPath(newPath);
			// Locks from an earlier prepare call are released before new ones are taken.
			CloseMoveRepoStreams();

			if(!Directory.Exists(_moveRepoPath)) {
				Directory.CreateDirectory(_moveRepoPath);
			}

			//obtain locks for all files in the current repository
			string[] refIds = Directory.GetFiles(_repoPath, "*.xml", SearchOption.TopDirectoryOnly);
			Guid userId;
			Guid documentMajorId;
			foreach(string refId in refIds) {
				if(_persistor.TryGetId(refId, out userId, out documentMajorId)) {
					LocalDocument localDoc = Load(userId, documentMajorId);
					// FileShare.None blocks any other open of the manifest, including the
					// persistor's own Load, which opens with FileShare.Read. That is why
					// MoveEntireRepository closes each manifest stream before loading the entry.
					FileStream manifestFs = new FileStream(refId, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					_moveRepoXmlFileStreams.Add(manifestFs);
					// The body stream is opened ReadWrite at position 0, so it can later be handed
					// straight to Add as the data source.
					manifestFs = new FileStream(localDoc.LocalFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					_moveRepoDocFileStreams.Add(manifestFs);
				}
			}
		}
		//
		#endregion
		#region MoveEntireRepository()
		//
		public void MoveEntireRepository()
		{
			// Without a prior prepare there is no target path and there are no locks.
			if(_moveRepoPath == null) {
				throw new InvalidOperationException("PrepareToMoveEntireRepository must be called first");
			}

			// The target repository exists only for the copy. After both loops this instance is
			// pointed at the same path by Init.
			using(LocalDocumentRepository moveToRepo = new LocalDocumentRepository(_moveRepoPath)) {
				//for each LocalDocument in current repository, copy it and it's local document to new repository
				//  then remove it from current one
				_moveRepoXmlFileStreams.ForEach(fs => {
					Guid userId, documentMajorId;
					// The ids come from the manifest's file name, and its lock is dropped so Load
					// can open it.
					_persistor.GetId(fs.Name, out userId, out documentMajorId);
					fs.Close();

					LocalDocument ld = Load(userId, documentMajorId);
					// Body streams are matched to the entry by full path, ignoring case and
					// surrounding whitespace, and First throws if none matches. Add reads from the
					// locked stream without reopening the file, and the using block closes it
					// afterwards.
					using(FileStream docFs = _moveRepoDocFileStreams.First(ofs => {
						string ofsFullPath = Path.GetFullPath(ofs.Name.Trim());
						string localDocFsFullPath = Path.GetFullPath(ld.LocalFilePath.Trim());
						return string.Compare(ofsFullPath, localDocFsFullPath, StringComparison.InvariantCultureIgnoreCase) == 0;
					})) {
						// Add on the target builds a new body path under the target folder and
						// writes a new manifest, so the copy gets its own LocalFilePath.
						moveToRepo.Add(ld.ServerBaseUrl, ld.UserId, ld.DocumentId, documentMajorId, ld.ServerDocumentName, docFs);
						_moveRepoDocFileStreams.Remove(docFs);
					}
				});
				// Deletion is a separate pass that runs only after every entry has been copied. An
				// exception while copying therefore leaves all originals in place.
				_moveRepoXmlFileStreams.ForEach(fs => {
					Guid userId, documentMajorId;
					_persistor.GetId(fs.Name, out userId, out documentMajorId);
					fs.Close();
					Delete(userId, documentMajorId);
				});
			}

			//set current repository to new repository
			Init(_moveRepoPath);
		}
		//
		#endregion
		//---------------------------------------------------------------------

		#region Init(string repoPath)
		//
		private void Init(string repoPath)
		{
			// Clearing the target and closing held streams here means construction, and a
			// completed move, leave no pending move state.
			_moveRepoPath = null;
			CloseMoveRepoStreams();

			_repoPath = repoPath;
			_persistor = new XmlLocalDocumentPersistor(repoPath);
		}
		//
		#endregion
		#region CreateDocumentFilePath(Guid userId, Guid docId, string serverFileName)
		//
		private string CreateDocumentFilePath(Guid userId, Guid docId, string serverFileName)
		{
			// Bodies go to <repo>/<userId>/<majorId>/<name>, with each id as 32 digits and no
			// hyphens.
			string repoPath = Path.Combine(_repoPath, userId.ToString("N"));
			repoPath = Path.Combine(repoPath, docId.ToString("N"));
			string fileName = serverFileName;
			string fullPath = Path.Combine(repoPath, fileName);

			//ensure the "doc guid"+"doc name" length doesn't exceed MAX_PATH; if it does,
			//  use the maximum length available.
			if(fullPath.Length > MaxPath) {
				//how many characters over are we?
				int totalCharsOver = Math.Abs(MaxPath - fullPath.Length);
				//how many characters are in the original file name (not including extension)?
				int fileNameCharsCount = Path.GetFileNameWithoutExtension(fileName).Length;
				//how many characters can we spare for a filename?
				int numCharsAvailable = fileNameCharsCount - totalCharsOver - 1; //-1 for a period after file name
				// Example: a 270-character path with the name "abcdefghijklmnopqrst.docx" is 11
				// over. That leaves 20 - 11 - 1 = 8 characters, so the name becomes
				// "abcdefgh.docx" and the path 258 characters long. When the stem has too few
				// characters to absorb the excess, PathTooLongException is thrown instead.
				if(numCharsAvailable > 0) {
					//
					//trim extension from "original" part first:
					string ext = Path.GetExtension(fileName);
					// The extension returned by GetExtension includes its period, so this gives
					// the stem without the dot.
					string origFnNoExt = fileName.Substring(0, fileName.Length - ext.Length);
					//
					//trim file name to fit in max length
					origFnNoExt = origFnNoExt.Substring(0, origFnNoExt.Length - totalCharsOver - 1); //-1 for the period
					//
					//recombine the extension:
					fileName = origFnNoExt + ext;
					fullPath = Path.Combine(repoPath, fileName);
				}
				else { throw new PathTooLongException(); }
			}

			//finally, create the directory structure before returning
			if(!Directory.Exists(repoPath)) {
				// The per-document folder is created even when the path was not shortened, so the
				// persistor can write the body there.
				Directory.CreateDirectory(repoPath);
			}
			return fullPath;
		}
		//
		#endregion
		#region CloseMoveRepoStreams()
		//
		private void CloseMoveRepoStreams()
		{
			// Closing each stream before clearing releases its file lock, and the empty lists are
			// ready for the next prepare.
			_moveRepoXmlFileStreams.ForEach(fs => { fs.Close(); });
			_moveRepoXmlFileStreams.Clear();
			_moveRepoDocFileStreams.ForEach(fs => { fs.Close(); });
			_moveRepoDocFileStreams.Clear();
		}
		//
		#endregion

		//---------------------------------------------------------------------
		#region Dispose
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The streams are managed objects, so they are closed only on an explicit Dispose and
			// not from the finalizer.
			if(!_disposed) {
				if(disposing) {
					CloseMoveRepoStreams();
				}
			}
			_disposed = true;
		}

		~LocalDocumentRepository()
		{
			Dispose(false);
		}
		#endregion
	}
}
