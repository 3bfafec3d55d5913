/*
 * Code-behind for the set-priority action box, implementing SetPriorityView_I. OnLoad creates a
 * SetPriorityPresenter from the query string, which fills the footer, item name and priority list,
 * or shows a skip message instead. For the Ajax submit, Ajax_GetPresenter pairs a fresh
 * SetPriority with the posted form. The presenter then reads Priority, which comes from the form
 * data by combo id and not from control state.
 */
using System;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using EntitySpaces.Core;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class SetPriority : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase, SetPriorityView_I
    {
        #region Controls

        // header
        protected HtmlInputHidden actionbox_title;

        // message
        protected HtmlGenericControl div_itemName;

        // skip
        protected HtmlGenericControl div_skipMessage;

        // content
        protected HtmlGenericControl div_setPriorityControls;
        /// <summary>
        /// Stays hidden until PriorityList binds data to it.
        /// </summary>
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_priorityList;

        // footer buttons
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        #endregion

        #region Page LifeCycle Events

        protected override void OnLoad(EventArgs e)
        {
            // The base load completes before the presenter is created and starts writing to this
            // view.
            base.OnLoad(e);

            // create presenter
            base._presenter = new SetPriorityPresenter(this, this.Request.QueryString);
        }

        #endregion

        #region View Members

        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(
            NameValueCollection formData)
        {
            // A new view with the posted form data and isAjax true, used when no page lifecycle
            // has run.
            return new SetPriorityPresenter(new SetPriority(), formData, true);
        }

        public string SkipMessage
        {
            set
            {
                // Shows the reason for skipping and hides the priority controls; nothing here
                // shows them again.
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
                div_setPriorityControls.Visible = false;
            }
        }

        public string SubmitButtonText
        {
            set
            {
                // A missing submit button leaves the text unchanged, without error.
                var button = __actionbox_buttons.GetButtonById("button_submit");

                if (button != null)
                {
                    button.Text = value;
                }
            }
        }
        public string ItemName { set { div_itemName.InnerHtml = value; } }

        public OnDemandComboBox2dDataTableDataSource PriorityList
        {
            set
            {
                odcb_priorityList.DataSource = value;
                odcb_priorityList.DataBind();

                // Visibility is tied to binding, so the list only appears when the presenter has
                // decided the item can be edited.
                odcb_priorityList.Visible = true;
            }
        }

        public int? Priority
        {
            get
            {
                // Returns null when there is no selection, an empty value, or text that is not an
                // integer. For example, "5" gives 5 and "abc" gives null, so a bad value never
                // throws here.
                var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_priorityList");
                if (val == null || string.IsNullOrEmpty(val.Value))
                {
                    return null;
                }

                int tmp;
                if (!int.TryParse(val.Value, out tmp))
                {
                    return null;
                }

                return tmp;
            }
            set
            {
                // The setter preselects the combo entry whose value is the priority's string form.
                odcb_priorityList.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false));
            }
        }

        public string ItemsRemainText { get { return this.__actionbox_footertext.InnerHtml; } set { this.__actionbox_footertext.InnerHtml = value; } }
        #endregion
    }
}
