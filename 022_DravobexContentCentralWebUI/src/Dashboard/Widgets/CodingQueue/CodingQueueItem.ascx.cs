/*
 * Shows one captured document as a tile row. OnLoad builds the presenter, and its constructor
 * writes the file name taken from PostScanDocument's path into the element with class itemName.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CodingQueue
{
	/// <summary>
	/// One captured document in the coding queue tile, by file name. The tile itself opens the queue.
	/// </summary>
	public class CodingQueueItem : Widget, CodingQueueItemView_I
	{
		public PostScanDocument PostScanDocument { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// PostScanDocument must be set before this point; when it is null, the presenter
			// writes no name.
			_presenter = new CodingQueueItemPresenter(this, Request.QueryString);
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

	public class CodingQueueItemPresenter : WidgetPresenter
	{
		public CodingQueueItemPresenter(CodingQueueItemView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			if (!isAjax && view.PostScanDocument != null)
			{
				// Keeps only the part after the last directory separator, so a path ending in
				// \inbox\a.pdf shows a.pdf.
				view.ItemName = System.IO.Path.GetFileName(view.PostScanDocument.DocumentPath);
			}
		}
	}
}
