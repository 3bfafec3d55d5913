// Stand-in for Aspose.Pdf.Document: pages, rotation, form fields and text read through PdfPig, saving through PDFsharp; PDF/A conversion and rendering are not available.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.AcroForms;
using UglyToad.PdfPig.AcroForms.Fields;
using PigDocument = UglyToad.PdfPig.PdfDocument;
using PigPage = UglyToad.PdfPig.Content.Page;

namespace Aspose.Pdf
{
	public enum Rotation
	{
		None,
		on90,
		on180,
		on270
	}

	public enum PdfFormat
	{
		PDF_A_1B
	}

	public enum ConvertErrorAction
	{
		Delete,
		None
	}

	public class Rectangle
	{
		internal Rectangle(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; private set; }

		public double Height { get; private set; }
	}

	public class FontEmbeddingOptions
	{
		public bool UseDefaultSubstitution { get; set; }
	}

	public class PdfFormatConversionOptions
	{
		public PdfFormatConversionOptions(PdfFormat format, ConvertErrorAction action)
		{
			Format = format;
			ErrorAction = action;
		}

		public PdfFormat Format { get; private set; }

		public ConvertErrorAction ErrorAction { get; private set; }

		public FontEmbeddingOptions FontEmbeddingOptions { get; } = new FontEmbeddingOptions();

		public Stream LogStream { get; set; }
	}

	public class Field
	{
		internal Field(AcroFieldBase field)
		{
			Source = field;
		}

		internal AcroFieldBase Source { get; private set; }
	}

	public class Form
	{
		internal Form(Field[] fields)
		{
			Fields = fields;
		}

		public Field[] Fields { get; private set; }
	}

	public class Document : IDisposable
	{
		private readonly byte[] _data;
		private readonly PigDocument _pig;

		public Document(string fileName)
			: this(File.ReadAllBytes(fileName))
		{
		}

		public Document(Stream stream)
			: this(ReadAll(stream))
		{
		}

		private Document(byte[] data)
		{
			_data = data;
			_pig = PigDocument.Open(data);
			Pages = new PageCollection(this, Enumerable.Range(1, _pig.NumberOfPages).Select(n => new Page(this, _pig.GetPage(n))).ToList());
			AcroForm form;
			Form = _pig.TryGetForm(out form) ? new Form(form.Fields.Select(f => new Field(f)).ToArray()) : null;
		}

		public PageCollection Pages { get; private set; }

		/// <summary>The form fields, or null when the document has no form.</summary>
		public Form Form { get; private set; }

		/// <summary>True after Flatten: field values then count as page text.</summary>
		internal bool Flattened { get; private set; }

		/// <summary>
		/// Unlike Aspose.Pdf, which turns the form fields into page content, this only sets a flag
		/// that TextAbsorber reads. Save still writes the fields as form fields.
		/// </summary>
		public void Flatten()
		{
			Flattened = true;
		}

		/// <summary>Writes the document (with any rotation changes) through PDFsharp.</summary>
		public void Save(Stream stream)
		{
			using (var document = PdfReader.Open(new MemoryStream(_data, false), PdfDocumentOpenMode.Modify))
			{
				for (int i = 0; i < Pages.Count && i < document.PageCount; i++)
					document.Pages[i].Rotate = (int)Pages[i + 1].Rotate * 90;
				document.Save(stream, false);
			}
		}

		public void Save(string fileName)
		{
			using (var file = File.Create(fileName))
				Save(file);
		}

		/// <summary>
		/// Unlike Aspose.Pdf, which checks or converts the document against PDF/A, Validate and
		/// Convert always throw NotSupportedException here, and so does OptimizeResources.
		/// </summary>
		public bool Validate(PdfFormatConversionOptions options)
		{
			throw new NotSupportedException("PDF/A validation is not available (Aspose.Pdf stand-in).");
		}

		public bool Convert(PdfFormatConversionOptions options)
		{
			throw new NotSupportedException("PDF/A conversion is not available (Aspose.Pdf stand-in).");
		}

		public void OptimizeResources(OptimizationOptions options)
		{
			throw new NotSupportedException("Resource optimisation is not available (Aspose.Pdf stand-in).");
		}

		public void Dispose()
		{
			_pig.Dispose();
		}

		public class OptimizationOptions
		{
			public bool RemoveUnusedStreams { get; set; }

			public bool RemoveUnusedObjects { get; set; }

			public bool LinkDuplcateStreams { get; set; }
		}

		private static byte[] ReadAll(Stream stream)
		{
			// A PDF is read as a whole: offsets in it count from the stream's start.
			if (stream.CanSeek)
				stream.Position = 0;
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			return copy.ToArray();
		}
	}

	public class Page
	{
		internal Page(Document owner, PigPage page)
		{
			Owner = owner;
			Source = page;
			Rotate = (Rotation)(((page.Rotation.Value % 360) + 360) % 360 / 90);
		}

		internal Document Owner { get; private set; }

		internal PigPage Source { get; private set; }

		public Rectangle CropBox => new Rectangle(Source.CropBox.Bounds.Width, Source.CropBox.Bounds.Height);

		/// <summary>The page's media box (its full size).</summary>
		public Rectangle Rect => new Rectangle(Source.MediaBox.Bounds.Width, Source.MediaBox.Bounds.Height);

		public Rotation Rotate { get; set; }

		public void Accept(Text.TextAbsorber absorber)
		{
			absorber.Visit(this);
		}

		public void Accept(Text.TextFragmentAbsorber absorber)
		{
			absorber.Visit(this);
		}

		/// <summary>Values of the form fields on this page, once the document has been flattened.</summary>
		internal IEnumerable<string> FlattenedFieldValues()
		{
			if (!Owner.Flattened || Owner.Form == null)
				return Enumerable.Empty<string>();
			return Owner.Form.Fields.Select(f => f.Source).Where(f => f.PageNumber == Source.Number)
				.Select(f => (f as AcroTextField)?.Value ?? (f as AcroComboBoxField)?.SelectedOptions?.FirstOrDefault())
				.Where(v => !string.IsNullOrEmpty(v));
		}
	}

	/// <summary>The pages, numbered from 1.</summary>
	public class PageCollection : IEnumerable<Page>
	{
		private readonly Document _owner;
		private readonly List<Page> _pages;

		internal PageCollection(Document owner, List<Page> pages)
		{
			_owner = owner;
			_pages = pages;
		}

		public int Count => _pages.Count;

		public Page this[int number] => _pages[number - 1];

		public void Accept(Text.TextAbsorber absorber)
		{
			foreach (Page page in _pages)
				absorber.Visit(page);
		}

		public IEnumerator<Page> GetEnumerator() => _pages.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace Aspose.Pdf.Devices
{
	public class Resolution
	{
		public Resolution(int dpi)
		{
			Dpi = dpi;
		}

		public int Dpi { get; private set; }
	}

	public class PngDevice
	{
		public PngDevice(Resolution resolution)
		{
			Resolution = resolution;
		}

		public Resolution Resolution { get; private set; }

		/// <summary>
		/// Unlike Aspose.Pdf, which renders the page as a PNG image, this stub always throws
		/// NotSupportedException and writes nothing to the output.
		/// </summary>
		public void Process(Page page, Stream output)
		{
			throw new NotSupportedException("Rendering PDF pages is not available (Aspose.Pdf stand-in).");
		}
	}
}
