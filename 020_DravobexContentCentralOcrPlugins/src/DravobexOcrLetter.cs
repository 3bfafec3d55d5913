using System;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.OcrPlugins
{
	/// <summary>
	/// Handles a letter element coming from an Dravobex Ocr produced xml.
	/// </summary>
	public class DravobexOcrLetter: OcrLetter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref = "DravobexOcrLetter" /> class.
		/// </summary>
		/// <param name = "chr">Character number.</param>
		public DravobexOcrLetter(ushort chr)
			: base(chr) { }

		/// <summary>
		/// Initializes a new instance of the <see cref = "DravobexOcrLetter"/> class.
		/// </summary>
		/// <param name = "letterElement">The letter element coming from an Dravobex Ocr produced Xml.</param>
		public DravobexOcrLetter(XElement letterElement)
			: base(UInt16.Parse(letterElement.Value))
		{
			// The element's text is the character code, parsed as UInt16 before these lines run; a
			// missing attribute throws a NullReferenceException here, and non-numeric or
			// out-of-range text throws from Int32.Parse, so the letter is never constructed.
			this.X = Int32.Parse(letterElement.Attribute("xPos").Value);
			this.Y = Int32.Parse(letterElement.Attribute("yPos").Value);
			// The xDim and yDim attributes hold the size, while xPos and yPos hold the position.
			this.Width = Int32.Parse(letterElement.Attribute("xDim").Value);
			this.Height = Int32.Parse(letterElement.Attribute("yDim").Value);
		}
	}
}
