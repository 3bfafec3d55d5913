// Stand-in for Aspose.Pdf.Text: page text and per-character positions read through PdfPig.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Aspose.Pdf.Text
{
	/// <summary>Collects the text of the pages it visits in reading order, pages separated by a line break.</summary>
	public class TextAbsorber
	{
		private readonly StringBuilder _text = new StringBuilder();

		public string Text => _text.ToString();

		internal void Visit(Page page)
		{
			if (_text.Length > 0)
				_text.Append('\n');
			_text.Append(ContentOrderTextExtractor.GetText(page.Source));
			// Field values are appended after all of the page's text, not at their place on the
			// page as in a document that Aspose.Pdf has flattened.
			foreach (string value in page.FlattenedFieldValues())
				_text.Append('\n').Append(value);
		}
	}

	/// <summary>Collects the words of the pages it visits, each with its characters' positions.</summary>
	public class TextFragmentAbsorber
	{
		public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();

		internal void Visit(Page page)
		{
			foreach (Word word in page.Source.GetWords())
				TextFragments.Add(new TextFragment(word));
		}
	}

	public class TextFragmentCollection : IEnumerable<TextFragment>
	{
		private readonly List<TextFragment> _items = new List<TextFragment>();

		public int Count => _items.Count;

		internal void Add(TextFragment fragment) => _items.Add(fragment);

		public IEnumerator<TextFragment> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TextFragment
	{
		internal TextFragment(Word word)
		{
			Text = word.Text;
			Segments = new List<TextSegment> { new TextSegment(word) };
		}

		public string Text { get; private set; }

		public List<TextSegment> Segments { get; private set; }
	}

	public class TextSegment
	{
		internal TextSegment(Word word)
		{
			Text = string.Concat(word.Letters.Select(l => l.Value.Length == 1 ? l.Value : l.Value.Substring(0, 1)));
			Characters = new CharInfoCollection(word.Letters.Select(l => new CharInfo(l)).ToList());
		}

		public string Text { get; private set; }

		public CharInfoCollection Characters { get; private set; }
	}

	/// <summary>Characters numbered from 1.</summary>
	public class CharInfoCollection
	{
		private readonly List<CharInfo> _items;

		internal CharInfoCollection(List<CharInfo> items)
		{
			_items = items;
		}

		public int Count => _items.Count;

		public CharInfo this[int number] => _items[number - 1];
	}

	public class Position
	{
		internal Position(double x, double y)
		{
			XIndent = x;
			YIndent = y;
		}

		public double XIndent { get; private set; }

		public double YIndent { get; private set; }
	}

	public class CharInfo
	{
		internal CharInfo(Letter letter)
		{
			Position = new Position(letter.GlyphRectangle.Left, letter.GlyphRectangle.Bottom);
			Rectangle = new Rectangle(letter.GlyphRectangle.Width, letter.GlyphRectangle.Height);
		}

		/// <summary>Lower-left corner in PDF units, from the page's bottom-left.</summary>
		public Position Position { get; private set; }

		public Rectangle Rectangle { get; private set; }
	}
}
