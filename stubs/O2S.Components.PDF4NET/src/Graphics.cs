// Stand-in for O2S.Components.PDF4NET.Graphics: colours, pens, brushes and the page canvas, drawn through PDFsharp's XGraphics.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using O2S.Components.PDF4NET.Graphics.Barcodes;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.Graphics.Shapes;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;

namespace O2S.Components.PDF4NET.Graphics
{
	public class PDFRgbColor
	{
		public PDFRgbColor(Color color)
		{
			Color = color;
		}

		public PDFRgbColor(int r, int g, int b)
			: this(Color.FromArgb(r, g, b))
		{
		}

		public Color Color { get; private set; }

		internal XColor ToXColor(double alpha) => XColor.FromArgb((int)Math.Round(Color.A * alpha), Color.R, Color.G, Color.B);
	}

	public enum PDFDashStyle
	{
		Solid,
		Dash,
		Dot,
		CustomDash
	}

	public class PDFPen
	{
		public PDFPen(PDFRgbColor color, double width)
		{
			Color = color;
			Width = width;
		}

		public PDFPen(PDFRgbColor color)
			: this(color, 1)
		{
		}

		public PDFRgbColor Color { get; set; }

		public double Width { get; set; }

		public double[] DashPattern { get; set; }

		public PDFDashStyle DashStyle { get; set; }

		internal XPen ToXPen(double alpha)
		{
			var pen = new XPen(Color.ToXColor(alpha), Width);
			if (DashStyle == PDFDashStyle.CustomDash && DashPattern != null && DashPattern.Length > 0 && Width > 0)
			{
				pen.DashStyle = XDashStyle.Custom;
				// XPen measures dashes in pen widths; PDF4NET gives them in points.
				pen.DashPattern = DashPattern.Select(d => d / Width).ToArray();
			}
			else if (DashStyle == PDFDashStyle.Dash)
				pen.DashStyle = XDashStyle.Dash;
			else if (DashStyle == PDFDashStyle.Dot)
				pen.DashStyle = XDashStyle.Dot;
			return pen;
		}
	}

	public class PDFBrush
	{
		public PDFBrush(PDFRgbColor color)
		{
			Color = color;
		}

		public PDFRgbColor Color { get; set; }

		internal XBrush ToXBrush(double alpha) => new XSolidBrush(Color.ToXColor(alpha));
	}

