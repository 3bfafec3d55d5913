/*
 * Presenter behind the address book card list. On a normal page load it builds an address-book
 * data source from the page, the current user and the session state. It asks that source for the
 * total count, renders the first page of cards into the view and puts the count on the info bar.
 * Any exception is logged and shown by the view rather than thrown. Ajax requests skip this work
 * and fetch later pages through Ajax_GetNextPage, which builds a new data source on every call.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class AddressBookPresenter : LocalMaterialDesignPresenter
	{
		private AddressBookView_I _localView { get; set; }

        #region Constructor
		public AddressBookPresenter(AddressBookView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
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

                    // _initialPageNumber selects the page rendered on first load; any other page
                    // arrives only through Ajax_GetNextPage.
                    var content = GetContentCardCollection(dataSource, _initialPageNumber);
                    _localView.AddContentCardCollectionToContent(content);
					_localView.Infobar_TotalFiles = totalFiles;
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
				id = new Guid(_formData["id"]);
			}

            return new ContentCardCollectionAddressBookDataSource(_localView.GetPage(), _currentUser, _localView.GetSessionState());
		}

		#region Ajax
		
		public override string Ajax_GetNextPage()
		{
			ContentCardCollectionDataSource dataSource = GetContentCardCollectionDataSource();
			var collection = GetContentCardCollection(dataSource);

			// The page number comes from the posted form data, so a request for page 3 returns
			// only the card HTML of page 3.
			collection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));

			return collection.GetContentCardHtmlForCurrentPage();
		}
		#endregion Ajax

		/// <summary>
		/// Returns null because this presenter serves no content through Ajax_GetContent.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}
	}
}
