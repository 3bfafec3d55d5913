/*
 * Lists the current user's messages as content cards in table mode with a messages theme. OnLoad
 * sets up the container and infobar, turns off filter, export and download, and then creates the
 * presenter from the query string. On a normal load the presenter builds a messages data source
 * from the page, user and session. It reads the total count, builds the collection for
 * _initialPageNumber, and hands both to the view. Ajax paging calls Ajax_GetNextPage, which
 * rebuilds the data source and collection and renders only the page number found in the posted
 * form data.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Users
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class Messages : ViewBase, MessagesView_I, IViewBase
	{
		#region EVENTS AND EVENT HANDLERS

		#region START OF PAGE LIFECYCLE
		protected override void OnLoad(EventArgs e)
		{
			// Call base implementation
			base.OnLoad(e);

			// Configure ContentContainer
			this.ContentContainer_DefaultContentMode = ContentContainer.ContentModeType.table;
			this.ContentContainer_CustomThemeCssPath = "~/css/md/theme/messages";
			this.Toolbar_Title = Resources.md_ToolBar_Title_Messages;

		#region Info bar common
			// Common infobar options are applied first, so the three assignments after it override
			// them.
			this.InfoBar_SetCommonOptions();
			this.Infobar_EnableFilter = false;
			this.Infobar_EnableExportResults = false;
			this.Infobar_EnableDownload = false;
		#endregion

			// this page uses session state and redirects to itself, so force a full refresh on load if the user goes back to this
			// page via browser shortcuts, to force resetting the filters and sort
			this.ContentContainer_RefreshContentOnBrowserBackButton = true;

			// Configure Toolbar
			base.ContentLocation = TypeOfGrid.Messages;

			// invokes presenter to fill the content
			_presenter = new MessagesPresenter(this, this.Request.QueryString);
		}

		#region AJAX
		// Ajax presenter initializer
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Ajax calls use a new view instance; the state needed comes from formData and the
			// session.
			var view = new Messages();
			view.EnableEventValidation = false; // LoadPostData below requires this to be false!

			return new MessagesPresenter(view, formData, isAjax: true);
		}
		#endregion

		#endregion

		#endregion
	}

	#region PRESENTER
	public class MessagesPresenter : LocalMaterialDesignPresenter
	{
		#region PROPERTIES

		private MessagesView_I _localView { get; set; }

		#endregion

		#region CONSTRUCTORS & INITIALIZER

		public MessagesPresenter(MessagesView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			try
			{
				if (!isAjax)
				{
					var contentCardCollectionDataSource = GetContentCardCollectionDataSource();
					// The total is read from the data source before the card collection is built
					// from it.
					var totalFiles = contentCardCollectionDataSource.GetTotalFiles();

					var contentCardCollection = GetContentCardCollection(contentCardCollectionDataSource, _initialPageNumber);
					// Errors from building or adding the cards are logged and shown through the
					// view instead of propagating.
					_localView.AddContentCardCollectionToContent(contentCardCollection);
					_localView.Infobar_TotalFiles = totalFiles;
				}
			}
			catch (Exception ex)
			{
				// Log and show exception
				_localView.LogAndShowException(ex);
			}
		}

		#endregion

		#region METHODS

		private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
			System.Guid? selectedMessageId = null;
			if (_formData["Id"] != null)
				selectedMessageId = new System.Guid(_formData["id"]);

			return new ContentCardCollectionMessagesDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
		}

		public override string Ajax_GetNextPage()
		{
			// Nothing is kept between Ajax requests, so each page request rebuilds the data source
			// and collection before selecting the posted page.
			var ccc = GetContentCardCollection(GetContentCardCollectionDataSource());
			ccc.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return ccc.GetContentCardHtmlForCurrentPage();
		}

		#endregion

	}
	#endregion
}
