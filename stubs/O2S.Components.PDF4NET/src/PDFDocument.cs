// Stand-in for O2S.Components.PDF4NET.PDFDocument: opening, creating, editing and saving PDF documents through PDFsharp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using O2S.Components.PDF4NET.Actions;
using O2S.Components.PDF4NET.Forms;
using O2S.Components.PDF4NET.Forms.XFA;
using O2S.Components.PDF4NET.Graphics;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace O2S.Components.PDF4NET
{
	public enum PDFPageLayout
	{
		SinglePage,
		OneColumn,
		SinglePageContinuous = OneColumn,
		TwoColumnLeft,
		TwoColumnRight,
		SINGLE_PAGE = SinglePage,
		ONE_COLUMN = OneColumn
	}

	public enum PDFVersion
	{
		Version_1_4 = 14,
		Version_1_5 = 15,
		Version_1_6 = 16,
		Version_1_7 = 17
	}

	public class PDFDocumentLoadOptions
	{
		/// <summary>Whether the whole file is read at once; PDFsharp always reads it whole.</summary>
		public PDFDocumentLoadOptions(bool loadFullDocument)
		{
			LoadFullDocument = loadFullDocument;
		}

		public bool LoadFullDocument { get; set; }
	}

	/// <summary>The document is encrypted and no (right) password was given.</summary>
	public class PDFInvalidPasswordException : Exception
	{
		public PDFInvalidPasswordException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	public class PDFCustomProperties
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public int Count => _values.Count;

		/// <summary>The property names.</summary>
		public string[] Properties => _values.Keys.ToArray();

		public string this[string name]
		{
			get { _values.TryGetValue(name, out string value); return value; }
			set { _values[name] = value; }
		}
	}

	/// <summary>The document's XMP metadata stream.</summary>
	public class PDFMetadata
	{
		private readonly PdfDocument _document;

		internal PDFMetadata(PdfDocument document)
		{
			_document = document;
		}

		/// <summary>The XMP packet; an empty string leaves the document without one.</summary>
		public string XMPMetadata
		{
			get
			{
				PdfDictionary stream = _document.Internals.Catalog.Elements.GetDictionary("/Metadata");
				return stream?.Stream == null ? null : System.Text.Encoding.UTF8.GetString(stream.Stream.UnfilteredValue);
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					_document.Internals.Catalog.Elements.Remove("/Metadata");
					return;
				}
				var stream = new PdfDictionary(_document);
				stream.Elements.SetName("/Type", "/Metadata");
				stream.Elements.SetName("/Subtype", "/XML");
				stream.CreateStream(System.Text.Encoding.UTF8.GetBytes(value));
				_document.Internals.AddObject(stream);
				_document.Internals.Catalog.Elements["/Metadata"] = stream.Reference;
			}
		}
	}

	/// <summary>The Info dictionary entries, standard and custom.</summary>
	public class PDFDocumentInformation
	{
		public string Title { get; set; }

		public string Author { get; set; }

		public string Subject { get; set; }

		public string Keywords { get; set; }

		public string Creator { get; set; }

		public string Producer { get; set; }

		public DateTime? CreationDate { get; set; }

		public DateTime? ModifyDate { get; set; }

		/// <summary>Entries beyond the standard ones, by name without the slash.</summary>
		public PDFCustomProperties CustomProperties { get; } = new PDFCustomProperties();

		internal static PDFDocumentInformation From(PdfDocumentInformation info)
		{
			var result = new PDFDocumentInformation
			{
				Title = NullIfEmpty(info.Title),
				Author = NullIfEmpty(info.Author),
				Subject = NullIfEmpty(info.Subject),
				Keywords = NullIfEmpty(info.Keywords),
				Creator = NullIfEmpty(info.Creator),
				Producer = NullIfEmpty(info.Elements.GetString("/Producer")),
				CreationDate = info.Elements.ContainsKey("/CreationDate") ? info.CreationDate : (DateTime?)null,
				ModifyDate = info.Elements.ContainsKey("/ModDate") ? info.ModificationDate : (DateTime?)null
			};
			foreach (string key in info.Elements.Keys.Where(k => !StandardKeys.Contains(k)))
				result.CustomProperties[key.Substring(1)] = info.Elements.GetString(key);
			return result;
		}

		internal void CopyTo(PdfDocumentInformation info)
		{
			foreach (string key in info.Elements.Keys.ToArray())
				info.Elements.Remove(key);
			Set(info, "/Title", Title);
			Set(info, "/Author", Author);
			Set(info, "/Subject", Subject);
			Set(info, "/Keywords", Keywords);
			Set(info, "/Creator", Creator);
			Set(info, "/Producer", Producer);
			if (CreationDate.HasValue)
				info.CreationDate = CreationDate.Value;
			if (ModifyDate.HasValue)
				info.ModificationDate = ModifyDate.Value;
			foreach (string key in CustomProperties.Properties)
				Set(info, "/" + key, CustomProperties[key]);
		}

		private static readonly HashSet<string> StandardKeys = new HashSet<string> { "/Title", "/Author", "/Subject", "/Keywords", "/Creator", "/Producer", "/CreationDate", "/ModDate", "/Trapped" };

		private static void Set(PdfDocumentInformation info, string key, string value)
		{
			if (value != null)
				info.Elements.SetString(key, value);
		}

		private static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;
	}

	public class PDFDocument : IDisposable
	{
		private byte[] _source;
		private PdfDocument _importView;
		private PDFDocumentInformation _information;
		private PDFForm _form;
		private XFAForm _xfa;
		private readonly List<PDFPage> _pages = new List<PDFPage>();

		public PDFDocument()
		{
			Document = new PdfDocument();
			Pages = new PDFPageCollection(this);
		}

		public PDFDocument(string fileName)
			: this(File.ReadAllBytes(fileName))
		{
		}

		public PDFDocument(Stream stream)
			: this(ReadAll(stream))
		{
		}

		public PDFDocument(Stream stream, PDFDocumentLoadOptions loadOptions)
			: this(stream)
		{
		}

		public PDFDocument(byte[] data)
		{
			_source = data;
			Document = Open(data, PdfDocumentOpenMode.Modify);
			Pages = new PDFPageCollection(this);
			foreach (PdfPage page in Document.Pages)
				_pages.Add(new PDFPage(this, page));
		}

		internal PdfDocument Document { get; private set; }

		internal List<PDFPage> PageList => _pages;

		/// <summary>Kept as given; nothing is unlocked by it.</summary>
		public string SerialNumber { get; set; }

		public PDFPageCollection Pages { get; private set; }

		public PDFPageLayout PageLayout
		{
			get
			{
				string name = Document.Internals.Catalog.Elements.GetName("/PageLayout");
				return name == "/OneColumn" ? PDFPageLayout.OneColumn : name == "/TwoColumnLeft" ? PDFPageLayout.TwoColumnLeft
					: name == "/TwoColumnRight" ? PDFPageLayout.TwoColumnRight : PDFPageLayout.SinglePage;
			}
			set { Document.Internals.Catalog.Elements.SetName("/PageLayout", "/" + (value == PDFPageLayout.SinglePage ? "SinglePage" : value.ToString())); }
		}

		public PDFVersion PDFVersion
		{
			get { return (PDFVersion)Document.Version; }
			set { Document.Version = (int)value; }
		}

		public PDFDocumentInformation DocumentInformation
		{
			get { return _information ?? (_information = PDFDocumentInformation.From(Document.Info)); }
			set { _information = value; }
		}

		public PDFForm Form => _form ?? (_form = new PDFForm(this));

		/// <summary>The XMP metadata, or null when the document has none.</summary>
		public PDFMetadata Metadata => Document.Internals.Catalog.Elements.ContainsKey("/Metadata") ? new PDFMetadata(Document) : null;

		public XFAForm XFAForm => _xfa ?? (_xfa = new XFAForm(this));

		public PDFBookmarkCollection Bookmarks => new PDFBookmarkCollection(this, Document.Outlines);

		public PDFJavaScriptCollection JavaScripts { get; } = new PDFJavaScriptCollection();

		public PDFAction OpenAction { get; set; }

		public PDFPage AddPage()
		{
			var page = new PDFPage(this, Document.AddPage());
			page.Page.Width = PdfSharp.Drawing.XUnit.FromPoint(612);
			page.Page.Height = PdfSharp.Drawing.XUnit.FromPoint(792);
			_pages.Add(page);
			return page;
		}

		public void Save(string fileName)
		{
			using (var file = File.Create(fileName))
				Save(file);
		}

		/// <summary>Writes the document; the stream is left open and positioned at its end.</summary>
		public void Save(Stream stream)
		{
			Prepare();
			Document.Save(stream, false);
		}

		private Stream _saveTarget;

		/// <summary>Starts a save to <paramref name="stream"/> that EndSave completes; pages are added in between.</summary>
		public void BeginSave(Stream stream)
		{
			_saveTarget = stream;
		}

		public void EndSave()
		{
			Save(_saveTarget);
			_saveTarget = null;
		}

		/// <summary>Finishes what was drawn on a page; the whole document is written by Save.</summary>
		public void SavePage(int pageIndex)
		{
			_pages[pageIndex].Canvas.Close();
		}

		public void Dispose()
		{
			foreach (PDFPage page in _pages)
				page.Canvas.Close();
			Document.Dispose();
			_importView?.Dispose();
		}

		/// <summary>A read-only twin of this document that PDFsharp lets other documents copy pages from.</summary>
		internal PdfDocument ImportView()
		{
			if (_importView == null)
			{
				byte[] data = _source;
				if (data == null || _pages.Count != Document.PageCount)
				{
					var copy = new MemoryStream();
					Prepare();
					Document.Save(copy, false);
					data = copy.ToArray();
				}
				_importView = Open(data, PdfDocumentOpenMode.Import);
			}
			return _importView;
		}

		private void Prepare()
		{
			foreach (PDFPage page in _pages)
				page.Canvas.Close();
			if (_information != null)
				_information.CopyTo(Document.Info);
			_xfa?.WriteBack();
			JavaScripts.WriteTo(Document);
			if (OpenAction != null)
				Document.Internals.Catalog.Elements["/OpenAction"] = OpenAction.ToDictionary(Document);
		}

		internal static PdfDocument Open(byte[] data, PdfDocumentOpenMode mode)
		{
			try
			{
				return PdfReader.Open(new MemoryStream(data, false), mode);
			}
			catch (PdfReaderException ex) when (ex.Message.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				throw new PDFInvalidPasswordException(ex.Message, ex);
			}
		}

		internal static byte[] ReadAll(Stream stream)
		{
			// A PDF is read as a whole: offsets in it count from the stream's start.
			if (stream.CanSeek)
				stream.Position = 0;
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			return copy.ToArray();
		}
	}

	public class PDFPageCollection : IEnumerable<PDFPage>
	{
		private readonly PDFDocument _owner;

		internal PDFPageCollection(PDFDocument owner)
		{
			_owner = owner;
		}

		public int Count => _owner.PageList.Count;

		public PDFPage this[int index] => _owner.PageList[index];

		/// <summary>Adds a copy of a page of another document (or of a PDFFile) at the end.</summary>
		public PDFPage Add(PDFPage page)
		{
			return Insert(Count, page);
		}

		public PDFPage Insert(int index, PDFPage page)
		{
			PdfPage source = page.SourceForImport();
			PdfPage added = _owner.Document.Pages.Insert(index, source);
			var result = new PDFPage(_owner, added);
			_owner.PageList.Insert(index, result);
			return result;
		}

		public void RemoveAt(int index)
		{
			_owner.PageList[index].Canvas.Close();
			_owner.Document.Pages.RemoveAt(index);
			_owner.PageList.RemoveAt(index);
		}

		public IEnumerator<PDFPage> GetEnumerator() => _owner.PageList.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class PDFJavaScript
	{
		public string Name { get; set; }

		public string Script { get; set; }
	}

	/// <summary>Document-level scripts, written to the Names tree when the document is saved.</summary>
	public class PDFJavaScriptCollection : List<PDFJavaScript>
	{
		internal void WriteTo(PdfDocument document)
		{
			if (Count == 0)
				return;
			var names = new PdfArray(document);
			for (int i = 0; i < Count; i++)
			{
				var action = new PdfDictionary(document);
				action.Elements.SetName("/S", "/JavaScript");
				action.Elements.SetString("/JS", this[i].Script ?? string.Empty);
				names.Elements.Add(new PdfString(this[i].Name ?? ("js" + i)));
				names.Elements.Add(action);
			}
			var tree = new PdfDictionary(document);
			tree.Elements["/Names"] = names;
			PdfDictionary catalogNames = document.Internals.Catalog.Elements.GetDictionary("/Names");
			if (catalogNames == null)
			{
				catalogNames = new PdfDictionary(document);
				document.Internals.Catalog.Elements["/Names"] = catalogNames;
			}
			catalogNames.Elements["/JavaScript"] = tree;
		}
	}

	public enum PDFBookmarkDisplayStyle
	{
		Regular = 0,
		Italic = 1,
		Bold = 2,
		BoldItalic = 3
	}

	public class PDFBookmark
	{
		internal PDFBookmark(PDFDocument owner, PdfOutline outline)
		{
			Owner = owner;
			Outline = outline;
		}

		internal PDFDocument Owner { get; private set; }

		internal PdfOutline Outline { get; private set; }

		public string Title
		{
			get { return Outline.Title; }
			set { Outline.Title = value; }
		}

		public PDFRgbColor Color => new PDFRgbColor(System.Drawing.Color.FromArgb(Outline.TextColor.A == 0 ? 255 : (int)(Outline.TextColor.A * 255), Outline.TextColor.R, Outline.TextColor.G, Outline.TextColor.B));

		public bool Expanded => Outline.Opened;

		public PDFBookmarkDisplayStyle DisplayStyle => (PDFBookmarkDisplayStyle)(int)Outline.Style;

		/// <summary>A go-to action for the page the bookmark opens (no destination when it opens none of this document's pages).</summary>
		public PDFAction Action
		{
			get
			{
				PDFPage page = Outline.DestinationPage == null ? null : Owner.PageList.FirstOrDefault(p => p.Page == Outline.DestinationPage);
				return new PDFGoToAction { Destination = page == null ? null : new PDFPageDestination(page) };
			}
		}

		public PDFBookmarkCollection Bookmarks => new PDFBookmarkCollection(Owner, Outline.Outlines);
	}

	public class PDFBookmarkCollection : IEnumerable<PDFBookmark>
	{
		private readonly PDFDocument _owner;
		private readonly PdfOutlineCollection _outlines;

		internal PDFBookmarkCollection(PDFDocument owner, PdfOutlineCollection outlines)
		{
			_owner = owner;
			_outlines = outlines;
		}

		public int Count => _outlines.Count;

		public PDFBookmark this[int index] => new PDFBookmark(_owner, _outlines[index]);

		public PDFBookmark Add(string title, PDFRgbColor color, bool expanded, PDFBookmarkDisplayStyle displayStyle, PDFPage page)
		{
			System.Drawing.Color c = color?.Color ?? System.Drawing.Color.Black;
			PdfOutline outline = _outlines.Add(title, page.Page, expanded, (PdfOutlineStyle)(int)displayStyle, PdfSharp.Drawing.XColor.FromArgb(c.R, c.G, c.B));
			return new PDFBookmark(_owner, outline);
		}

		public IEnumerator<PDFBookmark> GetEnumerator() => _outlines.Select(o => new PDFBookmark(_owner, o)).ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
