// Stand-in for O2S.Components.PDF4NET.PDFPage and PDFFile: pages, their canvas and annotations, and pages extracted from a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using O2S.Components.PDF4NET.Annotations;
using O2S.Components.PDF4NET.Forms;
using O2S.Components.PDF4NET.Graphics;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace O2S.Components.PDF4NET
{
	public enum PDFPageSize
	{
		LETTER,
		LEGAL,
		A4,
		Letter = LETTER,
		Legal = LEGAL
	}

	public class PDFPage
	{
		private PDFCanvas _canvas;

		internal PDFPage(PDFDocument document, PdfPage page)
		{
			Document = document;
			Page = page;
		}

		internal PdfPage Page { get; private set; }

		public PDFDocument Document { get; private set; }

		public PDFCanvas Canvas => _canvas ?? (_canvas = new PDFCanvas(this));

		/// <summary>Width in points.</summary>
		public double Width
		{
			get { return Page.Width.Point; }
			set { Page.Width = XUnit.FromPoint(value); }
		}

		/// <summary>Height in points.</summary>
		public double Height
		{
			get { return Page.Height.Point; }
			set { Page.Height = XUnit.FromPoint(value); }
		}

		public PDFPageSize Size
		{
			set
			{
				Width = value == PDFPageSize.A4 ? 595.28 : 612;
				Height = value == PDFPageSize.A4 ? 841.89 : value == PDFPageSize.LEGAL ? 1008 : 792;
			}
		}

		/// <summary>The page's widget and other annotations.</summary>
		public IList<PDFAnnotation> Annotations
		{
			get
			{
				var result = new List<PDFAnnotation>();
				PdfArray annots = Page.Elements.GetArray("/Annots");
				if (annots == null)
					return result;
				foreach (PdfItem item in annots.Elements)
				{
					PdfDictionary annot = (item as PdfSharp.Pdf.Advanced.PdfReference)?.Value as PdfDictionary ?? item as PdfDictionary;
					if (annot != null)
						result.Add(PDFAnnotation.From(Document, annot));
				}
				return result;
			}
		}

		/// <summary>Form fields whose widgets are placed on this page; Add places a new field here.</summary>
		public PDFPageFieldCollection Fields => new PDFPageFieldCollection(this);

		/// <summary>The page as PDFsharp lets another document copy it.</summary>
		internal PdfPage SourceForImport()
		{
			int index = Document.PageList.IndexOf(this);
			return Document.ImportView().Pages[index];
		}
	}

	/// <summary>A page taken out of a PDFFile; it can be drawn on before it is added to a document.</summary>
	public class PDFImportedPage : PDFPage
	{
		internal PDFImportedPage(PDFDocument holder, PdfPage page)
			: base(holder, page)
		{
		}
	}
}

namespace O2S.Components.PDF4NET.PDFFile
{
	/// <summary>An existing PDF whose pages are read and extracted, not edited.</summary>
	public class PDFFile : IDisposable
	{
		private readonly PdfDocument _document;

		private PDFFile(PdfDocument document)
		{
			_document = document;
		}

		/// <summary>Kept as given; nothing is unlocked by it.</summary>
		public static string SerialNumber { get; set; }

		public static PDFFile FromStream(Stream stream)
		{
			return new PDFFile(PDFDocument.Open(PDFDocument.ReadAll(stream), PdfDocumentOpenMode.Import));
		}

		public static PDFFile FromFile(string fileName)
		{
			return new PDFFile(PDFDocument.Open(File.ReadAllBytes(fileName), PdfDocumentOpenMode.Import));
		}

		public int PagesCount => _document.PageCount;

		/// <summary>Copies one page (0-based) out of the file.</summary>
		public PDFImportedPage ExtractPage(int pageIndex)
		{
			var holder = new PDFDocument();
			PdfPage page = holder.Document.AddPage(_document.Pages[pageIndex]);
			var imported = new PDFImportedPage(holder, page);
			holder.PageList.Add(imported);
			return imported;
		}

		/// <summary>Copies the pages a range list names: 0-based numbers and from-to ranges, comma separated ("0", "2-4,7").</summary>
		public PDFImportedPage[] ExtractPages(string pageRanges)
		{
			var pages = new List<PDFImportedPage>();
			foreach (string part in (pageRanges ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] ends = part.Split('-');
				int from = int.Parse(ends[0].Trim());
				int to = ends.Length > 1 ? int.Parse(ends[1].Trim()) : from;
				for (int i = from; i <= to; i++)
					pages.Add(ExtractPage(i));
			}
			return pages.ToArray();
		}

		public void Close()
		{
			_document.Close();
		}

		public void Dispose()
		{
			_document.Dispose();
		}
	}
}
