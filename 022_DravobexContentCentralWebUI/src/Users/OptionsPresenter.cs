/*
 * Loads and saves a user's personal options. A full page load fills the language and catalog lists
 * and copies any saved UserOptions row into the view. An Ajax post saves the view's values and
 * returns a success message script. The language list's first entry uses DefaultLanguageId to mean
 * no stored language, and each choice is mirrored into a "Language" cookie. Guest users have some
 * option sections hidden on load, and their matching settings are not written on save.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.Users
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class OptionsPresenter : LocalMaterialDesignPresenter
    {
        public OptionsPresenter(OptionsView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                // Lists and saved values are loaded only for a full render. Ajax posts go straight
                // to Ajax_GetContent.
                if (!isAjax)
                {
                    SetupPage();
                }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        private void SetupPage()
        {
            // Language
            _localView.LanguageDataSource = new OnDemandComboBox2dDataTableDataSource(FillLanguageCombo());
            // The default entry is selected first, and is replaced below only when the saved
            // options hold a language.
            _localView.SelectedLanguage = DefaultLanguageId;

            // Default Catalog
            DataTable catalogsCombo = FillCatalogCombo(_currentUser);

            _localView.CatalogDataSource = new OnDemandComboBox2dDataTableDataSource(catalogsCombo);

            // With no catalogs the picker is hidden. Otherwise the first row's column 1, which
            // holds the catalog id string added in FillCatalogCombo, is preselected, and a saved
            // default may override it below.
            if (catalogsCombo.Rows.Count < 1)
            {
                _localView.CatalogIsVisible = false;
            }
            else
            {
                _localView.SelectedCatalog = (string)catalogsCombo.Rows[0][1];
            }

            UserOptions Settings = new UserOptions();
            if (Settings.LoadByPrimaryKey(_currentUser.Id.Value))
            {
                _localView.UseClassicView = (bool)Settings.UseClassicMode;

                _localView.SendEmailCopy = (bool)Settings.SendCopyToEmail;
                _localView.SendApprovalMessage = (bool)Settings.NotifyApprovalQueue;
                _localView.SendWorkQueueMessage = (bool)Settings.NotifyWorkQueue;
                _localView.SendZonalRecognitionMessage = (bool)Settings.NotifyZonalRecognition;
                _localView.AdminSendUnprocessedMessage = (bool)Settings.NotifyUnprocessed;
                // The stored enum maps to two checkboxes: PrintNoDialog sets both to true,
                // PrintWithDialog sets only AutoPrintQCard, and NoPrint sets neither.
                // SaveUserOptions applies the reverse mapping.
                _localView.AutoPrintQCard = (Settings.AutoPrintQCardEnum == AutoPrintQCardOnOpen.PrintNoDialog) ||
                    (Settings.AutoPrintQCardEnum == AutoPrintQCardOnOpen.PrintWithDialog);
                _localView.AutoPrintQCardUseDefaultPrinter = Settings.AutoPrintQCardEnum == AutoPrintQCardOnOpen.PrintNoDialog;

                var viewerSettings = new XmlKeyedSection.ViewerSettings();
                // Whether streaming is available comes from viewer configuration, while the
                // per-user opt-out comes from the saved options.
                _localView.PDFStreamingEnabled = viewerSettings.EnablePDFStreaming;
                _localView.DisablePDFStreaming = (bool)Settings.DisablePDFStreaming;

                var contentViewerSettings = new XmlKeyedSection.ContentViewerSettings();

                if (Settings.LanguageEnum != null) { _localView.SelectedLanguage = Settings.LanguageEnum.ToString(); }
                // A saved default catalog replaces the first-row preselection, and its Guid is
                // shown in string form to match the list values.
                if (Settings.DefaultCaptureCatalogId != null) { _localView.SelectedCatalog = Settings.DefaultCaptureCatalogId.Value.ToString(); }

                _localView.Signature_SignatureText = Settings.SignatureSignatureText;
                _localView.Signature_SignatureTextFontName = Settings.SignatureSignatureTextFontName;
                _localView.Signature_PrintedName = Settings.SignaturePrintedName;
                _localView.Signature_PrintedNameFontName = Settings.SignaturePrintedNameFontName;
                _localView.Signature_Initials = Settings.SignatureInitials;
                _localView.Signature_InitialsFontName = Settings.SignatureInitialsFontName;
            }
            else
            {
                // With no saved row, auto-print starts checked and every other control keeps the
                // view's own defaults.
                _localView.AutoPrintQCard = true; //defaults to on
            }

            User currentUser = new User();
            // The user is loaded again by id so IsAdministrator can be called on a full User
            // object.
            currentUser.LoadByPrimaryKey(_currentUser.Id.Value);
            if (currentUser.IsAdministrator())
            {
                _localView.AdminOptionsIsVisible = true;
            }
            else
            {
                _localView.AdminOptionsIsVisible = false;
            }

            // These four hidden sections match the fields SaveUserOptions skips for guests: email
            // copy, approval queue, zonal recognition and auto-print.
            if (_currentUser.IsGuest)
            {
                _localView.SendEmailCopyIsVisible = false;
                _localView.ApprovalQueueOptionsIsVisible = false;
                _localView.ZonalRecognitionOptionsIsVisible = false;
                _localView.QCardOptionsIsVisible = false;
            }
        }


        private DataTable FillLanguageCombo()
        {
            // The table has name and value columns. The first row is the default entry, whose
            // value is DefaultLanguageId.
            var dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            dt.Rows.Add(Resources.user_DefaultDocTypes_DefaultLanguage, DefaultLanguageId);

            foreach (Language value in Enum.GetValues(typeof(Language)))
            {
                // Each Language value adds its display text and its enum name, and SaveUserOptions
                // parses that name back with ToEnum.
                dt.Rows.Add(value.ToLanguageString(), value.ToString());
            }

            return dt;
        }

        private DataTable FillCatalogCombo(User currentUser)
        {
            CatalogCollection catalogcoll = new CatalogCollection();
            // SaveUserOptions counts catalogs with the same permission name and folder setting, so
            // loading and saving rely on the same catalog query.
            catalogcoll.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocAdd",
                _folderSettings.CheckCreatedByWhenLoadingCatalogList);

            var dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            foreach (Catalog catalog in catalogcoll)
            {
                dt.Rows.Add(catalog.Name, catalog.Id.Value.ToString());
            }

            return dt;
        }

        private void SaveUserOptions()
        {
            UserOptions settings = new UserOptions();
            // One row is kept per user id: an existing row is updated, or a new one is added when
            // none loads.
            if (!settings.LoadByPrimaryKey(_currentUser.Id.Value))
            {
                settings.AddNew();
            }

            CatalogCollection coll = new CatalogCollection();
            int catcount = coll.GetCountForCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocAdd",
                _folderSettings.CheckCreatedByWhenLoadingCatalogList);
            // The default catalog is written only when the user has catalogs and one is selected.
            // Otherwise the row keeps its previous value, and new Guid throws FormatException on a
            // value that is not a GUID.
            if (catcount > 0)
            {
                string catalogId = _localView.SelectedCatalog;
                if (!String.IsNullOrEmpty(catalogId))
                {
                    settings.DefaultCaptureCatalogId = new Guid(catalogId);
                }
            }

            settings.UserId = _currentUser.Id.Value;
            settings.UseClassicMode = _localView.UseClassicView;
            // For guests these fields keep the values already in the row, since their sections are
            // hidden on the page.
            if (!_currentUser.IsGuest)
            {
                settings.SendCopyToEmail = _localView.SendEmailCopy;
            }
            if (!_currentUser.IsGuest)
            {
                settings.NotifyApprovalQueue = _localView.SendApprovalMessage;
            }
            settings.NotifyWorkQueue = _localView.SendWorkQueueMessage;
            if (!_currentUser.IsGuest)
            {
                settings.NotifyZonalRecognition = _localView.SendZonalRecognitionMessage;
            }
            settings.NotifyUnprocessed = _localView.AdminSendUnprocessedMessage;
            settings.DisablePDFStreaming = _localView.DisablePDFStreaming;
            if (!_currentUser.IsGuest)
            {
                // Both boxes checked gives PrintNoDialog, only AutoPrintQCard checked gives
                // PrintWithDialog, and neither gives NoPrint.
                if (_localView.AutoPrintQCard && _localView.AutoPrintQCardUseDefaultPrinter)
                {
                    settings.AutoPrintQCardEnum = AutoPrintQCardOnOpen.PrintNoDialog;
                }
                else if (_localView.AutoPrintQCard)
                {
                    settings.AutoPrintQCardEnum = AutoPrintQCardOnOpen.PrintWithDialog;
                }
                else
                {
                    settings.AutoPrintQCardEnum = AutoPrintQCardOnOpen.NoPrint;
                }
            }
            Language? oldLanguage = settings.LanguageEnum;
            string lang = _localView.SelectedLanguage;
            // Choosing the default entry clears the stored language. It also sends a "Language"
            // cookie with an expiry in the past, which asks the browser to delete it.
            if (lang == DefaultLanguageId)
            {
                settings.LanguageEnum = null;

                HttpCookie cookie = new HttpCookie("Language");
                cookie.Expires = DateTime.Now.AddDays(-1);
                System.Web.HttpContext.Current.Response.Cookies.Add(cookie);
            }
            else
            {
                // Any other value is an enum name from FillLanguageCombo. It is parsed back, and
                // its culture string is stored in a cookie that lasts 365 days.
                settings.LanguageEnum = lang.ToEnum<Language>();

                HttpCookie cookie = new HttpCookie("Language", settings.LanguageEnum.Value.ToCultureString());
                cookie.Expires = DateTime.Now.AddDays(365);
                System.Web.HttpContext.Current.Response.Cookies.Add(cookie);
            }

            // Signature Options
            if (!BusinessObjects.Security.StringIsXssSafe(_localView.Signature_SignatureText)
                || !BusinessObjects.Security.StringIsXssSafe(_localView.Signature_PrintedName)
                || !BusinessObjects.Security.StringIsXssSafe(_localView.Signature_Initials))
            {
                throw new Exception(Resources.exception_PotentiallyUnsafeValues);
            }
            settings.SignatureSignatureText = _localView.Signature_SignatureText;
            settings.SignatureSignatureTextFontName = _localView.Signature_SignatureTextFontName;
            settings.SignaturePrintedName = _localView.Signature_PrintedName;
            settings.SignaturePrintedNameFontName = _localView.Signature_PrintedNameFontName;
            settings.SignatureInitials = _localView.Signature_Initials;
            settings.SignatureInitialsFontName = _localView.Signature_InitialsFontName;

            // Save
            try
            {
                settings.Save();
            }
            catch
            {
            }
        }



        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Exceptions from SaveUserOptions, such as the signature check, reach the caller, so
            // the success message is returned only after saving finishes.
            SaveUserOptions();

            return Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.user_Options_OptionsSaved);
        }

        
        private OptionsView_I _localView { get; set; }
        /// <summary>
        /// Folder settings are created once per presenter and shared by the catalog load in
        /// FillCatalogCombo and the catalog count in SaveUserOptions.
        /// </summary>
        private XmlKeyedSection.FolderSettings _folderSettings = new XmlKeyedSection.FolderSettings();


        // Static constants
        private const string DefaultLanguageId = "889E40C6-45BC-4B35-8006-CF6F9CC22E11";
    }
}
