using System;
using System.IO;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Action
{
	/// <summary>
	/// Append and replace work on paged documents only: PDF files and the image formats capture
	/// turns into pages.
	/// </summary>
	public static class AppendReplaceHelper
	{
		private static readonly string[] PagedExtensions = { ".pdf", ".tif", ".tiff", ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

		public static bool IsAppendOrReplaceSupportedForFileByFileName(string fileName)
		{
			string extension = string.IsNullOrEmpty(fileName) ? null : Path.GetExtension(fileName);
			return !string.IsNullOrEmpty(extension)
				&& PagedExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
		}

		public static void EnsureFileTypeIsCompatibleWithAppendReplace(string fileName)
		{
			if (!IsAppendOrReplaceSupportedForFileByFileName(fileName))
			{
				throw new Exception(Properties.Resources.action_appendreplaceelectronicupload_InvalidFileTypeSelected);
			}
		}

		/// <summary>
		/// Checks the file of the document's current version.
		/// </summary>
		public static void EnsureFileTypeIsCompatibleWithAppendReplace(Guid documentId)
		{
			EnsureFileTypeIsCompatibleWithAppendReplace(Path.GetFileName(Document.GetDocPathByDocId(documentId)));
		}
	}
}
