/*
 * Code-behind for the add-choices action box. It declares the box's title field, its buttons and
 * its footer controls. On each load it hands itself to an AddChoicesPresenter built from the
 * request's query string. For Ajax calls it instead pairs a presenter with a new AddChoices
 * instance and the posted form data.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;
    using System.Web.UI.HtmlControls;

    using Dravobex.ContentCentral.WebUI.Base;

    using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
    using Dravobex.ASPNET.Controls.MaterialDesign.Base;

    public class AddChoices : UserControlViewBase, AddChoicesView_I
    {
        protected HtmlInputHidden actionbox_title;

        protected ButtonGroup ButtonGroup1;
        protected Button button_manualEntry;
        protected Button button_submit;

        protected HtmlGenericControl __actionbox_footertext;
        protected ButtonGroup __actionbox_buttons;
        protected Button button_close;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new AddChoicesPresenter(this, formData: Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            MaterialDesignPresenter presenter = new AddChoicesPresenter(new AddChoices(), formData, true);
            return presenter;
        }
    }
}
