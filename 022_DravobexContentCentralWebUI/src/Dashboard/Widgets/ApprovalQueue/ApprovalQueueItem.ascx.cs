/*
 * Shows one approval step as a tile row. OnLoad builds the presenter, whose constructor reads the
 * step the dashboard set on the control and writes the document's name and the rejected flag back
 * through the setters.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalQueue
{
	/// <summary>
	/// One approval step in the approval queue tile: the document name, marked when the step came
	/// back rejected. The tile itself opens the queue.
	/// </summary>
	public class ApprovalQueueItem : Widget, ApprovalQueueItemView_I
	{
		public ApprovalProcessStep ApprovalProcessStep { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The query string goes in as the form data and isAjax stays false, so
			// ApprovalProcessStep must be set before OnLoad for the row to be filled.
			_presenter = new ApprovalQueueItemPresenter(this, Request.QueryString);
		}

		public string ItemName
		{
			set
			{
				HtmlGenericControl name = HtmlHelper.GetGenericControlByClassName(Controls, "itemName");
				if (name != null) name.InnerText = value;
			}
		}

		public bool IsRejected
		{
			set
			{
				HtmlGenericControl primaryContainer = GetPrimaryContainer();
				if (primaryContainer != null && value) primaryContainer.Attributes["class"] += " rejected";
			}
		}
	}

	public class ApprovalQueueItemPresenter : WidgetPresenter
	{
		public ApprovalQueueItemPresenter(ApprovalQueueItemView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			if (!isAjax && view.ApprovalProcessStep != null)
			{
				// Needs the step's document, that document's current major version and that
				// version's file to be loaded.
				view.ItemName = view.ApprovalProcessStep.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName;
				view.IsRejected = view.ApprovalProcessStep.DirectionEnum == ApprovalProcessStep.DirectionType.Rejected;
			}
		}
	}
}
