/*
 * Renders the make-searchable action box and serves as the view for MakeSearchablePresenter. On a
 * normal load the presenter is built from the query string and can fill the action combo box with
 * MakeSearchableAction values and preselect a default. On an AJAX request, a presenter is built
 * around a fresh instance from the posted form data. The make-searchable id travels through the
 * msId hidden field, so it returns in the form data on later posts.
 */
using System;
using Dravobex.ContentCentral.WebUI.MaterialDesign;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public class MakeSearchable : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase,
                                  MakeSearchableView_I
    {
        #region Protected members that are automatically bound

        protected HtmlInputHidden actionbox_title;
        protected HtmlInputHidden msId;
        protected HtmlGenericControl __actionbox_body;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_action;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        #endregion //Protected members that are automatically bound


        #region Public members

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new MakeSearchablePresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new MakeSearchablePresenter(new MakeSearchable(), formData, true);
        }

        /// <summary>
        /// Binds before selecting, because the selection must refer to an entry of the bound list.
        /// The default is matched by its enum name: a value named X is selected through the string
        /// "X". A null default leaves the combo box's own selection.
        /// </summary>
        public void SetActionListDataSource(OnDemandComboBoxEnumDataSource<MakeSearchableAction> dataSource,
                                            MakeSearchableAction? defaultAction)
        {
            odcb_action.DataSource = dataSource;
            odcb_action.DataBind();
            if(defaultAction != null)
            {
                odcb_action.SetSelectedValue(new OnDemandComboBoxValue(defaultAction.ToString(), false));
            }
        }

        /// <summary>
        /// Matches the bound field name, which gives callers the combo box's id.
        /// </summary>
        public string GetIdForActionList()
        {
            return "odcb_action";
        }

        /// <summary>
        /// The getter and setter use different places. The setter fills the hidden msId input,
        /// while the getter reads msId from the form data this control was built with, so a value
        /// set now is read back only after it has been posted.
        /// </summary>
        public string MakeSearchableId
        {
            get { return _formData["msId"]; }
            set { msId.Value = value; }
        }

        #endregion //Public members
    }
}
