// Stand-in for Aspose.Words.Document: converting word-processing documents is not available, so loading one reports it.
using System;
using System.IO;

namespace Aspose.Words
{
	public enum LoadFormat
	{
		Auto,
		Mhtml
	}

	public enum SaveFormat
	{
		Pdf
	}

	public class LoadOptions
	{
		public LoadFormat LoadFormat { get; set; }
	}

	public class Document
	{
		public Document(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The document file was not found.", fileName);
			throw Unavailable();
		}

		public Document(Stream stream, LoadOptions loadOptions)
		{
			throw Unavailable();
		}

		public void Save(Stream stream, Saving.PdfSaveOptions saveOptions)
		{
			throw Unavailable();
		}

		public void Save(string fileName, SaveFormat saveFormat)
		{
			throw Unavailable();
		}

		private static NotSupportedException Unavailable() => new NotSupportedException("Converting word-processing documents is not available (Aspose.Words stand-in).");
	}
}

namespace Aspose.Words.Saving
{
	public class PdfSaveOptions
	{
		public int PageCount { get; set; }
	}
}
