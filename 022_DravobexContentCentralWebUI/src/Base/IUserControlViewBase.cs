/*
 * Base contract for user-control views. The read-only identity and session values are the user id,
 * domain user name, IP address, session id and grid location. The current, next and skipped action
 * item ids are read and written, and the content item id and access reason are read-only. It also
 * carries the posted form data and operations to verify login, add a control, log and show an
 * exception, and get session state.
 */
using System;
using System.Collections.Specialized;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Base
{
    public interface IUserControlViewBase
    {
        //
        // Readonly properties
        //
        Guid? AuthenticatedUser_Id
        {
            get;
        }
        string AuthenticatedUser_DomainUserName
        {
            get;
        }
        string AuthenticatedUser_IpAddress
        {
            get;
        }
        string SessionId
        {
            get;
        }
        BusinessObjects.GridColumn.TypeOfGrid? ContentLocation
        {
            get;
        }
        //

        //
        // Read/write properties
        //
        Guid? ActionItemId
        {
            get;
            set;
        }
        Guid? NextActionItemId
        {
            get;
            set;
        }
        Guid? SkippedActionItemId
        {
            get;
            set;
        }
        /// <summary>
        /// Read-only, unlike the three action item ids above, which callers can also set.
        /// </summary>
        Guid? ContentItemId
        {
            get;
        }
        string ReasonForAccess
        {
            get;
        }
        //

        NameValueCollection _formData
        {
            get;
            set;
        }

        bool VerifyLogin();
        void AddControl(Control control);
        void LogAndShowException(Exception ex);
        HttpSessionState GetSessionState();
    }
}
