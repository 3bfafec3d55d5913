/*
 * Shows one signature request as a tile row. OnLoad builds the presenter, and its constructor
 * follows the signatory to its signature session and that session's document, then writes the
 * document's current file base name into the element with class itemName.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.SignatureQueue
{
	/// <summary>
	/// One signature request in the signature queue tile, by the name of the document to sign. The tile itself opens the queue.
	/// </summary>
	public class Signatory : Widget, SignatoryView_I
	{
		public SignatureSessionSignatory SignatureSessionSignatory { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new SignatoryPresenter(this, Request.QueryString);
		}

		/// <summary>
		/// Despite its name, this receives the document's name, not the signatory's.
		/// </summary>
		public string SignatoryName
		{
			set
			{
				HtmlGenericControl name = HtmlHelper.GetGenericControlByClassName(Controls, "itemName");
				if (name != null) name.InnerText = value;
			}
		}
	}

	public class SignatoryPresenter : WidgetPresenter
	{
		public SignatoryPresenter(SignatoryView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			if (!isAjax && view.SignatureSessionSignatory != null)
			{
				// Needs the session, its document, the document's current major version and that
				// version's file all to be loaded.
				view.SignatoryName = view.SignatureSessionSignatory.UpToSignatureSessionBySignatureSessionId.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName;
			}
		}
	}
}
