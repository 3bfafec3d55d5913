// Stand-in for Aspose.Cells.Workbook: converting spreadsheets is not available, so loading one reports it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Aspose.Cells
{
	public enum PageOrientationType
	{
		Portrait,
		Landscape
	}

	public class PageSetup
	{
		public PageOrientationType Orientation { get; set; }
	}

	public class Worksheet
	{
		public PageSetup PageSetup { get; } = new PageSetup();
	}

	public class WorksheetCollection : IEnumerable<Worksheet>
	{
		private readonly List<Worksheet> _sheets = new List<Worksheet>();

		public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class PdfSaveOptions
	{
		public int PageCount { get; set; }
	}

	public class Workbook : IDisposable
	{
		/// <summary>
		/// Unlike Aspose.Cells, which opens the workbook, this stub throws NotSupportedException
		/// for every file that exists.
		/// </summary>
		public Workbook(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("The workbook file was not found.", fileName);
			throw Unavailable();
		}

		public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

		public void Save(Stream stream, PdfSaveOptions saveOptions)
		{
			throw Unavailable();
		}

		public void Dispose()
		{
		}

		private static NotSupportedException Unavailable() => new NotSupportedException("Converting spreadsheets is not available (Aspose.Cells stand-in).");
	}
}
