// Stand-in for O2S.Components.PDF4NET.Annotations: the annotations on a page (widgets of push buttons told apart).
using O2S.Components.PDF4NET.Forms;
using PdfSharp.Pdf;

namespace O2S.Components.PDF4NET.Annotations
{
	public enum PDFBorderStyle
	{
		Solid,
		Dashed,
		Beveled,
		Inset,
		Underline
	}

	public class PDFAnnotation
	{
		internal PDFAnnotation(PDFDocument owner, PdfDictionary dict)
		{
			Owner = owner;
			Dict = dict;
		}

		internal PDFDocument Owner { get; set; }

		internal PdfDictionary Dict { get; private set; }

		internal static PDFAnnotation From(PDFDocument owner, PdfDictionary dict)
		{
			if (dict.Elements.GetName("/Subtype") == "/Widget")
			{
				foreach (PDFField field in owner.Form.Fields)
					foreach (PDFFieldWidget widget in field.Widgets)
						if (widget.Dict == dict)
							return widget;
			}
			return new PDFAnnotation(owner, dict);
		}
	}
}
