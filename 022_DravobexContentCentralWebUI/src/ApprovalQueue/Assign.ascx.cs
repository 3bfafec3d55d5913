/*
 * Backs the approval-queue assign view: setters push text, data sources and selections from the
 * presenter into the page's controls, and getters read the user's choices back out of the
 * `_formData` collection by control id. Normal page loads build an `AssignPresenter` in `OnLoad`
 * from the query string. Ajax requests instead get a presenter over a fresh `Assign` instance and
 * the posted form data. Empty or missing selections come back as null.
 */
#region Using

using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStep;
using static Dravobex.ContentCentral.BusinessObjects.User;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

#endregion

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
	public partial class Assign : UserControlViewBase, AssignView_I, ISkippableActionView
	{
		#region Protected Members

		/// <summary>
		/// Called when [load].
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// A presenter is created on every load, fed from the query string with the last
			// argument false; the Ajax path passes true.
			_presenter = new AssignPresenter(this, Request.QueryString, false);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the Presenter for an Ajax request.
		/// </summary>
		/// <param name="formData">The form data.</param>
		/// <returns></returns>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Pairs a new `Assign` view with the posted form, not this instance, so the presenter
			// writes to and reads from a separate object.
			return new AssignPresenter(new Assign(), formData, true);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Setting a skip message shows that message and hides the assignment inputs; this setter
		/// has no way to undo that.
		/// </summary>
		public string SkipMessage { set { div_skipMessage.InnerHtml = value; div_skipMessage.Visible = true; div_assignItemControls.Visible = false; } }
		public string SubmitButtonText
		{
			set
			{
				// The submit button is found by id, and if it is absent its text is simply left
				// unchanged.
				var button = __actionbox_buttons.GetButtonById("button_submit");
				if (button != null) button.Text = value;
			}
		}
		public string ItemName { set { div_itemName.InnerHtml = value; } }
		/// <summary>
		/// Reads the note from the posted form data by id, not from the textbox's own state.
		/// </summary>
		public string ItemNote { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_note, "textbox_note", false);} }
		/// <summary>
		/// Binding also marks the combo as initially visible, through the same helper and id that
		/// `AssignmentTypeIsVisible` uses.
		/// </summary>
		public OnDemandComboBoxEnumDataSource<AssignmentType> AssignmentTypeDataSource { set { odcb_assignmentType.DataSource = value; odcb_assignmentType.DataBind(); Utility.SetInitialControlVisibility(Controls, "odcb_assignmentType", true); } }
		public bool AssignmentTypeIsVisible { set { Utility.SetInitialControlVisibility(Controls, "odcb_assignmentType", value); } }
		public AssignmentType? AssignmentType
		{
			get
			{
				var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_assignmentType");
				if (val == null || string.IsNullOrEmpty(val.Value)) return null;
				Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStep.AssignmentType result;
				// `Enum.TryParse` accepts member names and numeric strings; text that is neither
				// yields null.
				if (Enum.TryParse(val.Value, out result)) return result;
				return null;
			}
			// Writes the value's `ToString` form, which the getter parses back.
			set { odcb_assignmentType.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false)); }
		}
		public OnDemandComboBox2dDataTableDataSource PacketTemplateDataSource { set { odcb_packetTemplate.DataSource = value; odcb_packetTemplate.DataBind(); Utility.SetInitialControlVisibility(Controls, "odcb_packetTemplate", true); } }
		public bool PacketTemplateIsVisible { set { Utility.SetInitialControlVisibility(Controls, "odcb_packetTemplate", value); } }
		public System.Guid? PacketTemplateId
		{
			get
			{
				var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_packetTemplate");
				if (val == null || string.IsNullOrEmpty(val.Value)) return null;
                // `new Guid` throws `FormatException` on non-GUID text rather than returning null,
                // unlike the enum and int getters.
                return new System.Guid(val.Value);
			}
			set { odcb_packetTemplate.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false)); }
		}
		/// <summary>
		/// Unlike the assignment-type and template sources, this binding does not change
		/// visibility.
		/// </summary>
		public OnDemandComboBox2dDataTableDataSource ApprovalProcessDataSource { set { odcb_approvalProcess.DataSource = value; odcb_approvalProcess.DataBind(); } }
		public System.Guid? ApprovalProcessId
		{
			get
			{
				var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_approvalProcess");
				if (val == null || string.IsNullOrEmpty(val.Value)) return null;
                return new System.Guid(val.Value);
			}
			set { odcb_approvalProcess.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false)); }
		}
		public OnDemandComboBox2dDataTableDataSource PriorityDataSource { set { odcb_priority.DataSource = value; odcb_priority.DataBind();} }
		public int? Priority
		{
			get
			{
				var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_priority");
				if (val == null || string.IsNullOrEmpty(val.Value)) return null;
				int result;
				// For example, "3" gives 3, while "high" fails to parse and gives null.
				if (int.TryParse(val.Value, out result)) return result;
				return null;
			}
			set { odcb_priority.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false)); }
		}
		public OnDemandComboBoxGroupUsersDataSource SingleUserDataSource { set { odcb_singleUser.DataSource = value; odcb_singleUser.DataBind(); } }
		public bool SingleUserIsVisible { set { Utility.SetInitialControlVisibility(Controls, "odcb_singleUser", value); } }
		/// <summary>
		/// Get-only: the chosen user is only read back from the form, never preset by the
		/// presenter.
		/// </summary>
		public System.Guid? SingleUserId
		{
			get
			{
				var val = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_singleUser");
				if (val == null || string.IsNullOrEmpty(val.Value)) return null;
                return new System.Guid(val.Value);
			}
		}
		public string ItemsRemainText { get { return __actionbox_footertext.InnerHtml; } set { __actionbox_footertext.InnerHtml = value; } }
        /// <summary>
        /// Searched recursively because the button may sit inside nested controls; if it is not
        /// found, nothing happens.
        /// </summary>
        public bool AllowAssignAll { set { var btn = Utility.FindControlRecursive(this, "button_assignAll"); if (btn != null) btn.Visible = value; } }
		#endregion
	}
}
