/*
 * Shows the current user's five newest work queue documents on a dashboard tile, and clicking the
 * tile opens the work queue page. The widget serves as the view. OnLoad creates the presenter,
 * which on the non-Ajax path loads documents in its constructor and adds one item control per
 * document through AddItem into the "wqItems" element. Ajax presenters wrap a new widget with
 * isAjax true and load nothing.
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
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.WorkQueue;
using EntitySpaces.Interfaces;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	/// <summary>
	/// Lets the presenter add item controls without knowing the tile's markup.
	/// </summary>
	public interface WorkQueueWidgetView_I : WidgetView_I
	{
		void AddItem(Control item);
	}

	public class WorkQueueWidget : Widget, WorkQueueWidgetView_I
	{
		/// <summary>
		/// The presenter fills the items during construction, after base.OnLoad. Without a primary
		/// container, both the items and the click handler are skipped.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new WorkQueueWidgetPresenter(this, Request.QueryString);

			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				primaryContainer.Attributes.Add("onclick", string.Format("dashboard_widget_click('{0}');",
						VirtualPathUtility.ToAbsolute("~/WorkQueue/WorkQueue.aspx")));
			}
		}

		/// <summary>
		/// Because isAjax is true, this presenter performs no query.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new WorkQueueWidgetPresenter(new WorkQueueWidget(), formData, true);
		}

		/// <summary>
		/// Adds the item only if the "wqItems" element exists under the primary container;
		/// otherwise the item is dropped silently.
		/// </summary>
		public void AddItem(Control item)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				HtmlGenericControl itemContainer = HtmlHelper.GetGenericControlByClassName(
						primaryContainer.Controls, "wqItems");
				if (itemContainer != null)
				{
					itemContainer.Controls.Add(item);
				}
			}
		}
	}


	public class WorkQueueWidgetPresenter : WidgetPresenter
	{
		public WorkQueueWidgetPresenter(
				WorkQueueWidgetView_I view,
				NameValueCollection formData = null,
				bool isAjax = false
				)
				: base(view, formData, isAjax)
		{
			// Set before loading, because every item is added through this field.
			_localView = view;

			if (!isAjax)
			{
				LoadWorkQueueItems();
			}
		}

		/// <summary>
		/// Unlike the other tiles, this overload takes extra folder, catalog and check-out limits,
		/// all null here. The sort column is given as the literal "CreatedUtc", descending, on page
		/// 1 with 5 rows. The limiting field id is sent only when that setting is on.
		/// </summary>
		public void LoadWorkQueueItems()
		{
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			WorkQueueDocumentCollection workQueueDocumentCollection = new WorkQueueDocumentCollection();
			
			if (workQueueDocumentCollection.LoadByUserPaged(
					_currentUser.Id.Value,
					null, // no top level folder limit
					null, // no catalog limit
					null, // no check out limit for work queue
					1,
					5, // number of items to show
					DocTypeFieldDataType.Text,
					workQueueDocumentCollection.es.Source,
					"CreatedUtc",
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

				foreach (WorkQueueDocument document in workQueueDocumentCollection)
				{
					// The cast below requires this control to be a WorkQueueItem.
					Control ctrl = page.LoadControl("~/Dashboard/Widgets/WorkQueue/WorkQueueItem.ascx");

					if (ctrl != null)
					{
						((WorkQueueItem)ctrl).WorkQueueDocument = document;
						_localView.AddItem(ctrl);
					}
				}
			}
		}

		/// <summary>
		/// No Ajax content; items are built only on the non-Ajax path.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		/// <summary>
		/// Typed view reference, assigned once in the constructor.
		/// </summary>
		private WorkQueueWidgetView_I _localView { get; set; }
	}
}
