// Stand-in for Aspose.CAD.Image: rasterising CAD drawings is not available, so loading one reports it and callers use their fallbacks.
using System;
using System.IO;

namespace Aspose.CAD
{
	public struct Size
	{
		public int Width { get; set; }

		public int Height { get; set; }

		public bool IsEmpty => Width == 0 && Height == 0;
	}

	public abstract class ImageOptionsBase
	{
	}

	public class Image : IDisposable
	{
		private Image()
		{
		}

		/// <summary>
		/// Unlike Aspose.CAD, which loads the drawing, this stub throws NotSupportedException for
		/// every file that exists.
		/// </summary>
		public static Image Load(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The drawing file was not found.", fileName);
			throw new NotSupportedException("Rendering CAD drawings is not available (Aspose.CAD stand-in).");
		}

		public Size Size { get; private set; }

		public void Save(Stream stream, ImageOptionsBase options)
		{
			throw new NotSupportedException("Rendering CAD drawings is not available (Aspose.CAD stand-in).");
		}

		public void Dispose()
		{
		}
	}
}

namespace Aspose.CAD.ImageOptions
{
	public class CadRasterizationOptions
	{
		public float PageWidth { get; set; }

		public float PageHeight { get; set; }

		public bool CenterDrawing { get; set; }

		public FileFormats.Cad.ScaleType ScaleMethod { get; set; }
	}

	public class PdfOptions : ImageOptionsBase
	{
		public CadRasterizationOptions VectorRasterizationOptions { get; set; }
	}
}

namespace Aspose.CAD.FileFormats.Cad
{
	public enum ScaleType
	{
		None,
		AlwaysFitToPage
	}
}
