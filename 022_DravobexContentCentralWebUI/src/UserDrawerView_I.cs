/*
 * User drawer view with setter-only members: the presenter fills the messages bubble text and
 * shows or hides each drawer entry by its flag, such as options, address book, downloads and help.
 */
using System.Web;

namespace Dravobex.ContentCentral.WebUI
{
    public interface UserDrawerView_I : Base.IUserControlViewBase
    {
        string MessagesBubbleContent { set; }

        bool OptionsIsVisible { set; }

        bool AddressBookIsVisible { set; }

        bool MessagesIsVisible { set; }

        bool DefaultDocTypesIsVisible { set; }

        bool DownloadsIsVisible { set; }

        bool EventViewerIsVisible { set; }

        bool GetHelpIsVisible { set; }

        bool FieldsIsVisible { set; }

        bool AccountSecurityIsVisible { set; }
    }
}
