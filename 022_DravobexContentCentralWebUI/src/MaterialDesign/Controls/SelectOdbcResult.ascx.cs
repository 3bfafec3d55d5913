/*
 * A user control that hosts an action box with a hidden title field, a body and a button group. On
 * each load it builds a SelectOdbcResultPresenter from the request's query string. For Ajax calls
 * it builds the presenter around a new control instance with the posted form data. Through its
 * view interface it lets raw markup be appended to the action box body.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Properties;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class SelectOdbcResult : UserControlViewBase, SelectOdbcResultView_I
    {
        // Controls
        protected HtmlInputHidden actionbox_title;
        protected HtmlGenericControl __actionbox_body;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        // Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Recreated on every load from Request.QueryString, so the presenter sees the values
            // in the page URL.
            _presenter = new SelectOdbcResultPresenter(this, Request.QueryString);
        }
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Uses a new standalone control instance rather than this one, together with the
            // posted form data and isAjax set to true.
            return new SelectOdbcResultPresenter(new SelectOdbcResult(), formData, true);
        }
        public void AddContentToActionBoxBody(string content)
        {
            // LiteralControl writes the string as-is, with no HTML encoding.
            __actionbox_body.Controls.Add(new LiteralControl(content));
        }
    }
}
