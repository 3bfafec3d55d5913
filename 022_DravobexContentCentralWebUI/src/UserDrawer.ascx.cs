/*
 * Code-behind for the user drawer control. On load it creates a UserDrawerPresenter over itself,
 * which can call the UserDrawerView_I setters to change menu items looked up by id inside
 * md_userdrawer. For Ajax requests, Ajax_GetPresenter builds a presenter from the posted form data
 * over a newly constructed UserDrawer rather than this instance.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Utility = Dravobex.ContentCentral.WebUI.Base.Utility.Utility;

namespace Dravobex.ContentCentral.WebUI
{
    public class UserDrawer : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase, UserDrawerView_I
    {
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.UserDrawer md_userdrawer;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // For a normal page request the presenter gets this control, no form data and false;
            // the Ajax path passes form data and true instead.
            _presenter = new UserDrawerPresenter(this
                , null
                , false);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The view given to the presenter is a freshly constructed UserDrawer, not the
            // instance handling the request, paired with the posted form data.
            return new UserDrawerPresenter(new UserDrawer(), formData, true);
        }

        #region UserDrawerView_I Members
        public string MessagesBubbleContent
        {
            set
            {
                // Each setter finds its item by id under md_userdrawer and casts it to
                // UserDrawerMenuItem. The item must exist there and be of that type, or the member
                // access or cast throws.
                UserDrawerMenuItem Messages_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_messages");
                Messages_menuitem.BubbleContent = value;
            }
        }

        public bool OptionsIsVisible
        {
            set
            {
                UserDrawerMenuItem Options_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_Options");
                Options_menuitem.Visible = false;
            }
        }

        public bool AddressBookIsVisible
        {
            set
            {
                UserDrawerMenuItem AddressBook_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_AddressBook");
                AddressBook_menuitem.Visible = false;
            }
        }

        public bool MessagesIsVisible
        {
            set
            {
                UserDrawerMenuItem Messages_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_Messages");
                Messages_menuitem.Visible = false;
            }
        }
        
        public bool DefaultDocTypesIsVisible
        {
            set
            {
                UserDrawerMenuItem DefaultDocTypes_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_DefaultDocTypes");
                DefaultDocTypes_menuitem.Visible = false;
            }
        }

        public bool DownloadsIsVisible
        {
            set
            {
                UserDrawerMenuItem Downloads_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_Downloads");
                Downloads_menuitem.Visible = false;
            }
        }

        public bool EventViewerIsVisible
        {
            set
            {
                UserDrawerMenuItem EventViewer_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_EventViewer");
                EventViewer_menuitem.Visible = false;
            }
        }

        public bool GetHelpIsVisible
        {
            set
            {
                UserDrawerMenuItem GetHelp_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_GetHelp");
                GetHelp_menuitem.Visible = false;
            }
        }

        public bool FieldsIsVisible
        {
            set
            {
                UserDrawerMenuItem Fields_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_Fields");
                Fields_menuitem.Visible = false;
            }
        }

        public bool AccountSecurityIsVisible
        {
            set
            {
                UserDrawerMenuItem AccountSecurity_menuitem = (UserDrawerMenuItem)Utility.FindControlRecursive(md_userdrawer, "userdrawer_menuitem_AccountSecurity");
                // This setter applies the passed value, so the presenter can either show or hide
                // the account security item.
                AccountSecurity_menuitem.Visible = value;
            }
        }
        #endregion
    }
}
