/*
 * Adds an Email action to a content card, but only when a mail server is configured. The action's
 * target is an action-box user-control URL that points at ActionRouter.ascx with the email route.
 * The content item id is carried along as URL-encoded pass-through form data, so the dialog knows
 * which item to mail.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Action;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    internal static class EmailHelper
    {
        public static void AddEmailDynamicActionToCard(ContentCard contentCard, Guid contentItemId)
        {
            // if the mail settings are not defined, don't show the email button
            MailSettings ms = new MailSettings();
            // With no mail server defined the card is left unchanged, so no Email button appears.
            if (!ms.EmailServerIsDefined)
            {
                return;
            }

            // add a \"Email\" action to the content card
            string formData = KeyValueUtility.GetFormDataForContentItemId(contentItemId);

            // The router query string picks the email action. The form data goes through
            // passThroughFormDataUrlEncoded and is not added to the control path.
            string emailDialogBoxUserControlUrl = Core.Ajax_GetLoadActionBoxUserControlString(
                "~/Action/ActionRouter.ascx" +
                    ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.email),
                    
                passThroughFormDataUrlEncoded: formData);

            // The action uses the email icon, a localized label and the dialog URL built above.
            contentCard.AddDynamicAction(new ContentCardAction(
                "~/images/md/icons/action_email.svg",
                Resources.md_ContentCard_Action_Email,
				emailDialogBoxUserControlUrl));
        }
    }
}
