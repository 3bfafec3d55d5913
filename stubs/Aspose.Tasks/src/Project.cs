// Stand-in for Aspose.Tasks.Project: converting project plans is not available, so loading one reports it.
using System;
using System.IO;

namespace Aspose.Tasks
{
	public class Project
	{
		public Project(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The project file was not found.", fileName);
			throw Unavailable();
		}

		public void Save(Stream stream, Saving.PdfSaveOptions saveOptions)
		{
			throw Unavailable();
		}

		private static NotSupportedException Unavailable() => new NotSupportedException("Converting project plans is not available (Aspose.Tasks stand-in).");
	}
}

namespace Aspose.Tasks.Saving
{
	public class PdfSaveOptions
	{
	}
}
