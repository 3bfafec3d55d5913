/*
 * Stores one document entry as an XML manifest named <userId>_<majorId>.xml in the repository
 * folder, and writes the document body to the path the entry names. Save writes the manifest, then
 * copies the supplied stream. Load rebuilds a LocalDocument from the manifest's child elements,
 * and Delete removes the manifest, the body and the body's folder. GetId and TryGetId recover the
 * two ids from a manifest path, which the repository uses to list and lock entries. Ids are
 * written as 32 digits without hyphens, the same format GetInfoFilePath uses.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace Dravobex.ContentCentral.ContentDirector.Domain.Repositories
{
	public class XmlLocalDocumentPersistor : ILocalDocumentPersistor
	{
		/// <summary>
		/// Folder that holds the manifests. Body paths come from each entry's LocalFilePath.
		/// </summary>
		private string _repoPath;

		private const string KeyLocalDocument = "LocalDocument";
		private const string KeyServerBaseUrl = "ServerBaseUrl";
		private const string KeyUserId = "UserId";
		private const string KeyAuthenticationToken = "AuthenticationToken";
		private const string KeyDocumentId = "DocumentId";
		private const string KeyDocumentMajorId = "DocumentMajorId";
		private const string KeyServerDocumentName = "ServerDocumentName";
		private const string KeyLocalFilePath = "LocalFilePath";

		//---------------------------------------------------------------------
		public XmlLocalDocumentPersistor(string repoPath)
		{
			if(!Directory.Exists(repoPath)) {
				Directory.CreateDirectory(repoPath);
			}
			_repoPath = repoPath;
		}


		//---------------------------------------------------------------------
		#region Load(Guid userId, Guid documentMajorId)
		//
		public LocalDocument Load(Guid userId, Guid documentMajorId)
		{
			LocalDocument lDoc = null;
			string path = GetInfoFilePath(userId, documentMajorId);
			// A missing manifest gives null instead of an exception.
			if(!File.Exists(path)) {
				return lDoc;
			}

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.IgnoreWhitespace = true;
			// FileShare.Read allows other readers, but the open fails while another stream holds
			// the file exclusively, as during a repository move.
			using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using(XmlReader reader = XmlReader.Create(fs)) {
				XmlDocument doc = new XmlDocument();
				doc.Load(reader);
				XmlElement el = doc.DocumentElement;
				if(el != null) {
					lDoc = new LocalDocument();
					// Each field is read from a child of the LocalDocument root. A missing element
					// leaves its property at the default, while id text that is not a Guid makes
					// the Guid constructor throw.
					XmlNode node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyServerBaseUrl);
					if(node != null) { lDoc.ServerBaseUrl = node.InnerText; }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyUserId);
					if(node != null) { lDoc.UserId = new Guid(node.InnerText); }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyAuthenticationToken);
					if(node != null) { lDoc.AuthenticationToken = node.InnerText; }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyDocumentId);
					if(node != null) { lDoc.DocumentId = new Guid(node.InnerText); }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyDocumentMajorId);
					if(node != null) { lDoc.DocumentMajorId = new Guid(node.InnerText); }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyServerDocumentName);
					if(node != null) { lDoc.ServerDocumentName = node.InnerText; }
					node = el.SelectSingleNode("/" + KeyLocalDocument + "/" + KeyLocalFilePath);
					if(node != null) { lDoc.LocalFilePath = node.InnerText; }
				}
			}
			return lDoc;
		}
		//
		#endregion
		#region Save(LocalDocument localDoc, Stream data)
		//
		public bool Save(LocalDocument localDoc, Stream data)
		{
			//save the Local Document information file
			XmlWriterSettings xmlSettings = new XmlWriterSettings();
			xmlSettings.Indent = true;
			// FileMode.Create replaces any existing manifest for the same user and major id, so
			// saving twice keeps one entry.
			using(FileStream fs = new FileStream(GetInfoFilePath(localDoc.UserId, localDoc.DocumentMajorId), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			using(XmlWriter writer = XmlWriter.Create(fs, xmlSettings)) {
				writer.WriteStartDocument();
				writer.WriteStartElement(KeyLocalDocument);
				writer.WriteElementString(KeyServerBaseUrl, localDoc.ServerBaseUrl);
				writer.WriteElementString(KeyUserId, localDoc.UserId.ToString("N"));
				// A null token is written as an empty element, and Load reads it back as an empty
				// string, not null.
				writer.WriteElementString(KeyAuthenticationToken, localDoc.AuthenticationToken ?? string.Empty);
				writer.WriteElementString(KeyDocumentId, localDoc.DocumentId.ToString("N"));
				writer.WriteElementString(KeyDocumentMajorId, localDoc.DocumentMajorId.ToString("N"));
				writer.WriteElementString(KeyServerDocumentName, localDoc.ServerDocumentName);
				writer.WriteElementString(KeyLocalFilePath, localDoc.LocalFilePath);
				writer.WriteEndDocument();
				//flush the stream:
				fs.Flush();
			}

			//save the data
			if(data != null) {
				// The body is copied in 4096-byte chunks from the stream's current position until
				// Read returns 0. Any failure opening or writing the file returns false, while the
				// manifest written above stays.
				try {
					using(FileStream fs = new FileStream(localDoc.LocalFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read)) {
						const Int32 BufferSize = 4096;
						Byte[] buffer = new Byte[BufferSize];
						Int32 readCount = 0;
						while((readCount = data.Read(buffer, 0, BufferSize)) > 0) {
							fs.Write(buffer, 0, readCount);
						}
					}
				}
				catch { return false; }
			}
			return true;
		}
		//
		#endregion
		#region Delete(LocalDocument localDoc)
		//
		public void Delete(LocalDocument localDoc)
		{
			string filePath = GetInfoFilePath(localDoc.UserId, localDoc.DocumentMajorId);
			// Only .pdf bodies get the retry loop below. A locked body of any other type rethrows
			// at once.
			bool isPdf = Path.GetExtension(localDoc.LocalFilePath).ToLower() == ".pdf";
			if(File.Exists(filePath)) {
				// The manifest is removed before the body, so the entry is already missing from
				// LoadAll if deleting the body then fails.
				File.Delete(filePath);
			}
			if(File.Exists(localDoc.LocalFilePath)) {
				try {
					File.Delete(localDoc.LocalFilePath);
				}
				catch(IOException) {
					// An IOException on a file that is not locked, or on a locked non-PDF, is
					// rethrown unchanged.
					bool isLocked = IsFileLocked(new FileInfo(localDoc.LocalFilePath));
					//if the document was a pdf, we need to give Acrobat/Foxit enough time to close
					if(isPdf && isLocked) {
						// Up to 20 checks 500 ms apart give the viewer about 10 seconds to release
						// the file before the original IOException is rethrown.
						int totalAttempts = 20;
						int msToSleep = 500;
						//do this in a loop, incase acrobat or foxit are particularly slow
						for(int i = 0; i < totalAttempts && isLocked; i++) {
							Thread.Sleep(msToSleep);
							isLocked = IsFileLocked(new FileInfo(localDoc.LocalFilePath));
							if(!isLocked) {
								File.Delete(localDoc.LocalFilePath);
								break;
							}
						}

						//if it's still locked, throw the exception
						if(isLocked) { throw; }
					}
					else { throw; }
				}
			}
			string dirPath = Path.GetDirectoryName(localDoc.LocalFilePath);
			if(Directory.Exists(dirPath)) {
				// Directory.Delete without recursion removes the per-document folder only when it
				// is empty, and throws otherwise. The user folder above it is left in place.
				Directory.Delete(dirPath);
			}
		}

		private bool IsFileLocked(FileInfo file)
		{
			// A file that does not exist counts as unlocked.
			if(!file.Exists) { return false; }
			FileStream fs = null;
			try {
				// Opening with FileShare.None succeeds only when no other handle is open, and any
				// IOException is taken to mean locked.
				fs = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch(IOException) {
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
			finally {
				// The probe stream is closed at once, so the check itself holds no lock
				// afterwards.
				if(fs != null)
					fs.Close();
			}
			//file is not locked
			return false;
		}
		//
		#endregion
		#region GetInfoFilePath(Guid userId, Guid documentMajorId)
		//
		public string GetInfoFilePath(Guid userId, Guid documentMajorId)
		{
			string userIdStr = userId.ToString("N");
			string documentIdStr = documentMajorId.ToString("N");
			// Both ids use the N format, so the name is 32 digits, an underscore, 32 more digits
			// and ".xml".
			return Path.Combine(_repoPath, userIdStr + "_" + documentIdStr + ".xml");
		}
		//
		#endregion
		#region GetId(string infoFilePath, out Guid userId, out Guid documentMajorId)
		//
		public void GetId(string infoFilePath, out Guid userId, out Guid documentMajorId)
		{
			// Splits the file name at underscores and parses the first two parts. A name with no
			// underscore throws IndexOutOfRangeException, and a part that is not a Guid throws
			// FormatException.
			string[] refIdParts = Path.GetFileNameWithoutExtension(infoFilePath).Split('_');
			userId = new Guid(refIdParts[0]);
			documentMajorId = new Guid(refIdParts[1]);
		}
		//
		#endregion
		#region TryGetId(string infoFilePath, out Guid userId, out Guid documentMajorId)
		//
		public bool TryGetId(string infoFilePath, out Guid userId, out Guid documentMajorId)
		{
			// Any exception from GetId becomes false. The ids start as Guid.Empty, but userId may
			// already hold a parsed value when only the second part fails.
			userId = Guid.Empty;
			documentMajorId = Guid.Empty;
			try {
				GetId(infoFilePath, out userId, out documentMajorId);
				return true;
			}
			catch { return false; }
		}
		//
		#endregion
	}
}
