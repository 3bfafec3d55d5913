/*
 * Code-behind for the folder browser page, which acts as the view for FolderBrowserPresenter. On a
 * normal load, OnLoad sets the page options: table content mode, common InfoBar options,
 * infinite-scroll paging, a content refresh on the browser back button, the BrowseCatalog grid
 * type and the tour script. Only then does it build a presenter from the query string. Ajax
 * requests get their presenter from Ajax_GetPresenter instead. The write-only properties let the
 * presenter toggle the add button and inject drag-and-drop settings.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentPager;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.InfoBar;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Tour;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class FolderBrowser : ViewBase, FolderBrowserView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentModeType.table;

            InfoBar_SetCommonOptions();

            Infobar_PrimaryInfoVersion = 2;
            ContentPager_Mode = PagerMode.InfiniteScroll;
            ContentContainer_RefreshContentOnBrowserBackButton = true;
            ContentLocation = BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog;

            this.AddPostScript(TourFactory.GetFolderBrowserTourScriptContent());

            ((Master)this.Master).ShowTourStarter();

            // The presenter is created after every view option above is set, and on a normal load
            // its input is the query string.
            _presenter = new FolderBrowserPresenter(this, this.Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Ajax calls use a new page instance as the view, with event validation turned off,
            // and build the presenter from posted form data with the Ajax flag set.
            FolderBrowser page = new FolderBrowser();
            page.EnableEventValidation = false;

            return new FolderBrowserPresenter(page, formData, true);
        }

        public Boolean ContentAddButtonIsVisible
        {
            set 
            {
                contentaddbutton.Visible = value;
            }
        }

        public string DragAndDropSettingsJavaScript
        {
            set
            {
                // Any assignment, even an empty string, sets the hidden flag to "true", and this
                // setter never sets it back.
                folderbrowser_hidden_initializeDragAndDrop.Value = "true";
                div_dragAndDropSettingsJavaScript.InnerHtml = value;
            }
        }
    }
}
