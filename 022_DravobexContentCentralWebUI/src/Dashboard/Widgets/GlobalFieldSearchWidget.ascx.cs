/*
 * Server-side code of a dashboard widget that searches documents by one global field. On a normal
 * load it hands itself and the query string to GlobalFieldSearchWidgetPresenter. That presenter
 * sets GlobalFieldName and calls CreateGlobalFieldControl to build the field's input. Ajax calls
 * instead get a presenter built around a detached instance with the posted form data.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocTypeField;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class GlobalFieldSearchWidget : Widget, GlobalFieldSearchWidgetView_I
    {
        #region Controls
        protected HtmlGenericControl globalFieldName;
        protected HtmlGenericControl fieldControlContainer;
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new GlobalFieldSearchWidgetPresenter(this, Request.QueryString);
        }
        #endregion

        #region Ajax
        public override Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new GlobalFieldSearchWidgetPresenter(new GlobalFieldSearchWidget(), formData, true);
        }
        #endregion

        #region Methods

        public void CreateGlobalFieldControl(DocTypeFieldControlOperations dtfco, string controlId)
        {
            // The three script strings are wired into the generated field control. Enter (keyCode
            // 13) runs the search for this widget, and the other two pass the control id to the
            // client functions that switch it to its long or short form.
            Control gf_control = dtfco.GetControl(Page, true, null, null, null,
                "if (event.keyCode == 13) dashboard_globalfieldsearchwidget_executeSearch(this);",
                "dashboard_globalfieldsearchwidget_setLong('" + controlId + "');",
                "dashboard_globalfieldsearchwidget_setShort('" + controlId + "');");
            // The input is placed in fieldControlContainer, so that container must exist in the
            // markup before this is called.
            fieldControlContainer.Controls.Add(gf_control);
        }
        #endregion
        #region Helper Properties

        public string GlobalFieldName { set => globalFieldName.InnerHtml = value; }

        #endregion
    }
}