	public struct PDFPoint
	{
		public PDFPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }
	}

	/// <summary>Where a text's anchor point sits on the text. The upper-case names are the older spellings.</summary>
	public enum PDFTextAlign
	{
		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight,
		Left = TopLeft,
		Center = TopCenter,
		Right = TopRight,
		LEFT = TopLeft,
		CENTER = TopCenter,
		RIGHT = TopRight
	}

	public enum PDFClipText
	{
		NoClip,
		Clip,
		NOCLIP = NoClip,
		CLIP = Clip
	}

	public class PDFTextFormatOptions
	{
		public PDFClipText ClipText { get; set; }

		public PDFTextAlign Align { get; set; }
	}

	/// <summary>
	/// The drawing surface of one page. Origin top left, y downwards, units points. Angles are in degrees,
	/// counter-clockwise as seen on the page.
	/// </summary>
	public class PDFCanvas
	{
		private readonly PDFPage _page;
		private XGraphics _graphics;
		private double _alpha = 1.0;

		internal PDFCanvas(PDFPage page)
		{
			_page = page;
		}

		private XGraphics G => _graphics ?? (_graphics = XGraphics.FromPdfPage(_page.Page, XGraphicsPdfPageOptions.Append));

		/// <summary>Writes out what was drawn; the page can then be saved or moved.</summary>
		internal void Close()
		{
			_graphics?.Dispose();
			_graphics = null;
		}

		/// <summary>Transparency in percent for what is drawn next: 0 opaque, 100 invisible.</summary>
		public void SetTransparency(int transparency)
		{
			_alpha = Math.Max(0, Math.Min(100, 100 - transparency)) / 100.0;
		}

		public void DrawText(string text, PDFFontBase font, PDFBrush brush, double x, double y)
		{
			DrawText(text, font, null, brush, x, y, 0, PDFTextAlign.TopLeft);
		}

		public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y)
		{
			DrawText(text, font, pen, brush, x, y, 0, PDFTextAlign.TopLeft);
		}

		public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double angle)
		{
			DrawText(text, font, pen, brush, x, y, angle, PDFTextAlign.TopLeft);
		}

		/// <summary>
		/// The pen argument is ignored here, so text is only filled with the brush, whereas PDF4NET
		/// also outlines the glyphs with a pen when one is passed.
		/// </summary>
		public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double angle, PDFTextAlign align)
		{
			if (string.IsNullOrEmpty(text) || brush == null)
				return;
			XGraphicsState state = G.Save();
			if (angle != 0)
				G.RotateAtTransform(-angle, new XPoint(x, y));
			G.DrawString(text, font.XFont, brush.ToXBrush(_alpha), x, y, FormatOf(align));
			G.Restore(state);
		}

		public void DrawTextBox(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double width, double height)
		{
			DrawTextBox(text, font, pen, brush, x, y, width, height, null);
		}

		/// <summary>Wraps the text into the box; lines that do not fit the box's height are left out.</summary>
		public void DrawTextBox(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double width, double height, PDFTextFormatOptions options)
		{
			if (string.IsNullOrEmpty(text) || brush == null || width <= 0 || height <= 0)
				return;
			var formatter = new XTextFormatter(G);
			switch (options?.Align ?? PDFTextAlign.TopLeft)
			{
				case PDFTextAlign.TopCenter:
				case PDFTextAlign.MiddleCenter:
				case PDFTextAlign.BottomCenter:
					formatter.Alignment = XParagraphAlignment.Center;
					break;
				case PDFTextAlign.TopRight:
				case PDFTextAlign.MiddleRight:
				case PDFTextAlign.BottomRight:
					formatter.Alignment = XParagraphAlignment.Right;
					break;
			}
			XGraphicsState state = G.Save();
			if (options != null && options.ClipText == PDFClipText.Clip)
				G.IntersectClip(new XRect(x, y, width, height));
			formatter.DrawString(text, font.XFont, brush.ToXBrush(_alpha), new XRect(x, y, width, height), XStringFormats.TopLeft);
			G.Restore(state);
		}

		public void DrawLines(PDFPen pen, PDFPoint[] points)
		{
			if (pen == null || points == null || points.Length < 2)
				return;
			G.DrawLines(pen.ToXPen(_alpha), points.Select(p => new XPoint(p.X, p.Y)).ToArray());
		}

		public void DrawLine(PDFPen pen, double x1, double y1, double x2, double y2)
		{
			G.DrawLine(pen.ToXPen(_alpha), x1, y1, x2, y2);
		}

		public void DrawPolygon(PDFBrush brush, PDFPoint[] points)
		{
			DrawPolygon(null, brush, points);
		}

		public void DrawPolygon(PDFPen pen, PDFBrush brush, PDFPoint[] points)
		{
			if (points == null || points.Length < 3)
				return;
			XPoint[] xs = points.Select(p => new XPoint(p.X, p.Y)).ToArray();
			if (brush != null && pen != null)
				G.DrawPolygon(pen.ToXPen(_alpha), brush.ToXBrush(_alpha), xs, XFillMode.Winding);
			else if (brush != null)
				G.DrawPolygon(brush.ToXBrush(_alpha), xs, XFillMode.Winding);
			else if (pen != null)
				G.DrawPolygon(pen.ToXPen(_alpha), xs);
		}

		public void DrawRectangle(PDFBrush brush, RectangleF rectangle)
		{
			G.DrawRectangle(brush.ToXBrush(_alpha), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		}

		public void DrawRectangle(PDFPen pen, PDFBrush brush, double x, double y, double width, double height)
		{
			if (brush != null && pen != null)
				G.DrawRectangle(pen.ToXPen(_alpha), brush.ToXBrush(_alpha), x, y, width, height);
			else if (brush != null)
				G.DrawRectangle(brush.ToXBrush(_alpha), x, y, width, height);
			else if (pen != null)
				G.DrawRectangle(pen.ToXPen(_alpha), x, y, width, height);
		}

		public void DrawImage(Stream image, double x, double y, double width, double height, double angle, PDFKeepAspectRatio keepAspectRatio)
		{
			using (XImage xImage = ImageOf(image))
				Place(xImage, x, y, width, height, angle, keepAspectRatio);
		}

		public void DrawImage(Image image, double x, double y, double width, double height, double angle, PDFKeepAspectRatio keepAspectRatio)
		{
			DrawImage(image, x, y, width, height, angle, keepAspectRatio, 100);
		}

		/// <summary>Draws a System.Drawing image; <paramref name="quality"/> is accepted as the callers pass it (the image goes in losslessly).</summary>
		public void DrawImage(Image image, double x, double y, double width, double height, double angle, PDFKeepAspectRatio keepAspectRatio, int quality)
		{
			using (var png = new MemoryStream())
			{
				image.Save(png, ImageFormat.Png);
				png.Position = 0;
				DrawImage(png, x, y, width, height, angle, keepAspectRatio);
			}
		}

		public void DrawBarcode(PDFCode39Barcode barcode)
		{
			barcode.Draw(this);
		}

		internal void FillRectangle(Color color, double x, double y, double width, double height)
		{
			G.DrawRectangle(new XSolidBrush(XColor.FromArgb(color.A, color.R, color.G, color.B)), x, y, width, height);
		}

		private void Place(XImage image, double x, double y, double width, double height, double angle, PDFKeepAspectRatio keepAspectRatio)
		{
			double w = width, h = height;
			if (keepAspectRatio != PDFKeepAspectRatio.None && image.PixelWidth > 0 && image.PixelHeight > 0)
			{
				double ratio = (double)image.PixelWidth / image.PixelHeight;
				if (w / h > ratio)
					w = h * ratio;
				else
					h = w / ratio;
			}
			XGraphicsState state = G.Save();
			if (angle != 0)
				G.RotateAtTransform(-angle, new XPoint(x, y));
			G.DrawImage(image, x, y, w, h);
			G.Restore(state);
		}

		/// <summary>JPEG and PNG go in as they are; other formats (TIFF, BMP...) are decoded by System.Drawing first.</summary>
		private static XImage ImageOf(Stream image)
		{
			var data = new MemoryStream();
			image.CopyTo(data);
			data.Position = 0;
			bool jpegOrPng = data.Length > 4 && ((data.GetBuffer()[0] == 0xFF && data.GetBuffer()[1] == 0xD8) || (data.GetBuffer()[0] == 0x89 && data.GetBuffer()[1] == (byte)'P'));
			if (jpegOrPng)
				return XImage.FromStream(data);
			using (var bitmap = Image.FromStream(data))
			{
				var png = new MemoryStream();
				bitmap.Save(png, ImageFormat.Png);
				png.Position = 0;
				return XImage.FromStream(png);
			}
		}

		private static XStringFormat FormatOf(PDFTextAlign align)
		{
			var format = new XStringFormat();
			switch (align)
			{
				case PDFTextAlign.TopCenter:
				case PDFTextAlign.MiddleCenter:
				case PDFTextAlign.BottomCenter:
					format.Alignment = XStringAlignment.Center;
					break;
				case PDFTextAlign.TopRight:
				case PDFTextAlign.MiddleRight:
				case PDFTextAlign.BottomRight:
					format.Alignment = XStringAlignment.Far;
					break;
				default:
					format.Alignment = XStringAlignment.Near;
					break;
			}
			switch (align)
			{
				case PDFTextAlign.MiddleLeft:
				case PDFTextAlign.MiddleCenter:
				case PDFTextAlign.MiddleRight:
					format.LineAlignment = XLineAlignment.Center;
					break;
				case PDFTextAlign.BottomLeft:
				case PDFTextAlign.BottomCenter:
				case PDFTextAlign.BottomRight:
					format.LineAlignment = XLineAlignment.Far;
					break;
				default:
					format.LineAlignment = XLineAlignment.Near;
					break;
			}
			return format;
		}
	}
}

