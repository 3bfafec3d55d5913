/*
 * Saves a single per-user preference sent by client script through a static page method. The web
 * method builds a view and presenter that are used once. A login-session exception becomes a login
 * redirect script; any other exception is logged and turned into a message-box script that carries
 * the inner exception message or an empty string. The presenter loads the user's UserOptions, maps
 * the preference name onto its enum, sets ContentMode, and saves.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class UserPreferenceUpdater : ViewBase, UserPreferenceUpdaterView_I, IViewBase
	{
		#region Ajax NOTE: This page doesn't ever get loaded in the browser so those methods were trimmed out.

		#region Ajax_UpdateUserPreference
		[WebMethod]
		public static string Ajax_UpdateUserPreference(string preferenceName, string preferenceValue)
		{
			try
			{
				var view = new UserPreferenceUpdater();
				view.EnableEventValidation = false; // LoadPostData below requires this to be false!
				var presenter = new UserPreferenceUpdaterPresenter(view);
				return presenter.Ajax_UpdateUserPreference(preferenceName, preferenceValue);
			}
			catch (MaterialDesignLoginSessionException)
			{
				// An expired login returns a script that sends the browser to the login page
				// instead of an error box.
				return Core.Ajax_GetLoginScript("~/Login.aspx");
			}
			catch (Exception ex)
			{
				Utility.LogException(ex);
                return Core.Ajax_GetShowExceptionMessageBoxScript(ex.Message, ex.InnerException == null ? string.Empty : ex.InnerException.Message);
			}
		}
		#endregion

        #endregion
    }

    #region PRESENTER
    public class UserPreferenceUpdaterPresenter : LocalMaterialDesignPresenter
    {
        private UserPreferenceUpdaterView_I _localView { get; set; }

        /// <summary>
        /// ContentMode is the only preference name that Enum.Parse can accept by name.
        /// </summary>
        private enum UserPreferenceType
        {
            ContentMode
        }

        public UserPreferenceUpdaterPresenter(UserPreferenceUpdaterView_I view)
            : base(view, null, isAjax: true)
        {
            _localView = view;
        }

        #region Ajax_UpdateUserPreference
        public string Ajax_UpdateUserPreference(string preferenceName, string preferenceValue)
        {
            // Without an authenticated user nothing is loaded or saved.
            if (!_localView.AuthenticatedUser_Id.HasValue)
                return null;

            UserOptions options = new UserOptions();
            // If the user has no options row, nothing is saved and null is still returned.
            if (options.LoadByPrimaryKey(_localView.AuthenticatedUser_Id.Value))
            {
                // Enum.Parse is case-sensitive here. An unknown name throws ArgumentException,
                // which the web method's general catch turns into a message box.
                UserPreferenceType preference = (UserPreferenceType)Enum.Parse(typeof(UserPreferenceType), preferenceName);
                if (preference == UserPreferenceType.ContentMode)
                {
                    options.ContentMode = preferenceValue;
                }
                options.Save();
            }
            return null;
        }
        #endregion
    }
    #endregion
}
