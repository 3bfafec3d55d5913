/*
 * Shows the current user's five most recently checked-out documents on a dashboard tile, and
 * clicking the tile opens the checked-out page. The widget is the view. OnLoad builds the
 * presenter, which on the non-Ajax path queries immediately in its constructor and pushes one item
 * control per document back through AddItem into the "coItems" element. Ajax presenters are built
 * over a new widget with isAjax true, so no query runs for them.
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
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CheckedOut;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	/// <summary>
	/// Gives the presenter a way to add item controls without touching the tile's markup.
	/// </summary>
	public interface CheckedOutWidgetView_I : WidgetView_I
	{
		void AddItem(Control item);
	}

	public class CheckedOutWidget : Widget, CheckedOutWidgetView_I
	{
		/// <summary>
		/// The presenter adds items during its constructor, so the items exist before the onclick
		/// attribute is set. If there is no primary container, both the items and the click handler
		/// are skipped.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new CheckedOutWidgetPresenter(this, Request.QueryString);

			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				primaryContainer.Attributes.Add("onclick", string.Format("dashboard_widget_click('{0}');",
						VirtualPathUtility.ToAbsolute("~/CheckedOut/CheckedOut.aspx")));
			}
		}

		/// <summary>
		/// Setting isAjax to true stops the presenter from loading documents.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new CheckedOutWidgetPresenter(new CheckedOutWidget(), formData, true);
		}

		/// <summary>
		/// Looks up the element with class "coItems" under the primary container. If either element
		/// is missing, the item is silently dropped.
		/// </summary>
		public void AddItem(Control item)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				HtmlGenericControl itemContainer = HtmlHelper.GetGenericControlByClassName(
						primaryContainer.Controls, "coItems");
				if (itemContainer != null)
				{
					itemContainer.Controls.Add(item);
				}
			}
		}
	}


	public class CheckedOutWidgetPresenter : WidgetPresenter
	{
		public CheckedOutWidgetPresenter(
				CheckedOutWidgetView_I view,
				NameValueCollection formData = null,
				bool isAjax = false
				)
				: base(view, formData, isAjax)
		{
			// Assigned before loading because AddItem is called through this field.
			_localView = view;

			if (!isAjax)
			{
				LoadCheckedOutItems();
			}
		}

		/// <summary>
		/// Requests page 1 of 5 rows, ordered by CheckedOutUtc descending, so the newest checkouts
		/// come first. The permission-limiting field id is sent only when that setting is enabled,
		/// and null otherwise. A false return from the load adds nothing.
		/// </summary>
		public void LoadCheckedOutItems()
		{
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			DocumentCheckedOutCollection documentCheckedOutCollection = new DocumentCheckedOutCollection();
			
			if (documentCheckedOutCollection.LoadByUserPaged(
					_currentUser.Id.Value,
					null,
					1,
					5, // number of items to show
					DocTypeFieldDataType.Text,
					documentCheckedOutCollection.es.Source,
					DocumentCheckedOutMetadata.ColumnNames.CheckedOutUtc,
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

				foreach (DocumentCheckedOut document in documentCheckedOutCollection)
				{
					// The loaded control must be a CheckedOutItem, or the cast below throws.
					Control ctrl = page.LoadControl("~/Dashboard/Widgets/CheckedOut/CheckedOutItem.ascx");

					if (ctrl != null)
					{
						((CheckedOutItem)ctrl).DocumentCheckedOut = document;
						_localView.AddItem(ctrl);
					}
				}
			}
		}

		/// <summary>
		/// No Ajax content is produced; items come only from the non-Ajax constructor path.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		/// <summary>
		/// Typed view reference, set once in the constructor.
		/// </summary>
		private CheckedOutWidgetView_I _localView { get; set; }
	}
}
