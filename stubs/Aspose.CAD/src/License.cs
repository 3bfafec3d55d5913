// Stand-in for Aspose.CAD.License: reads the licence it is given and leaves Aspose.CAD unlicensed (this stand-in has no licensed mode).
using System;
using System.IO;

namespace Aspose.CAD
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
