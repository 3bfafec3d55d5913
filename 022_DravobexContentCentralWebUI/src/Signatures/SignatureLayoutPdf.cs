using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
	/// <summary>
	/// A private snapshot of a document version's PDF for signature layout work: the file is
	/// copied under a read lease, so page sizes and renders all come from the same bytes even if
	/// the document changes meanwhile. Disposing deletes the snapshot.
	/// </summary>
	public sealed class SignatureLayoutPdf : IDisposable
	{
		private SignatureLayoutPdf(string path, string revision)
		{
			Path = path;
			Revision = revision;
		}

		public string Path { get; private set; }
		public string Revision { get; private set; }

		public static SignatureLayoutPdf Open(DocumentVersion version)
		{
			if (version == null)
			{
				throw new ArgumentNullException("version");
			}
			string source = version.GetDocPath();
			string snapshot = NewSnapshotPath();
			string revision = SignatureSourceContent.CopySnapshot(source, snapshot);
			return new SignatureLayoutPdf(snapshot, revision);
		}

		/// <summary>
		/// As Open, but refuses with a conflict unless the snapshot has the expected revision.
		/// </summary>
		public static SignatureLayoutPdf OpenVerifiedSnapshot(DocumentVersion version, string expectedRevision)
		{
			SignatureLayoutPdf pdf = Open(version);
			if (!SignatureSourceContent.MatchesRevision(expectedRevision, pdf.Revision))
			{
				pdf.Dispose();
				throw new RegularSignatureSubmissionException(
					"SIGNING_DOCUMENT_CHANGED",
					"The document changed. Reopen the signing link before signing.",
					HttpStatusCode.Conflict);
			}
			return pdf;
		}

		public IList<SignatureDefinitionLayout.PageSize> ReadPageSizes()
		{
			return SignatureDefinitionLayout.ReadPageSizes(Path);
		}

		public void Dispose()
		{
			try
			{
				if (Path != null && File.Exists(Path))
				{
					File.Delete(Path);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		private static string NewSnapshotPath()
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ContentCentralSignatureLayout");
			Directory.CreateDirectory(folder);
			return System.IO.Path.Combine(folder, Guid.NewGuid().ToString("N") + ".pdf");
		}
	}
}
