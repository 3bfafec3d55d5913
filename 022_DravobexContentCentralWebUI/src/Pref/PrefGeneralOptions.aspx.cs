/*
 * Shows and saves a user's general preference settings. On first load it fills the language and
 * default-capture-catalog lists and sets each checkbox from the user's stored UserOptions row, or
 * from defaults when no row exists. On every request it hides options by product edition, guest
 * status and, on first load, admin status. Apply loads or creates the same UserOptions row, copies
 * every control back into it, writes or expires a Language cookie and saves. It then either
 * reloads the top window when the language changed or redirects to the preferences main menu;
 * Cancel only redirects.
 */
namespace Dravobex.ContentCentral.WebUI.Pref
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.BusinessObjects.Licensing;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using EntitySpaces.Core;
    using Infragistics.WebUI.WebDataInput;

    public class PrefGeneralOptions : PrefBasePage
    {
        #region --- Protected Control Variables ---
        protected HtmlGenericControl body;
        protected HtmlForm Form1;
        protected wucPrefTop WucPrefTop1;
        protected Label labelHeader;
        protected CheckBox cbUseClassicView;
        protected Label Label1;
        protected DropDownList dlLanguage;
        protected Panel panelDefaultCaptureCatalog;
        protected Label Label3;
        protected DropDownList dlDefaultCaptureCatalog;
        protected CheckBox cbAutoOpenFirstDoc;
        protected CheckBox cbDoubleClickOpen;
        protected CheckBox cbRefreshGridOnDocPropChange;
        protected Panel panelPDFStreamingEnabled;
        protected CheckBox cbDisablePDFStreaming;
        protected Panel panelEmailCopy;
        protected CheckBox cbSendEmail;
        protected HtmlGenericControl hrEnterprise;
        protected Panel panelApprovalQueueOptions;
        protected CheckBox cbSendApprovalMessage;
        protected CheckBox cbSendWorkQueueMessage;
        protected Panel panelZonalRecognitionOptions;
        protected CheckBox cbSendZonalRecognitionMessage;
        protected Panel panelAdminOptions;
        protected CheckBox cbAdminSendUnprocessedMessage;
        protected Panel panelQCardOptions;
        protected CheckBox cbAutoPrintQCard;
        protected CheckBox cbAutoPrintQCardUseDefaultPrinter;
        protected Panel panelUseContentViewer;
        protected CheckBox cbUseContentViewer;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        #endregion

        #region --- Member Variables ---
        /// <summary>
        /// Set at the start of OnLoad. The button handlers run after OnLoad in the page lifecycle,
        /// so it is already filled when Apply or Cancel reads its Id.
        /// </summary>
        Dravobex.ContentCentral.BusinessObjects.User currentUser;
        /// <summary>
        /// Created with the page and read only by PopulateCatalogDropdown, which passes its
        /// created-by flag into the catalog query.
        /// </summary>
        Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings
                folderSettings = new Dravobex.ContentCentral.BusinessObjects
                    .XmlKeyedSection.FolderSettings();
        #endregion

        #region --- Initialization ---
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            currentUser = myUtil.GetCurrentUser(this);
            var themeId = UITheme.SetSideBarProperties(HttpContext.Current, body, null,
                currentUser.Id.Value);
            Header.Controls.Add(UITheme.CreateCssLink(themeId));

            // These edition checks run on every request, postbacks included, so the hidden
            // controls stay hidden. For example, on Professional365 the approval and work-queue
            // boxes and the content viewer panel are hidden, while the zonal recognition box stays
            // visible.
            if( _edition != 
                    ContentCentralEdition.Enterprise 
                && _edition != 
                    ContentCentralEdition.EnterpriseOffice365 )
            {
                // Only for Enterprise Edition.
                cbSendApprovalMessage.Visible = false;
                cbSendWorkQueueMessage.Visible = false;
            }

            // Only plain Enterprise keeps this panel; EnterpriseOffice365 hides it too. On
            // Enterprise, the first-load branch below may still hide it again based on the
            // configuration setting.
            if( _edition != 
                    ContentCentralEdition.Enterprise 
                    )
            {
                panelUseContentViewer.Visible = false;
            }

            if( _edition != ContentCentralEdition.Enterprise 
                && _edition != 
                    ContentCentralEdition.EnterpriseOffice365 
                && _edition != 
                    ContentCentralEdition.Professional365 )
            {
                // Only for Enterprise and Pro Edition.
                hrEnterprise.Visible = false;
                cbSendZonalRecognitionMessage.Visible = false;
            }

            // Controls are filled from storage only on the first request. On postback, view state
            // keeps the user's unsaved edits, so Apply reads what was shown.
            if( !IsPostBack )
            {
                // The empty value marks "no language chosen". Apply turns "" into a null
                // LanguageEnum and expires the Language cookie.
                dlLanguage.Items.Add( new System.Web.UI.WebControls.ListItem(
                    GetLocalResourceObject( "SR_Default" ).ToString(), "" ) );
                
                foreach( Language language in Enum.GetValues( typeof( Language ) ) )
                {
                    // Item values are the enum member names. The stored language is selected by
                    // that same name below, and Apply parses it back from it.
                    dlLanguage.Items.Add( new System.Web.UI.WebControls.ListItem( 
                        language.ToLanguageString(), language.ToString() ) );
                }
                dlLanguage.SelectedIndex = 0;

                // This must run before the stored catalog id is selected below, because the id can
                // only match an item that already exists.
                PopulateCatalogDropdown();

                var prefs = new UserOptions();
                if( prefs.LoadByPrimaryKey( currentUser.Id.Value ) )
                {
                    cbUseClassicView.Checked = prefs.UseClassicMode.Value;

                    cbAutoOpenFirstDoc.Checked = prefs.AutoOpenFirstDoc.Value;
                    cbDoubleClickOpen.Checked = prefs.DoubleClickOpen.Value;
                    cbRefreshGridOnDocPropChange.Checked = prefs
                        .RefreshGridOnDocPropChange.Value;
                    cbSendEmail.Checked = prefs.SendCopyToEmail.Value;

                    cbSendApprovalMessage.Checked = prefs
                        .NotifyApprovalQueue.Value;
                    cbSendWorkQueueMessage.Checked = prefs
                        .NotifyWorkQueue.Value;
                    cbSendZonalRecognitionMessage.Checked = prefs
                        .NotifyZonalRecognition.Value;
                    cbAdminSendUnprocessedMessage.Checked = prefs
                        .NotifyUnprocessed.Value;

                    // The stored enum is split across two checkboxes. PrintNoDialog checks both;
                    // PrintWithDialog checks only the auto-print box; any other value checks
                    // neither. Apply rebuilds the enum from the same pair.
                    cbAutoPrintQCard.Checked = prefs.AutoPrintQCardEnum == 
                            AutoPrintQCardOnOpen.PrintNoDialog 
                        || prefs.AutoPrintQCardEnum == 
                            AutoPrintQCardOnOpen.PrintWithDialog;
                    cbAutoPrintQCardUseDefaultPrinter.Checked = 
                        prefs.AutoPrintQCardEnum == AutoPrintQCardOnOpen
                        .PrintNoDialog;

                    var viewerSettings = new Dravobex.ContentCentral.BusinessObjects
                        .XmlKeyedSection.ViewerSettings();
                    // Check the configuration setting.
                    panelPDFStreamingEnabled.Visible = viewerSettings.EnablePDFStreaming;
                    cbDisablePDFStreaming.Checked = prefs.DisablePDFStreaming.Value;

                    // Only on Enterprise does the stored UseContentViewer value get shown. It also
                    // overrides the panel visibility with the viewer configuration setting.
                    bool isFullContentCentral = _edition == 
                        ContentCentralEdition.Enterprise;

                    if(isFullContentCentral)
                    {

                        var contentViewerSettings = new ContentViewerSettings();
                        // Only show the option if the pro viewer is enabled.
                        panelUseContentViewer.Visible =contentViewerSettings
                            .UseContentViewer;
                        cbUseContentViewer.Checked = prefs.UseContentViewer;
                    }

                    if( prefs.LanguageEnum != null )
                    {
                        // If no language is stored, the default "" item selected earlier stays
                        // selected.
                        dlLanguage.SelectedValue = prefs.LanguageEnum.ToString();
                    }

                    if( prefs.DefaultCaptureCatalogId != null )
                    {
                        // Uses the same "N" Guid format as the item values in
                        // PopulateCatalogDropdown, so the stored id can match an item.
                        dlDefaultCaptureCatalog.SelectedValue = prefs
                            .DefaultCaptureCatalogId.Value.ToString( "N" );
                    }
                }
                else
                {
                    // Set Defaults... auto-open first doc, auto-print qcard & refresh grid
                    cbAutoOpenFirstDoc.Checked = true;
                    cbAutoPrintQCard.Checked = true;
                    cbRefreshGridOnDocPropChange.Checked = true;
                }

                // Admin status is checked on a separate User record loaded by the current user's
                // id, not on currentUser itself.
                var user = new Dravobex.ContentCentral.BusinessObjects.User();
                user.LoadByPrimaryKey( currentUser.Id.Value );

                if( user.IsAdministrator() )
                {
                    // Show admin only options.
                    panelAdminOptions.Visible = true;
                }
                else
                {
                    // Admin only options are hidden for other users.
                    panelAdminOptions.Visible = false;
                }
            }

            // Guest users should not see outgoing message choices.
            if( currentUser.IsGuest )
            {
                panelEmailCopy.Visible = false;
                panelApprovalQueueOptions.Visible = false;
                panelZonalRecognitionOptions.Visible = false;
                panelQCardOptions.Visible = false;
            }

            // The "From Default Printer" checkbox should only be enabled
            // when the "auto-print" checkbox is checked.
            cbAutoPrintQCardUseDefaultPrinter.Enabled = cbAutoPrintQCard.Checked;
        }

        /// <summary>
        /// Fills the catalog list with the current user's catalogs, filtered by the AllowDocAdd
        /// permission. When the list is empty, the panel is hidden and Apply leaves the stored
        /// default catalog unchanged.
        /// </summary>
        private void PopulateCatalogDropdown()
        {
            // Retrieve user's top-level catalogs user can add docs to.
            var catalogs = new CatalogCollection();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission( currentUser, 
                    "AllowDocAdd", 
                    folderSettings.CheckCreatedByWhenLoadingCatalogList, 
                    null );

            // Clearing first keeps the list from holding duplicates if this method is called more
            // than once.
            dlDefaultCaptureCatalog.Items.Clear();
            foreach( Catalog catalog in catalogs )
            {
                dlDefaultCaptureCatalog.Items.Add( new System.Web.UI.WebControls.ListItem( catalog.Name,
                    catalog.Id.Value.ToString( "N" ) ) );
            }
            // With zero catalogs the dropdown stays empty, and the Items.Count check in Apply
            // skips the catalog assignment.
            if( catalogs.Count < 1 )
            {
                // Hide, there are no catalogs the user can add documents to.
                panelDefaultCaptureCatalog.Visible = false;
            }
        }
        #endregion

        #region --- Button Event Handlers ---
        /// <summary>
        /// Writes every control's current value into the user's UserOptions row, including the
        /// checkboxes hidden by edition or role, which keep their unchanged default or loaded
        /// state.
        /// </summary>
        protected void ibApply_Click( object sender, ButtonEventArgs e )
        {
            // Save Settings.
            var prefs = new UserOptions();

            // Updates the existing row if one is found; otherwise it starts a new one, whose key
            // is set from UserId below.
            if( !prefs.LoadByPrimaryKey( currentUser.Id.Value ) )
            {
                prefs.AddNew();
            }

            // SelectedValue is a 32-digit "N" Guid string taken from PopulateCatalogDropdown. When
            // the list is empty, DefaultCaptureCatalogId keeps its loaded value, or stays unset
            // for a new row.
            if( dlDefaultCaptureCatalog.Items.Count > 0 )
            {
                prefs.DefaultCaptureCatalogId
                    = new Guid( dlDefaultCaptureCatalog.SelectedValue );
            }

            prefs.UserId = currentUser.Id.Value;
            prefs.UseClassicMode = cbUseClassicView.Checked;

            prefs.AutoOpenFirstDoc = cbAutoOpenFirstDoc.Checked;
            prefs.DoubleClickOpen = cbDoubleClickOpen.Checked;
            prefs.RefreshGridOnDocPropChange = cbRefreshGridOnDocPropChange.Checked;
            prefs.SendCopyToEmail = cbSendEmail.Checked;

            prefs.NotifyApprovalQueue = cbSendApprovalMessage.Checked;
            prefs.NotifyWorkQueue = cbSendWorkQueueMessage.Checked;
            prefs.NotifyZonalRecognition = cbSendZonalRecognitionMessage.Checked;
            prefs.NotifyUnprocessed = cbAdminSendUnprocessedMessage.Checked;

            prefs.UseContentViewer = cbUseContentViewer.Checked;

            prefs.DisablePDFStreaming = cbDisablePDFStreaming.Checked;

            // Reverses the mapping made on load. For example, auto-print checked and default
            // printer unchecked gives PrintWithDialog; auto-print unchecked gives NoPrint,
            // whatever the second box says.
            if( cbAutoPrintQCard.Checked )
            {
                if( cbAutoPrintQCardUseDefaultPrinter.Checked )
                {
                    prefs.AutoPrintQCardEnum = AutoPrintQCardOnOpen.PrintNoDialog;
                }
                else
                {
                    prefs.AutoPrintQCardEnum = AutoPrintQCardOnOpen.PrintWithDialog;
                }
            }
            else
            {
                prefs.AutoPrintQCardEnum = AutoPrintQCardOnOpen.NoPrint;
            }

            // Captured before LanguageEnum is overwritten, so the check after saving can tell
            // whether the language changed.
            var oldLanguage = prefs.LanguageEnum;
            if( dlLanguage.SelectedValue == "" )
            {
                prefs.LanguageEnum = null;

                HttpCookie cookie = new HttpCookie( "Language" );
                // Sending the cookie with an expiry date in the past makes the browser delete any
                // existing Language cookie.
                cookie.Expires = DateTime.Now.AddDays( -1d );
                Response.Cookies.Add( cookie );
            }
            else
            {
                // Parses the enum member name stored as the item value back into Language.
                prefs.LanguageEnum = dlLanguage.SelectedValue.ToEnum<Language>( true );

                HttpCookie cookie = new HttpCookie( "Language" );
                cookie.Expires = DateTime.Now.AddDays( 365 );
                // The cookie holds the culture string for the chosen language and lasts one year
                // from now.
                cookie.Value = prefs.LanguageEnum.Value.ToCultureString();
                Response.Cookies.Add( cookie );
            }

            // *******************************************************
            // Workaround. Attempting to save the preference here was
            // causing various errors from time to time, including:
            //
            // System.Data.OracleClient ORA-01427             
            //
            // *******************************************************
            try
            {
                prefs.Save();
            }
            catch
            {
            }

            // Called before both exits, so session cleanup happens whether the page reloads or
            // redirects.
            RemoveSessionParms();

            // A language change reloads the whole top window through the ccTop reference instead
            // of redirecting only this page. That way every frame re-renders with the new Language
            // cookie.
            if( oldLanguage != prefs.LanguageEnum )
            {
                // Reload the top window so the new language is applied.
                string strJS = @"window.ccTop.location.replace(window.ccTop.location.href);";
                // The "reloadResults" key registers the script once, and it runs when the page is
                // sent back to the browser.
                this.ClientScript.RegisterStartupScript( GetType(), "reloadResults", strJS, true );
            }
            else
            {
                Response.Redirect( "~/Classic/Pref/PrefMainMenu.aspx" );
            }
        }

        /// <summary>
        /// Discards the form without loading or saving UserOptions and without touching the
        /// Language cookie.
        /// </summary>
        protected void ibCancel_Click( object sender, ButtonEventArgs e )
        {
            RemoveSessionParms();

            Response.Redirect( "~/Classic/Pref/PrefMainMenu.aspx" );
        }

        /// <summary>
        /// Overrides the base hook with an empty body, so the calls from both button handlers clear
        /// nothing for this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
