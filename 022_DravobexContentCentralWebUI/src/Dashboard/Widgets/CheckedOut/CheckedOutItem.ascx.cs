/*
 * Shows one checked-out document as a tile row. OnLoad builds the presenter, and its constructor
 * copies the document's file base name from DocumentCheckedOut into the element with class
 * itemName.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CheckedOut
{
	/// <summary>
	/// One checked-out document in the checked-out tile, by name. The tile itself opens the queue.
	/// </summary>
	public class CheckedOutItem : Widget, CheckedOutItemView_I
	{
		public DocumentCheckedOut DocumentCheckedOut { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Passes no isAjax, so the constructor fills the name; DocumentCheckedOut must already
			// be set, or the row gets no name.
			_presenter = new CheckedOutItemPresenter(this, Request.QueryString);
		}

		public string ItemName
		{
			set
			{
				HtmlGenericControl name = HtmlHelper.GetGenericControlByClassName(Controls, "itemName");
				if (name != null) name.InnerText = value;
			}
		}
	}

	public class CheckedOutItemPresenter : WidgetPresenter
	{
		public CheckedOutItemPresenter(CheckedOutItemView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			if (!isAjax && view.DocumentCheckedOut != null)
			{
				// Reads through the record's document to the file of its current major version.
				view.ItemName = view.DocumentCheckedOut.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName;
			}
		}
	}
}
