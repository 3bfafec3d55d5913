/*
 * Adds a document to, or removes it from, the signed-in user's favorites through a static page
 * method. Each call builds a new page and presenter and turns errors into scripts for the client:
 * a login session error gives a login script, and other errors are logged and shown in a message
 * box. The presenter's update is idempotent and always returns null.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Web;
using System.Web.UI;
using Logger = Dravobex.ContentCentral.WebUI.Base.Utility.Utility;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Favorites
{    
    public class UserFavoriteUpdater : ViewBase, UserFavoriteUpdaterView_I
    {
        [System.Web.Services.WebMethod()]
        public static string Ajax_UpdateUserFavorite(string documentId, bool addToFavorites)
        {
            try
            {
                UserFavoriteUpdater thePage = new UserFavoriteUpdater();
                thePage.EnableEventValidation = false;
                UserFavoriteUpdaterPresenter thePresenter = new UserFavoriteUpdaterPresenter(thePage);
                return thePresenter.Ajax_UpdateUserFavorite(documentId, addToFavorites);
            }
            catch (MaterialDesignLoginSessionException)
            {
                return Core.Ajax_GetLoginScript("~/Login.aspx");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // Includes the inner exception's message when there is one, else an empty string.
                return (Core.Ajax_GetShowExceptionMessageBoxScript(
                   ex.Message, (ex.InnerException != null) ? ex.InnerException.Message : string.Empty));
            }
        }
    }

    public class UserFavoriteUpdaterPresenter : LocalMaterialDesignPresenter
    {
        private UserFavoriteUpdaterView_I _localView { get; set; }

        /// <summary>
        /// It is only built for the page method, so it passes null form data and isAjax true.
        /// </summary>
        public UserFavoriteUpdaterPresenter(UserFavoriteUpdaterView_I view)
            : base(view, null, true)
        {
            _localView = view;
        }


        public string Ajax_UpdateUserFavorite(string documentId, bool addToFavorites)
        {                        
            Guid docId;
            // Nothing is done without a signed-in user id or when documentId is not a valid Guid,
            // for example an empty string; the caller still gets null.
            if (_localView.AuthenticatedUser_Id.HasValue && Guid.TryParse(documentId, out docId))
            {
                UserDocumentFavorite udFavorite = new UserDocumentFavorite();
                // Loads any existing favorite for this user and document, and the result decides
                // whether anything needs to change.
                bool existing = udFavorite.LoadByUserAndDocument(_localView.AuthenticatedUser_Id.Value, docId);

                if(addToFavorites)
                {
                    // Create If Not Exist
                    if(!existing)
                    {
                        udFavorite.UserId = _localView.AuthenticatedUser_Id.Value;
                        udFavorite.DocumentId = docId;
                        udFavorite.Save();
                    }
                }
                else
                {
                    // Remove If Exist
                    if(existing)
                    {
                        udFavorite.MarkAsDeleted();
                        udFavorite.Save();     
                    }
                }
            }
            return null;
        }
    }
}
