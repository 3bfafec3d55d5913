// Stand-in for Aspose.Slides.Presentation: converting presentations is not available, so loading one reports it.
using System;
using System.IO;

namespace Aspose.Slides
{
	public class Presentation : IDisposable
	{
		public Presentation(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The presentation file was not found.", fileName);
			throw Unavailable();
		}

		public void Save(Stream stream, Export.SaveFormat format)
		{
			throw Unavailable();
		}

		public void Save(Stream stream, int[] slides, Export.SaveFormat format)
		{
			throw Unavailable();
		}

		public void Dispose()
		{
		}

		private static NotSupportedException Unavailable() => new NotSupportedException("Converting presentations is not available (Aspose.Slides stand-in).");
	}
}

namespace Aspose.Slides.Export
{
	public enum SaveFormat
	{
		Pdf
	}
}
