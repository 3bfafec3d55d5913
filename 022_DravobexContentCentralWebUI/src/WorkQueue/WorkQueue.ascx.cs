/*
 * Presenter for the work queue card list. On a normal load it builds a work-queue data source from
 * the page, the user, an optional Id from the form data and the session state. It renders the
 * first page of cards with the total count, and adds an administration link to the info bar when
 * LoadByAdminWQDs finds doc types for the user. Errors are logged and shown by the view. Ajax
 * requests skip all of this and get later pages through Ajax_GetNextPage.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
	public class WorkQueuePresenter : LocalMaterialDesignPresenter
	{
		private WorkQueueView_I _localView { get; set; }

        #region Constructor
		public WorkQueuePresenter(WorkQueueView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;

            try
            {
                // This code should run for an initial load and not a post-back (e.g. Ajax call).
                // It could be called during post-backs, but then the base method is not ready.
                if (!isAjax)
                {
                    ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();

                    int totalFiles = dataSource.GetTotalFiles();
                    var content = GetContentCardCollection(dataSource, _initialPageNumber);
                    _localView.AddContentCardCollectionToContent(content);
                    _localView.Infobar_TotalFiles = totalFiles;

					DocTypeCollection collection = new DocTypeCollection();
					// Admins can reassign, so be targeted, but also work queue admin grants this same permission,
					// which should show up in the list.
					if(collection.LoadByAdminWQDs(_currentUser.Id.Value, null, null))
					{
						// view and _localView are the same object; the admin entry is enabled only
						// when LoadByAdminWQDs returns true.
						view.Infobar_EnableAdmin = true;
						view.Infobar_AdminTitle = Properties.Resources.wq_WorkQueueAdministration;
						// ToAbsolute resolves the ~ against the application root, so an
						// application at /cc yields
						// md_redirectTo('/cc/WorkQueue/AdminQueue.aspx');.
						view.Infobar_Admin_OnClick = "md_redirectTo('" + System.Web.VirtualPathUtility.ToAbsolute("~/WorkQueue/AdminQueue.aspx") + "');";
					}
				}
            }
            catch (Exception ex)
			{
				_localView.LogAndShowException(ex);
			}
        }
        #endregion
        
        private ContentCardCollectionDataSource GetContentCardCollectionDataSource()
		{
			Guid? id = null;

			if (_formData["Id"] != null)
			{
				// A value that is not a GUID makes new Guid throw FormatException. In the
				// constructor that exception is caught and shown; in Ajax_GetNextPage it
				// propagates.
				id = new Guid(_formData["id"]);
			}

            return new ContentCardCollectionWorkQueueDataSource(_localView.GetPage(), _currentUser, id, _localView.GetSessionState());
		}
		#region Ajax

		public override string Ajax_GetNextPage()
		{
			ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
			var collection = GetContentCardCollection(dataSource);

			collection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

			return collection.GetContentCardHtmlForCurrentPage();
		}
        #endregion Ajax

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}
	}
}
