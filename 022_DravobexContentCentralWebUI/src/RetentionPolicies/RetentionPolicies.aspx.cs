/*
 * Code-behind for the retention policies page, shown as cards, plus naming helpers for those
 * cards. OnLoad sets the view options and the Retention grid location before creating a
 * RetentionPoliciesPresenter from the query string. Ajax_GetPresenter pairs a fresh page instance,
 * with event validation off, with an AJAX-mode presenter for later requests.
 */
using System;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.RetentionPolicies
{
    public class RetentionPolicies : ViewBase, RetentionPoliciesView_I
    {
        /// <summary>
        /// "constructor" that gets executed while the page is getting ready
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_DefaultContentMode = ContentModeType.cards;

            Toolbar_Title = Dravobex.ContentCentral.WebUI.Properties.Resources.md_ToolBar_Title_RetentionPolicies;

            InfoBar_SetCommonOptions();

            ContentContainer_RefreshContentOnBrowserBackButton = true;

            ContentLocation = TypeOfGrid.Retention;
            // The presenter is built last, after all the view options above are in place.
            _presenter = new RetentionPoliciesPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            RetentionPolicies localView = new RetentionPolicies();

            localView.EnableEventValidation = false;

            return new RetentionPoliciesPresenter(localView, formData, true);
        }
    }

    public static class RetentionPoliciesHelper
    {
        public static string GetIdForCard(Guid documentRetentionPolicyDocumentId)
        {
            // Gives "card_" followed by the Guid's hyphenated 36-character form.
            return "card_" + documentRetentionPolicyDocumentId.ToString();
        }

        public static string GetDocumentRetentionPolicyItemName(DocumentRetentionPolicy drp, DocumentVersionFile dvf)
        {
            // The card's item name is taken from the version file's BaseName alone.
            return dvf.BaseName;

        }
    }
}
