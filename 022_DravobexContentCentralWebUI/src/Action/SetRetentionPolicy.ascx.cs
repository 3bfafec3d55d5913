/*
 * Web Forms user control behind the Set Retention Policy action box, which implements the view
 * interface its presenter drives. On a normal load it builds the presenter from the query string.
 * For Ajax it builds a fresh control instance and a presenter with the posted form data. Setters
 * write straight into the server controls. The getters for the checkboxes, multiplier and interval
 * read through helpers that take the posted _formData, so they also work on an instance whose
 * controls were never rendered.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using System.Web.UI;
using Dravobex.ContentCentral.WebUI.Properties;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class SetRetentionPolicy : UserControlViewBase, SetRetentionPolicyView_I, Base.ISkippableActionView
	{

        protected HtmlInputHidden actionbox_title;
        protected HtmlGenericControl div_itemName;
        protected HtmlGenericControl div_skipMessage;
        protected HtmlGenericControl div_setRetentionPolicyControls;
        protected HtmlGenericControl div_retainForTimeControlsContainer;

        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_retainFor;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_timeMultiplier;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_timeInterval;

        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_retainIndefinitely;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_removePolicy;

        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;



		/// <summary>
		/// The presenter is created after base.OnLoad, so the base setup is finished before the
		/// presenter pushes values into the controls.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			base._presenter = new SetRetentionPolicyPresenter(this, Request.QueryString);
		}

		/// <summary>
		/// A new, unrendered control instance serves as the view, and isAjax: true keeps the
		/// presenter from running its render-time setup.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData) {
			return new SetRetentionPolicyPresenter(new SetRetentionPolicy(), formData, isAjax: true);
		}

		#region SetRetentionPolicyView_I

        /// <summary>
        /// Showing a skip message also hides the retention controls, so a skipped item shows only
        /// the message.
        /// </summary>
        public string SkipMessage
        {
            set
            {
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
                
                div_setRetentionPolicyControls.Visible = false;
            }
        }

		/// <summary>
		/// If the button group has no "button_submit", the text is dropped without error.
		/// </summary>
		public string SubmitButtonText {
			set {
				var submitButton = __actionbox_buttons.GetButtonById("button_submit");
				if (submitButton != null)
				{
					submitButton.Text = value;
				}
			}
		}

		public string ItemName {
			set {
                div_itemName.InnerHtml = value;
            }
		}

        public string TimeMultiplier
        {
            get
            {
                // Whitespace is kept here. int.TryParse in the presenter still accepts leading and
                // trailing spaces by default.
                return ComponentHelper.GetTextBoxValue(_formData, textbox_timeMultiplier, "textbox_timeMultiplier", returnTrimmed: false);
            }
            set
            {
                textbox_timeMultiplier.ValueAsString = value.ToString();
            }
        }

        public string TimeInterval
        {
            get
			{
				// A missing combo-box result or an empty selection is returned as null.
				var comboBoxResult =
					OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_timeInterval");
				return
					comboBoxResult == null || string.IsNullOrEmpty(comboBoxResult.Value)
					? null
					: comboBoxResult.Value;
            }
            set
            {
                odcb_timeInterval.SetSelectedValue(new OnDemandComboBoxValue(value.ToString()));
            }
        }

        public IOnDemandComboBoxDataSource TimeIntervalDataSource
        {
            set
            {
                // The control is bound as soon as the source is assigned, so its options exist
                // before TimeInterval's setter selects one.
                odcb_timeInterval.DataSource = value;
                odcb_timeInterval.DataBind();
            }
        }

        /// <summary>
        /// The getter returns whatever HTML is currently in the footer element.
        /// </summary>
        public string ItemsRemainText
        {
            get
            {
				return __actionbox_footertext.InnerHtml;
            }
            set
            {
                __actionbox_footertext.InnerHtml = value;
            }
        }

        public bool RetainForIsChecked
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_retainFor, "check_retainFor");
            }
            set
            {
				check_retainFor.Checked = value;
            }
        }

        public bool RetainIndefinitelyIsChecked
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_retainIndefinitely, "check_retainIndefinitely");
            }
            set
            {
                check_retainIndefinitely.Checked = value;
            }
        }

        public bool RemovePolicyIsChecked
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_removePolicy, "check_removePolicy");
            }
            set
            {
                check_removePolicy.Checked = value;
            }
        }

        /// <summary>
        /// Setter only: it hides or shows the Remove Policy checkbox. The checked state is read
        /// through RemovePolicyIsChecked.
        /// </summary>
        public bool RemovePolicyIsVisible
        {
            set
            {
                check_removePolicy.Visible = value;
            }
        }
        #endregion
    }
}