namespace O2S.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>How an image fits its box: None stretches it; the others keep its proportions inside the box.</summary>
	public enum PDFKeepAspectRatio
	{
		None,
		NoWrapUseHeight,
		NoWrapUseWidth,
		INCREASE_WITH_CROP,
		NONE = None
	}
}

namespace O2S.Components.PDF4NET.Graphics.Barcodes
{
	public enum BarcodeTextLocation
	{
		None,
		Below,
		NONE = None,
		BELOW = Below
	}

	/// <summary>A Code 39 barcode (start and stop '*' added), drawn as filled bars.</summary>
	public class PDFCode39Barcode
	{
		// Nine elements per character, bar and space alternating from a bar; '1' is wide.
		private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
		private static readonly string[] Patterns =
		{
			"000110100", "100100001", "001100001", "101100000", "000110001", "100110000", "001110000", "000100101", "100100100", "001100100",
			"100001001", "001001001", "101001000", "000011001", "100011000", "001011000", "000001101", "100001100", "001001100", "000011100",
			"100000011", "001000011", "101000010", "000010011", "100010010", "001010010", "000000111", "100000110", "001000110", "000010110",
			"110000001", "011000001", "111000000", "010010001", "110010000", "011010000", "010000101", "110000100", "011000100", "010101000",
			"010100010", "010001010", "000101010", "010010100"
		};

		public PDFCode39Barcode(string data, double x, double y)
		{
			Data = data;
			X = x;
			Y = y;
		}

		public string Data { get; set; }

		public double X { get; set; }

		public double Y { get; set; }

		/// <summary>Width of a narrow element in points.</summary>
		public double XDimension { get; set; } = 1;

		/// <summary>Bar height in points.</summary>
		public double YDimension { get; set; } = 36;

		public double WideToNarrowRatio { get; set; } = 3;

		public BarcodeTextLocation DataDisplayLocation { get; set; }

		/// <summary>
		/// DataDisplayLocation is never read here, so only the bars are drawn and the encoded text
		/// is not printed even when the location is Below, whereas PDF4NET prints the data under
		/// the barcode in that case.
		/// </summary>
		internal void Draw(PDFCanvas canvas)
		{
			string data = (Data ?? string.Empty).ToUpperInvariant();
			char bad = data.FirstOrDefault(c => c == '*' || Alphabet.IndexOf(c) < 0);
			if (bad != default(char))
				throw new ArgumentException("'" + bad + "' cannot be encoded in Code 39.");
			double x = X;
			foreach (char c in "*" + data + "*")
			{
				string pattern = Patterns[Alphabet.IndexOf(c)];
				for (int i = 0; i < pattern.Length; i++)
				{
					double width = pattern[i] == '1' ? XDimension * WideToNarrowRatio : XDimension;
					if (i % 2 == 0)
						canvas.FillRectangle(Color.Black, x, Y, width, YDimension);
					x += width;
				}
				x += XDimension;
			}
		}
	}
}
