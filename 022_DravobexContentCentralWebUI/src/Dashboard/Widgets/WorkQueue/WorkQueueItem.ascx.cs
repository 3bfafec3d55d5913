/*
 * Shows one work-queue document as a tile row. OnLoad builds the presenter, and its constructor
 * copies the document's file base name from WorkQueueDocument into the element with class
 * itemName.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.WorkQueue
{
	/// <summary>
	/// One document in the work queue tile, by name. The tile itself opens the queue.
	/// </summary>
	public class WorkQueueItem : Widget, WorkQueueItemView_I
	{
		public WorkQueueDocument WorkQueueDocument { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// WorkQueueDocument must be set before OnLoad; the query string is passed as the form
			// data and isAjax stays false.
			_presenter = new WorkQueueItemPresenter(this, Request.QueryString);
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

	public class WorkQueueItemPresenter : WidgetPresenter
	{
		public WorkQueueItemPresenter(WorkQueueItemView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			// When no document is set, no name is written.
			if (!isAjax && view.WorkQueueDocument != null)
			{
				view.ItemName = view.WorkQueueDocument.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName;
			}
		}
	}
}
