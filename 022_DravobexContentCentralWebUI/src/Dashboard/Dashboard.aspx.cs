/*
 * Renders a per-user dashboard of widget user controls in four columns and answers the dashboard's
 * Ajax calls. Dashboard is the view: OnLoad sets the page chrome and then builds
 * DashboardPresenter. On a normal request the presenter loads the current user's UserDashboardItem
 * rows, loads a control for each one and hands it back through AddDashboardWidget. For Ajax
 * requests, Ajax_GetPresenter builds a detached view and a presenter flagged isAjax, so no widgets
 * are loaded. Ajax_GetContent then moves an item, confirms its removal or removes it, and
 * GetOnDemandComboBoxDataSource supplies choice lists for document-type field combo boxes.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Tour;
using Dravobex.ContentCentral.WebUI.Users.Management;
using EntitySpaces.Core;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Dashboard
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public partial class Dashboard : ViewBase, DashboardView_I
	{
		/* page events */
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // in the below, we're overriding the default that the base view sets
            ContentContainer_ForcedContentMode = ContentModeType.minimal;
            ContentContainer_CustomThemeCssPath = "~/css/md/theme/dashboard";
            ContentContainer_RefreshContentOnBrowserBackButton = true;

            Toolbar_Title = Resources.md_ToolBar_Title_Dashboard;
            Infobar_RightSideText = $"Content Central v{TheSystem.GetVersion(3)}";

            // Queues the general tour script to run after the page loads and shows the master
            // page's tour starter; if Master is not the project's Master type, the cast throws.
            AddPostScript(TourFactory.GetGeneralTourScriptContent());
            ((Master)Master).ShowTourStarter();

            // The presenter is created last, after the page chrome is set; on a non-Ajax request
            // its constructor loads the widgets into the tile columns straight away.
            _presenter = new DashboardPresenter(this, Request.QueryString);
		}

		/// <summary>
		/// Ajax requests get a fresh, unloaded Dashboard as view with event validation off. The
		/// presenter receives the posted form data and isAjax true, so its constructor skips widget
		/// loading and the challenge-answer check.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			Dashboard view = new Dashboard();
            view.EnableEventValidation = false;
			return new DashboardPresenter(view, formData, true);
		}

		/* View_I interface */
		public void AddDashboardWidget(int column, Control c) {
			// Column indexes 0 to 3 map to the four tile containers; any other index drops the
			// control without adding it to the page.
			switch (column) {
				case 0: tileColumn0.Controls.Add(c); break;
				case 1: tileColumn1.Controls.Add(c); break;
				case 2: tileColumn2.Controls.Add(c); break;
				case 3: tileColumn3.Controls.Add(c); break;
				default:
					break;
			}
		}
		/// <summary>
		/// Write-only; shows or hides the hint displayed when the user has no dashboard items.
		/// </summary>
		public bool ShowAddHint {
			set { div_noItemsHint.Visible = value; }
		}
	}

	/// <summary>
	/// Contract the presenter uses to place widgets and toggle the empty hint without depending on
	/// the page class.
	/// </summary>
	public interface DashboardView_I : IViewBase
	{
		void AddDashboardWidget(int column, Control c);
		bool ShowAddHint { set; }
	}

	public class DashboardPresenter : LocalMaterialDesignPresenter
	{
		private DashboardView_I _localView { get; set; }

		public DashboardPresenter(DashboardView_I view, NameValueCollection formData = null,
			bool isAjax = false) : base(view, formData, isAjax)
		{
			_localView = view;

			// Widget loading and the challenge-answer check run only for full page requests. Any
			// exception is logged and shown on the view instead of escaping the constructor.
			try {
				if (!isAjax) {
                    // The hint shows exactly when the load reports zero items.
                    this._localView.ShowAddHint = this.LoadDashboardItemsAndReturnTotal() == 0;

                    GetChallengeAnswersHelper.StartDefineChallengeAnswerIfNeeded(_localView as ViewBase);
                }
			} catch (Exception ex) {
				this._localView.LogAndShowException(ex);
			}
		}

		/// <summary>
		/// Loads the current user's items, maps each item's widget type to its .ascx control,
		/// attaches the item to the control and adds it to the item's column. Returns the number of
		/// items in the collection, whether or not each one produced a widget.
		/// </summary>
		public int LoadDashboardItemsAndReturnTotal()
		{
			UserDashboardItemCollection items = new UserDashboardItemCollection();
			if (items.LoadByUser(_currentUser.Id.Value)) {
                MaterialDesignPage webForm = _localView.GetPage();

				foreach (UserDashboardItem item in items) {
					// Items with no widget type are counted but never rendered.
					if (item.DashboardItemTypeEnum.HasValue) {
                        Control c = new Control();
						switch (item.DashboardItemTypeEnum.Value) {
							case UserDashboardItem.WidgetType.ApprovalProcessStageTotals:
                                c = webForm.LoadControl("~/Dashboard/Widgets/ApprovalProcessStageTotalsWidget.ascx");
								break;
							case UserDashboardItem.WidgetType.Search:
                                c = webForm.LoadControl("~/Dashboard/Widgets/SearchWidget.ascx");
								break;
							case UserDashboardItem.WidgetType.GlobalFieldSearch:
                                c = webForm.LoadControl("~/Dashboard/Widgets/GlobalFieldSearchWidget.ascx");
								break;
							case UserDashboardItem.WidgetType.Folder:
                                c = webForm.LoadControl("~/Dashboard/Widgets/FolderWidget.ascx");
								break;
							case UserDashboardItem.WidgetType.ApprovalQueue:
                                c = webForm.LoadControl("~/Dashboard/Widgets/ApprovalQueueWidget.ascx");
								break;
							case UserDashboardItem.WidgetType.RecentFavorites:
                                c = webForm.LoadControl("~/Dashboard/Widgets/RecentFavoritesWidget.ascx");
                                break;
                            case UserDashboardItem.WidgetType.CodingQueue:
                                c = webForm.LoadControl("~/Dashboard/Widgets/CodingQueueWidget.ascx");
                                break;
                            case UserDashboardItem.WidgetType.WorkQueue:
                                c = webForm.LoadControl("~/Dashboard/Widgets/WorkQueueWidget.ascx");
                                break;
                            case UserDashboardItem.WidgetType.CheckedOut:
                                c = webForm.LoadControl("~/Dashboard/Widgets/CheckedOutWidget.ascx");
                                break;
                            case UserDashboardItem.WidgetType.SignatureQueue:
                                c = webForm.LoadControl("~/Dashboard/Widgets/SignatureQueueWidget.ascx");
                                break;
						}

						if (c != null)
						{
							(c as Widget).UserDashboardItem = item;
							_localView.AddDashboardWidget(item.Column.Value, c);
						}
					}
				}
			}

			return items.Count;
		}

		/// <summary>
		/// Serves choice lists for combo boxes whose id starts with the document-type field prefix;
		/// the field id is recovered from the control id. Returns null for any other id or when no
		/// field has that key.
		/// </summary>
		public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
		{
			if (id.StartsWith(DocumentPropertiesHelper._dtfIdPrefix))
			{
				Guid docTypeFieldId = DocumentPropertiesHelper.GetGuidFromDocTypeFieldControlId(id);
				DocTypeField dtf = new DocTypeField();
				if (dtf.LoadByPrimaryKey(docTypeFieldId)) {
					// we need to re-load if this IS the global field...
					if (dtf.FromGlobalField) {
						// After this reload, dtf holds the global field, so the choice lookups
						// below use the global field's settings.
						dtf.LoadByPrimaryKey(dtf.GlobalDocTypeFieldId.Value);
					}
					string choicesText = String.Empty;

					// first, we will put some logic here specific to Dependent Fields...
					if (dtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
					{
						// we're dependent so we're going to give it back a "filtered" list...
						string filter_ddlValueThatTriggeredLookup = null;
						string filter_fieldValueOfFieldThatTheChoicesDependOnThatWasJustChanged = null;
						DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(dtf,
							_formData, out filter_ddlValueThatTriggeredLookup, out filter_fieldValueOfFieldThatTheChoicesDependOnThatWasJustChanged);

						// When the depended-on field has no value, choicesText stays empty and no
						// choices are looked up.
						if (filter_fieldValueOfFieldThatTheChoicesDependOnThatWasJustChanged != null)
						{
							// we had a valid value for the field that the choices DEPEND on
							var filter_sourceFieldValues =
								DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData);
							choicesText = dtf.GetLocalOrSharedFieldChoices(
								filter_ddlValueThatTriggeredLookup, filter_fieldValueOfFieldThatTheChoicesDependOnThatWasJustChanged,
								null, false, filter_sourceFieldValues);
						}
					}
					else if (dtf.IntegrationDataSource.HasValue || 
						(dtf.FromGlobalField && dtf.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSource.HasValue && dtf.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSourceType.HasValue))
					{
						// this is coming from zIntegration... need to pass down search terms (filter display) if any so we only return a subset on the CURRENT PAGE
						string filter_Term = null;
						// Without _ODCB_FilterDisplay in the form, the term stays null and no
						// filter is passed.
						if (_formData["_ODCB_FilterDisplay"] != null)
							filter_Term = _formData["_ODCB_FilterDisplay"].ToString();

						var filter_sourceFieldValues =
								DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData);
						choicesText = dtf.GetLocalOrSharedFieldChoices(null, null, filter_Term, false, filter_sourceFieldValues);
					}
					else
					{
						// ... normal, just give it back with no extra params...
						
						var filter_sourceFieldValues =
								DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(_formData);
						choicesText = dtf.GetLocalOrSharedFieldChoices(null, null, null, false, filter_sourceFieldValues);
					}
										
					// Choices come back as one newline-separated string, which is split on each
					// character of Environment.NewLine to give the combo box its entries.
					return new OnDemandComboBoxStringArrayDataSource(
						choicesText.Split(Environment.NewLine.ToCharArray()));
				}
			}

			return null;
		}

		/// <summary>
		/// Handles two kinds of Ajax call. A targeted call naming the approval-stage totals
		/// widget's full type name is delegated to that widget, along with the page's exception
		/// logger and login path. Otherwise the posted event type is parsed as EventType. Anything
		/// unmatched returns null.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
            if (!string.IsNullOrEmpty(targetTypeOptional))
            {
                // The current handler must be a MaterialDesignPage; otherwise the cast throws.
                MaterialDesignPage webPage = (MaterialDesignPage)HttpContext.Current.Handler;
                Action<Exception> exceptionLoggingAction = webPage.GetExceptionLoggingAction();
                string loginPageLocation = webPage.GetLoginPageRelativeLocation();

                if (targetTypeOptional == typeof(ApprovalProcessStageTotalsWidget).FullName)
                {
                    ApprovalProcessStageTotalsWidget widg = new ApprovalProcessStageTotalsWidget();
                    return widg.Ajax_GetContent(_formData, null, exceptionLoggingAction, loginPageLocation);
                }
            }

			string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);
			EventType eventType;
			if (Enum.TryParse<EventType>(eventTypeString, out eventType))
			{
				// Every event needs an item that exists and belongs to the current user; otherwise
				// an exception is thrown before any change is made.
				UserDashboardItem item = DashboardHelper.GetUserDashboardItem(_formData);
				if (item == null || !IsItemOfCurrentUser(item))
					throw new Exception(Resources.exception_CannotDetermineUserDashboardItem);

				switch (eventType) {
					case EventType.UpdatePosition:
						// If either index has no value, nothing is saved.
						int? column = DashboardHelper.GetDashboardColumnIndex(_formData);
						int? columnItem = DashboardHelper.GetDashboardColumnItemIndex(_formData);
						if (column.HasValue && columnItem.HasValue) {

							// make sure the order is fixed...
							UserDashboardItemCollection itemsToFixOrder = new UserDashboardItemCollection();
							// Renumbers the other items in the target column from 0, skipping slot
							// columnItem so the moved item can take it. Example: the column holds
							// A, B and C, and the item moves to index 1. A gets 0, then i reaches
							// 1 and is bumped to 2, so B gets 2 and C gets 3, leaving 1 free. The
							// moved item itself is skipped if it is already in this column.
							if (itemsToFixOrder.LoadByUserAndColumn(_currentUser.Id.Value, column.Value)) {
								int i = 0;
								foreach (UserDashboardItem dashboardItem in itemsToFixOrder) {
									if (i == columnItem) {
										i++; // move past the new location so we don't overwrite it...
									}
									if (dashboardItem.Id.Value != item.Id.Value)
									{
										dashboardItem.ItemOrder = i;
										i++;
									}
								}
								itemsToFixOrder.Save();
							}

							// The moved item is saved after its neighbours, taking the column and
							// the slot left free for it.
							item.Column = column;
							item.ItemOrder = columnItem;
							item.Save();
						}
						// UpdatePosition leaves the switch, and the method returns null.
						break;

					case EventType.ConfirmRemove:
						// Returns a script for a confirmation box whose confirm action posts back
						// the Remove event with this item's id, which leads to the Remove case
						// below.
						return Core.Ajax_GetShowConfirmationMessageBoxScript(
							Resources.dashboard_RemoveWidget,
							Resources.dashboard_ConfirmRemoveWidgetDescription, string.Format("{0}={1}&{2}={3}",
							"__eventType", EventType.Remove.ToString(),
							DashboardHelper.keyUserDashboardItemId, item.Id.Value.ToString()));

					case EventType.Remove:
						// Deletes the item and returns a script that hides the action box and
						// reloads the page, so the columns are rebuilt without it.
						item.MarkAsDeleted();
						item.Save();
						return HtmlHelper.GetScriptElementAsString(
							Core.Ajax_GetHideActionBoxString() +
							Core.Ajax_GetReloadCurrentPageFunctionString(), null);
				}
			}

			return null;
		}

		/// <summary>
		/// Checks ownership by loading all of the current user's items and looking for a matching
		/// id; an item without an id, or a user whose items fail to load, counts as not owned.
		/// </summary>
		private bool IsItemOfCurrentUser(UserDashboardItem item)
		{
			UserDashboardItemCollection userItems = new UserDashboardItemCollection();
			if (!item.Id.HasValue || !userItems.LoadByUser(_currentUser.Id.Value))
				return false;
			foreach (UserDashboardItem userItem in userItems) {
				if (userItem.Id.HasValue && userItem.Id.Value == item.Id.Value)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Member names are matched against posted text by Enum.TryParse, so renaming a member
		/// changes which request values are accepted; Remove's name is also written into the
		/// confirmation box's post data.
		/// </summary>
		public enum EventType
		{
			UpdatePosition,
			ConfirmRemove,
			Remove
		}
	}
}
