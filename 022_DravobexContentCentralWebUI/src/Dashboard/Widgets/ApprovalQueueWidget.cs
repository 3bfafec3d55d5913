/*
 * Shows the current user's five newest approval process steps on a dashboard tile, and clicking
 * the tile opens the approval queue page. The widget acts as the view. In OnLoad it creates the
 * presenter, and on the non-Ajax path the presenter's constructor queries the steps right away and
 * sends one item control per step back through AddItem into the "aqItems" element. Ajax requests
 * get a presenter built over a newly constructed widget with isAjax true, so no query runs there.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using EntitySpaces.Interfaces;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	/// <summary>
	/// Lets the presenter hand finished item controls to the view without knowing the tile's
	/// markup.
	/// </summary>
	public interface ApprovalQueueWidgetView_I : WidgetView_I
	{
		void AddItem(Control item);
	}

	public class ApprovalQueueWidget : Widget, ApprovalQueueWidgetView_I
	{
		/// <summary>
		/// Items are loaded synchronously inside the presenter constructor, after base.OnLoad has
		/// run. If GetPrimaryContainer returns null, the tile gets no click handler and every item
		/// is dropped.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new ApprovalQueueWidgetPresenter(this, Request.QueryString);

			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				primaryContainer.Attributes.Add("onclick", string.Format("dashboard_widget_click('{0}');",
						VirtualPathUtility.ToAbsolute("~/ApprovalQueue/ApprovalQueue.aspx")));
			}
		}

		/// <summary>
		/// Passing isAjax true makes the presenter skip loading items.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new ApprovalQueueWidgetPresenter(new ApprovalQueueWidget(), formData, true);
		}

		/// <summary>
		/// Adds the item only when both the primary container and an element with class "aqItems"
		/// inside it are found. Otherwise the item is discarded without error.
		/// </summary>
		public void AddItem(Control item)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				HtmlGenericControl itemContainer = HtmlHelper.GetGenericControlByClassName(
						primaryContainer.Controls, "aqItems");
				if (itemContainer != null)
				{
					itemContainer.Controls.Add(item);
				}
			}
		}
	}


	public class ApprovalQueueWidgetPresenter : WidgetPresenter
	{
		public ApprovalQueueWidgetPresenter(
				ApprovalQueueWidgetView_I view,
				NameValueCollection formData = null,
				bool isAjax = false
				)
				: base(view, formData, isAjax)
		{
			// This must be assigned before LoadApprovalQueueItems runs, because each loaded item
			// is added through _localView.
			_localView = view;

			if (!isAjax)
			{
				LoadApprovalQueueItems();
			}
		}

		/// <summary>
		/// Requests page 1 with a page size of 5, sorted by CreatedUtc descending. The limiting
		/// field id is passed only when EnableFieldForLimitingPermissions is on; the user's
		/// limiting values are always passed. If the load returns false, the tile stays empty.
		/// </summary>
		public void LoadApprovalQueueItems()
		{
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			ApprovalProcessStepCollection approvalProcessStepCollection = new ApprovalProcessStepCollection();
			
			if (approvalProcessStepCollection.LoadByUserPaged(
					_currentUser.Id.Value,
					null,
					1,
					5, // number of items to show
					DocTypeFieldDataType.Text,
					approvalProcessStepCollection.es.Source,
					ApprovalProcessStepMetadata.ColumnNames.CreatedUtc,
					null, // no top clause
					true, // sort desc
					docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
					_currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
					null, // no column filters
					null // no column info
					))
			{
				// We create the page just so we can load controls by control path so we don't have to register every Widget as a
				// class in the web.config.
				System.Web.UI.Page page = new System.Web.UI.Page();

				foreach (ApprovalProcessStep approvalProcessStep in approvalProcessStepCollection)
				{
					// The cast on the next line requires this control to be an ApprovalQueueItem.
					Control ctrl = page.LoadControl("~/Dashboard/Widgets/ApprovalQueue/ApprovalQueueItem.ascx");

					if (ctrl != null)
					{
						((ApprovalQueueItem)ctrl).ApprovalProcessStep = approvalProcessStep;
						_localView.AddItem(ctrl);
					}
				}
			}
		}

		/// <summary>
		/// This presenter supplies no Ajax content, because its items are built only on the
		/// non-Ajax path.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		/// <summary>
		/// Holds the typed view so that AddItem can be called; it is set once, in the constructor.
		/// </summary>
		private ApprovalQueueWidgetView_I _localView { get; set; }
	}
}
