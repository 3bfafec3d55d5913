// Stand-in for Aspose.Diagram.Diagram: converting Visio drawings is not available, so loading one reports it.
using System;
using System.IO;

namespace Aspose.Diagram
{
	public class Diagram
	{
		public Diagram(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The drawing file was not found.", fileName);
			throw Unavailable();
		}

		public void Save(Stream stream, Saving.PdfSaveOptions saveOptions)
		{
			throw Unavailable();
		}

		private static NotSupportedException Unavailable() => new NotSupportedException("Converting Visio drawings is not available (Aspose.Diagram stand-in).");
	}
}

namespace Aspose.Diagram.Saving
{
	public class PdfSaveOptions
	{
		public int PageCount { get; set; }
	}
}
