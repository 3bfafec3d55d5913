/*
 * Hides the Signatures drawer item on load when the mail settings define no email server, tying it
 * to the same condition as the Email item.
 */
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items;
using System;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items
{
    public class Signatures : LocalActionDrawerMenuItem
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            MailSettings mailSettings = new MailSettings();

            if (!mailSettings.EmailServerIsDefined)
            {
                this.Visible = false;
            }
        }
    }
}
