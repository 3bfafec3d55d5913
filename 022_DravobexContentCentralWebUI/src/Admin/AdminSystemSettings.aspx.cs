/*
 * Part of an admin settings page class; its init override sets up a business-hours grid and a
 * holidays grid, then sets the page permission type before calling the base page's initialization.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Principal;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Net.Mail;

using Infragistics.Web.UI;
using Infragistics.Web.UI.NavigationControls;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.BusinessHoursSettings;

using Dravobex.ContentCentral.CCWebServices;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminSystemSettings : AdminBasePage
    {
        /// <summary>
        /// Instance-level list of DaySettings for business hours; it is not static, so each page
        /// object holds its own.
        /// </summary>
        List<DaySettings> _businessHours;
        /// <summary>
        /// Holiday entries, held per page instance like the day list above.
        /// </summary>
        List<HolidaySettings> _businessHoursHolidays;

        private const string VS_BusinessHours = "VS_BusinessHours";
        private const string VS_BusinessHoursHolidays = "VS_BusinessHoursHolidays";
        private const string VS_MailSettingsOAuthTokenGeneration = "VS_MailSettingsOAuthTokenGeneration";

        protected WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected WebExplorerBar barSettings;
        protected Panel panelError;
        protected Label labelError;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;

        protected override void OnInit(EventArgs e)
        {
            // Both grids are set up ahead of base.OnInit, so this happens before the base page
            // initializes.
            PrepareBusinessHoursGrid();
            PrepareBusinessHoursHolidaysGrid();

            // Assigned before base.OnInit, so the value is already set when the base class runs
            // its own initialization.
            PagePermissionType = AdminPermission.PermissionType.NotAllowed;

            base.OnInit(e);
        }
    }
}
