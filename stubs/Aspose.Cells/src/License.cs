// Stand-in for Aspose.Cells.License: reads the licence it is given and leaves Aspose.Cells unlicensed (this stand-in has no licensed mode).
using System;
using System.IO;

namespace Aspose.Cells
{
	public class License
	{
		/// <summary>The licence must be readable; it never makes anything licensed.</summary>
		public void SetLicense(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			new StreamReader(stream).ReadToEnd();
		}
	}
}
