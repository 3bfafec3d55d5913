using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI
{
	public class BasePage : MaterialDesignPage
	{
        /// <summary>
        /// Enum names must match the help subfolder culture codes. en is the fallback and maps to
        /// the root folder.
        /// </summary>
        private enum HelpDocCulture { en, fr, es }

        private Utility _myUtil = new Utility();
        public Utility myUtil { get { return this._myUtil; } }

		protected bool _isMobile = false;

        public string HelpFileSubDir
        {
            get
            {
                // Two-letter language prefix of the UI culture, e.g. "fr-CA" gives "fr".
                string thisCulture = System.Globalization.CultureInfo.CurrentUICulture.Name.Substring(0, 2);

                // Check to see if the document exists if not use English
                if (Array.IndexOf(Enum.GetNames(typeof(HelpDocCulture)), thisCulture) == -1)
                {
                    // Portuguese has no help set of its own and uses the Spanish one.
                    if (System.Globalization.CultureInfo.CurrentUICulture.Name.Substring(0, 2) == "pt") 
					{ 
						thisCulture = HelpDocCulture.es.ToString(); 
					}
                    else
                    {
                        thisCulture = HelpDocCulture.en.ToString();
                    }
                }    
				
				// English help lives at the root. Example: "en" gives "", "fr" gives "fr/".
				if (thisCulture == HelpDocCulture.en.ToString()) 
				{ 
					thisCulture = ""; 
				}
                else 
				{ 
					thisCulture += "/"; 
				}

                return thisCulture;
            }
        }

        #region Protected / private constructor to prohibit instantiation from outside
		protected BasePage() : base() 
		{

		}
        #endregion

        #region Overridden Methods
		protected override void OnInit(EventArgs e)
		{
            // Don't allow requests to ContentCentral 6 resources when configured.
            string DisableClassicView = ConfigurationManager.AppSettings["DisableClassicView"];
            if (DisableClassicView != null 
                && DisableClassicView == "true")
            {
                // Example: ApplicationPath "/cc" and Path "/cc/Classic/a.aspx" give
                // "Classic/a.aspx", which is then compared case-insensitively.
                string relativeUrl = Request.Path.Substring(Request.ApplicationPath.Length).TrimStart(new char[] { '/' });
                if (relativeUrl.Length >= 8
                    && relativeUrl.Substring(0, 8).ToLowerInvariant() == "classic/")
                { 
                    // This redirects before base.OnInit, so nothing else on the page initialises
                    // for blocked classic URLs.
                    Response.Redirect("~");
                    return;
                }
            }

			base.OnInit(e);

			if(! this._isMobile)
			{
				// Add the script to maintain the framesetting
                HtmlGenericControl scriptControl = new HtmlGenericControl("script");
                scriptControl.Attributes["language"] = "javascript";
                // The ts querystring makes the script URL distinct, so a cached copy is bypassed
                // when it changes.
                scriptControl.Attributes["src"] = myUtil.AppPathToClientPath(this, "js/ccTop.js?ts=201203280000");
                scriptControl.Attributes["type"] = "text/javascript";

                if (this.Header != null)
                    try { this.Header.Controls.AddAt(0, scriptControl); }
                    catch { }
			}

			// Remove the stored parmViewStateKey from the browser's session(if this is a new session with an old cookie for instance)
			// An exception in the history.go event causes this to have an unremoved session when coming back to this page later.
			this.Response.Cache.SetCacheability(HttpCacheability.Private);
            // Cleared only on the first GET, so a key reserved for a postback survives.
            if (!IsPostBack && Session["parmViewStateKey"] != null)
                Session.Remove("parmViewStateKey");
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Exposes the help folder prefix to client script as the global helpSubDir.
            ClientScript.RegisterClientScriptBlock(GetType(), "SetHelpSubDir", string.Format("helpSubDir='{0}';", HelpFileSubDir), true);
		}
        #endregion

        #region Public Methods
        public ContentCentralEdition _edition
		{
			get
			{
				// Enterprise is assumed when the session holds no edition.
				ContentCentralEdition edition = ContentCentralEdition.Enterprise;
				if (this.Session[WebSessionKeys.WebSession_Edition_contentcentraledition] != null)
				{
					edition = (ContentCentralEdition)this.Session[WebSessionKeys.WebSession_Edition_contentcentraledition];
				}

				return edition;
			}
		}

		/// <summary>
		/// Reserve a view state key so the pages can communicate
		/// </summary>
		/// <returns></returns>
		public string SetSessionViewStateKey()
		{
			// The reserved key makes the next save use this id. It is stored in session so the
			// next page's load finds the same state.
			this.ViewStateKeyReserved = Guid.NewGuid();
			this.Session.Add("parmViewStateKey", new Guid(this.ViewStateKeyReserved.Value.ToString()));
			return this.ViewStateKeyReserved.Value.ToString();
		}

		public void SetViewStateKeyReservedForLoad(string knownReservedKey)
		{
			if (!string.IsNullOrEmpty(knownReservedKey))
			{
				ViewStateKeyReservedForLoad = knownReservedKey;
			}
		}
        #endregion

        #region Private Methods
        Guid? ViewStateKeyReserved;
        string ViewStateKeyReservedForLoad;

        /// <summary>
        /// View state is kept in the database; the client only gets its GUID in the admViewStateKey
        /// hidden field.
        /// </summary>
        protected override void SavePageStateToPersistenceMedium(object viewState)
		{
			// Serialize the state.
			StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            LosFormatter formatter = new LosFormatter();
            formatter.Serialize(sw, viewState);
            sw.Close();

			// Search this data for a match
			string encodedState = sb.ToString();
			// The hash narrows the search. The encoded text is passed as well so a match can be
			// confirmed.
			int hashCode = encodedState.GetHashCode();
			ViewState storedViewState = new ViewState();
			long createdDateHex = DateTime.UtcNow.Ticks; // 8 bytes
			Guid viewStateId = storedViewState.FindExistingViewState(hashCode, encodedState, createdDateHex);

			// If not found or the user requested a specific key
			if (viewStateId == Guid.Empty || this.ViewStateKeyReserved != null)
			{
				// Use the key the client previously set for the view state if it exists.
				if (this.ViewStateKeyReserved != null)
					viewStateId = this.ViewStateKeyReserved.Value;
				else
					viewStateId = Guid.NewGuid();

				storedViewState.AddNew();
				storedViewState.Id = viewStateId;
				storedViewState.CreatedUtcTicks = createdDateHex;
				storedViewState.ViewStateData = encodedState;
				storedViewState.HashCode = hashCode;
				storedViewState.Save();
			}

			// Add the lookup key
			this.ClientScript.RegisterHiddenField("admViewStateKey", viewStateId.ToString());
		}

		protected override object LoadPageStateFromPersistenceMedium()
		{
			// Key lookup order: explicit load key, then the session-reserved key, then the posted
			// hidden field.
			string viewStateKey = "";
            if (!string.IsNullOrEmpty(ViewStateKeyReservedForLoad))
            {
                viewStateKey = ViewStateKeyReservedForLoad;
            }
            else if (this.Session["parmViewStateKey"] != null)
            {
                viewStateKey = ((Guid)this.Session["parmViewStateKey"]).ToString();
            }
            else
            {
                // If session state is lost, try to retrieve the viewstate from the form field
				// (which happens to errors, restarts, etc)
				viewStateKey = this.Request.Form["admViewStateKey"];
            }

			// if still not found, exit
			if (String.IsNullOrEmpty(viewStateKey))
			{
				LogHelper.Log("No key was found for admViewStateKey", TraceEventType.Warning);
				// Returning null means the page loads with no restored state.
				return null;
			}

            // trim the white space, if any
            viewStateKey = viewStateKey.Trim();

			// Pull the data
			string viewState = "";
            try
            {
				ViewState storedViewState = new ViewState();
				// Key text that is not a valid GUID throws here and ends up in the catch below.
				storedViewState.LoadByPrimaryKey(new Guid(viewStateKey));
				viewState = storedViewState.ViewStateData;

				if (string.IsNullOrEmpty(viewState))
				{
					return null;
				}

                object state = null;
				LosFormatter formatter = new LosFormatter();
				state = formatter.Deserialize(viewState);
				return state;
			}
			catch (Exception ex)
			{
				// Any load or deserialize failure is logged, and the page continues with no state.
				LogHelper.Log("Error with storedViewState, which had a value of " + viewState, TraceEventType.Error);
				LogHelper.Log(ex);
				return null;
			}
		}
		#endregion
	}
}
