using System.Xml.Linq;

namespace Dravobex.ContentCentral.OcrPlugins
{
	/// <summary>
	/// Helper functions for objects that are derived from letters - not
	/// an actual object instance
	/// </summary>
	public abstract class OcrLetter
	{
		/// <summary>
		/// The character - as WORD
		/// </summary>
		public ushort Chr { get; set; }

		/// <summary>
		/// The X value of the upper left corner
		/// </summary>
		public int X { get; set; }

		/// <summary>
		/// The Y value of the upper left corner
		/// </summary>
		public int Y { get; set; }

		/// <summary>
		/// The width (or X dimension) of the letter
		/// </summary>
		public int Width { get; set; }

		/// <summary>
		/// The height (or Y dimension) of the letter
		/// </summary>
		public int Height { get; set; }

		/// <summary>
		/// Building contructo
		/// </summary>
		/// <param name="chr">The character</param>
		public OcrLetter(ushort chr)
		{
			this.Chr = chr;
			this.X = 0;
			this.Y = 0;
			this.Width = 0;
			this.Height = 0;
		}

		/// <summary>
		/// Builf an XElement from the letter
		/// </summary>
		/// <returns>An XML element</returns>
		public XElement ToXml()
		{
			// The character is written as its numeric code, not as text; for example 'A' (65)
			// becomes <letter>65</letter>.
			XElement LetterElement = new XElement("letter", Chr.ToString());
			LetterElement.Add(new XAttribute("xPos", X.ToString()));
			LetterElement.Add(new XAttribute("yPos", Y.ToString()));
			LetterElement.Add(new XAttribute("xDim", Width.ToString()));
			LetterElement.Add(new XAttribute("yDim", Height.ToString()));

			return LetterElement;
		}
		/// <summary>
		/// Determines whether this letter is before the letter passed in
		/// </summary>
		/// <param name="letter">Letter to check</param>
		/// <returns>True if this letter is before the parameter</returns>
		public bool IsBefore(OcrLetter letter)
		{
			// first we need to see if the 2 letters are on the same line
			if (Y >= letter.Y + (letter.Height / 2))
				return false;
			else if (Y <= letter.Y - (letter.Height / 2))
				return true;
			// we have determined that the letters are on the same line - now we sort by X
			else
				if (X < letter.X + (letter.Width / 2))
					return true;
				else
					return false;
		}
		/// <summary>
		/// Determines if this letter is on the same line as passed in
		/// </summary>
		/// <param name="letter">Letter to check</param>
		/// <returns>True if the letters are on the same line</returns>
		public bool IsSameLine(OcrLetter letter)
		{
			// first we need to see if the 2 letters are on the same line
			if (Y >= letter.Y + (letter.Height / 2))
				return false;
			else if (Y <= letter.Y - (letter.Height / 2))
				return false;
			else
				return true;
		}
	}
}
