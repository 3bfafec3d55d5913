// Stand-in for O2S.Components.PDF4NET.Actions: JavaScript, submit-form and go-to actions, written as PDF action dictionaries.
using System;
using System.Collections.Generic;
using PdfSharp.Pdf;

namespace O2S.Components.PDF4NET.Actions
{
	public abstract class PDFAction
	{
		/// <summary>Actions run after this one (the /Next chain).</summary>
		public List<PDFAction> Actions { get; } = new List<PDFAction>();

		internal PdfDictionary ToDictionary(PdfDocument document)
		{
			var action = new PdfDictionary(document);
			action.Elements.SetName("/Type", "/Action");
			Write(action, document);
			if (Actions.Count > 0)
			{
				var next = new PdfArray(document);
				foreach (PDFAction a in Actions)
					next.Elements.Add(a.ToDictionary(document));
				action.Elements["/Next"] = next;
			}
			return action;
		}

		protected abstract void Write(PdfDictionary action, PdfDocument document);
	}

	public class PDFJavaScriptAction : PDFAction
	{
		public string Script { get; set; }

		protected override void Write(PdfDictionary action, PdfDocument document)
		{
			action.Elements.SetName("/S", "/JavaScript");
			action.Elements.SetString("/JS", Script ?? string.Empty);
		}
	}

	public enum SubmitDataFormat
	{
		Fdf,
		Xfdf,
		Html,
		Pdf
	}

	public class PDFSubmitFormAction : PDFAction
	{
		public string Url { get; set; }

		public SubmitDataFormat DataFormat { get; set; }

		public bool IncludeNoValueFields { get; set; }

		protected override void Write(PdfDictionary action, PdfDocument document)
		{
			action.Elements.SetName("/S", "/SubmitForm");
			var file = new PdfDictionary(document);
			file.Elements.SetName("/FS", "/URL");
			file.Elements.SetString("/F", Url ?? string.Empty);
			action.Elements["/F"] = file;
			// Flags: IncludeNoValueFields 2, ExportFormat (HTML) 4, XFDF 32, SubmitPDF 256.
			int flags = (IncludeNoValueFields ? 2 : 0)
				| (DataFormat == SubmitDataFormat.Html ? 4 : 0)
				| (DataFormat == SubmitDataFormat.Xfdf ? 32 : 0)
				| (DataFormat == SubmitDataFormat.Pdf ? 256 : 0);
			action.Elements.SetInteger("/Flags", flags);
		}
	}

	/// <summary>The page a go-to action opens.</summary>
	public class PDFPageDestination
	{
		public PDFPageDestination(PDFPage page)
		{
			Page = page;
		}

		public PDFPage Page { get; private set; }
	}

	public class PDFGoToAction : PDFAction
	{
		public PDFPageDestination Destination { get; set; }

		protected override void Write(PdfDictionary action, PdfDocument document)
		{
			action.Elements.SetName("/S", "/GoTo");
			if (Destination?.Page == null)
				return;
			var destination = new PdfArray(document);
			destination.Elements.Add(Destination.Page.Page.Reference ?? (PdfItem)Destination.Page.Page);
			destination.Elements.Add(new PdfName("/Fit"));
			action.Elements["/D"] = destination;
		}
	}
}
