/*
 * Describes one rectangular region of a page image for zonal OCR, with a caller-supplied tag to
 * identify it and a Result string for the recognised text.
 */
namespace Dravobex.ContentCentral.OcrPlugins
{
	public class OcrZone
	{
		private double _left;
		public double Left
		{
			get { return _left; }
			set { _left = value; }
		}

		private double _top;
		public double Top
		{
			get { return _top; }
			set { _top = value; }
		}

		private double _width;
		public double Width
		{
			get { return _width; }
			set { _width = value; }
		}

		private double _height;
		public double Height
		{
			get { return _height; }
			set { _height = value; }
		}

		private object _tag;
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Starts empty rather than null, so a zone with no text read yet still yields a string.
		/// </summary>
		private string _result = "";
		public string Result
		{
			get { return _result; }
			set { _result = value; }
		}

		public OcrZone()
		{
		}

		/// <summary>
		/// Converts each decimal to double, which can round away digits beyond double precision.
		/// </summary>
		public OcrZone(decimal left, decimal top, decimal width, decimal height, object tag)
			: this((double)left, (double)top, (double)width, (double)height, tag)
		{
		}

		public OcrZone(double left, double top, double width, double height, object tag)
		{
			this._left = left;
			this._top = top;
			this._width = width;
			this._height = height;
			this._tag = tag;
		}
	}
}
