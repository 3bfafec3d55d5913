/*
 * Pairs a checkbox with a dropdown of fields. The dropdown and its container div are shown and
 * enabled only while the checkbox is checked and ShowDropdown is true. Otherwise they are hidden
 * and disabled, and the selection is cleared. The Checked and ShowDropdown setters and the
 * checkbox's own change event all route through CheckedChangedInternal. The checkbox and dropdown
 * events are re-raised to subscribers as CheckedChanged and SelectedFieldIndexChanged.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsDependsOnField : UserControl
	{
		#region Event Handling
		public event EventHandler CheckedChanged;
		public event EventHandler SelectedFieldIndexChanged;
		#endregion

		#region Event Handlers
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		protected void checkFieldChoicesDependOnField_CheckedChanged(object sender, EventArgs e)
		{
			// Visibility is updated before subscribers are notified, so their handlers see the
			// dropdown already shown or hidden.
			CheckedChangedInternal(checkFieldChoicesDependOnField.Checked);

			if (CheckedChanged != null)
			{
				CheckedChanged(sender, e);
			}
		}

		protected void listFieldChoicesDependsOn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedFieldIndexChanged != null)
			{
				SelectedFieldIndexChanged(sender, e);
			}
		}
		#endregion

		#region Public Properties
		public Boolean Enabled
		{
			get
			{
				return checkFieldChoicesDependOnField.Enabled;
			}
			set
			{
				checkFieldChoicesDependOnField.Enabled = value;
				// The dropdown's enabled state follows the checkbox and ShowDropdown, not the
				// value assigned here.
				listFieldChoicesDependsOn.Enabled = (checkFieldChoicesDependOnField.Checked && ShowDropdown);
			}
		}

		public Boolean Checked
		{
			get
			{
				return checkFieldChoicesDependOnField.Checked;
			}
			set
			{
				checkFieldChoicesDependOnField.Checked = value;
				CheckedChangedInternal(value);
			}
		}

		private void CheckedChangedInternal(Boolean value)
		{
			// For example, when the box is checked but ShowDropdown is false, the dropdown is
			// hidden and disabled, and its selection is cleared by the else branch.
			listFieldChoicesDependsOn.Visible = (value && ShowDropdown);

			if (checkFieldChoicesDependOnField.Checked && ShowDropdown)
			{
				divFieldChoiceDependsOn.Visible = true;
				listFieldChoicesDependsOn.Enabled = true;
			}
			else
			{
				divFieldChoiceDependsOn.Visible = false;
				listFieldChoicesDependsOn.Enabled = false;
				// Clearing the selection keeps a hidden dropdown from reporting a stale choice
				// through SelectedValue.
				listFieldChoicesDependsOn.SelectedValue = null;
			}
		}

		public ListItemCollection Items
		{
			get
			{
				return listFieldChoicesDependsOn.Items;
			}
		}

		public Object FieldDataSource
		{
			get
			{
				return listFieldChoicesDependsOn.DataSource;
			}
			set
			{
				listFieldChoicesDependsOn.DataSource = value;
				// Binding happens on assignment, so Items holds the new list as soon as the setter
				// returns.
				listFieldChoicesDependsOn.DataBind();
			}
		}

		public ListItem SelectedField
		{
			get
			{
				return listFieldChoicesDependsOn.SelectedItem;
			}
		}

		public Int32 SelectedIndex
		{
			get
			{
				return listFieldChoicesDependsOn.SelectedIndex;
			}
			set
			{
				listFieldChoicesDependsOn.SelectedIndex = value;
			}
		}

		public String SelectedValue
		{
			get
			{
				return listFieldChoicesDependsOn.SelectedValue;
			}
			set
			{
				listFieldChoicesDependsOn.SelectedValue = value;
			}
		}

		/// <summary>
		/// Defaults to true, so checking the box reveals the dropdown unless a caller turns this
		/// off.
		/// </summary>
		private bool _showDropdown = true;
		public bool ShowDropdown
		{
			get
			{
				return _showDropdown;
			}
			set
			{
				_showDropdown = value;
				// Reapplies the visibility rules using the checkbox's current state.
				CheckedChangedInternal(checkFieldChoicesDependOnField.Checked);
			}
		}
		#endregion
	}
}
