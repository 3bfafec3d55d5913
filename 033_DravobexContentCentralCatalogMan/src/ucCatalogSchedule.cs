/*
 * Holds a display/value pair for data-bound lists and a wizard page that edits a catalog's refresh
 * schedule: interval, time of day and an enable flag. On Load the page binds nine interval items
 * to the combo, selects the one matching ScheduleIntervalInMinutes, and fills the time picker and
 * check box from the catalog. Changing the interval shows or hides the time row and retitles it.
 * CheckContinue writes the choices back as minutes before deferring to the base class, so the
 * minute values 5, 10, 15, 30, 60, 240, 480, 720 and 1440 must stay in step between both methods.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;


namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// Two items are equal when their Values are equal, and the hash also follows Value, so items
    /// differing only in Text or TextSuffix count as the same item in collections and hashed sets.
    /// </summary>
    internal class ListItem : IEquatable<ListItem>
    {
        private string _text;

        /// <summary>
        /// The shown text: the text set, followed by TextSuffix when there is one.
        /// </summary>
        public string Text
        {
            get { return _text + TextSuffix; }
            set { _text = value; }
        }

        /// <summary>
        /// Appended to Text when shown, e.g. a marker on the blank entry of an e-mail field combo;
        /// null shows Text alone.
        /// </summary>
        public string TextSuffix
        {
            get;
            set;
        }

        public object Value
        {
            get;
            set;
        }

        public bool Equals(ListItem other)
        {
            if (other == null)
                return false;

            return this.Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            ListItem item = obj as ListItem;
            if (item == null)
            {
                return false;
            }
            return Equals(item);
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }
    }

    /// <summary>
    /// A wizard page over the NewModifyCatalogData handed to ucCatalogBase; it reads from and
    /// writes to data.CatalogToModify.
    /// </summary>
    internal class ucCatalogSchedule : ucCatalogBase
    {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DateTimePicker timePicker;
		private System.Windows.Forms.ComboBox comboInterval;
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.CheckBox checkEnable;
		private System.ComponentModel.Container components = null;
 
		internal ucCatalogSchedule( NewModifyCatalogData data ): base( data )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogSchedule));
			this.label1 = new System.Windows.Forms.Label();
			this.timePicker = new System.Windows.Forms.DateTimePicker();
			this.label2 = new System.Windows.Forms.Label();
			this.comboInterval = new System.Windows.Forms.ComboBox();
			this.labelTime = new System.Windows.Forms.Label();
			this.checkEnable = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// timePicker
			// 
			resources.ApplyResources(this.timePicker, "timePicker");
			this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timePicker.Name = "timePicker";
			this.timePicker.ShowUpDown = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// comboInterval
			// 
			this.comboInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboInterval, "comboInterval");
			this.comboInterval.Name = "comboInterval";
			this.comboInterval.SelectedIndexChanged += new System.EventHandler(this.comboInterval_SelectedIndexChanged);
			// 
			// labelTime
			// 
			resources.ApplyResources(this.labelTime, "labelTime");
			this.labelTime.Name = "labelTime";
			// 
			// checkEnable
			// 
			this.checkEnable.Checked = true;
			this.checkEnable.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkEnable, "checkEnable");
			this.checkEnable.Name = "checkEnable";
			// 
			// ucCatalogSchedule
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.checkEnable);
			this.Controls.Add(this.comboInterval);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.timePicker);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelTime);
			this.Name = "ucCatalogSchedule";
			resources.ApplyResources(this, "$this");
			this.Tag = "Schedule ";
			this.Load += new System.EventHandler(this.ucCatalogSchedule_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void ucCatalogSchedule_Load(object sender, System.EventArgs e)
		{
			List<ListItem> listItems = new List<ListItem>()
			{
				new ListItem{ Text = LocalizedResources.SR_5Minutes, Value = Time.T_05Minutes },
				new ListItem{ Text = LocalizedResources.SR_10Minutes, Value = Time.T_10Minutes },
				new ListItem{ Text = LocalizedResources.SR_15Minutes, Value = Time.T_15Minutes },
				new ListItem{ Text = LocalizedResources.SR_30Minutes, Value = Time.T_30Minutes },
				new ListItem{ Text = LocalizedResources.SR_1Hour, Value = Time.T_01Hour },
				new ListItem{ Text = LocalizedResources.SR_4Hours, Value = Time.T_04Hours },
				new ListItem{ Text = LocalizedResources.SR_8Hours, Value = Time.T_08Hours },
				new ListItem{ Text = LocalizedResources.SR_12Hours, Value = Time.T_12Hours },
				new ListItem{ Text = LocalizedResources.SR_1Day, Value = Time.T_01Day }
			};

			// DisplayMember and ValueMember are set before DataSource so the binding shows Text
			// and matches SelectedValue against Value from the start, which SetTimeComboValue
			// relies on.
			this.comboInterval.DisplayMember = "Text";
			this.comboInterval.ValueMember = "Value";
			this.comboInterval.DataSource = listItems;
			// Selects one day first as the fallback; the switch below overrides it when the stored
			// minutes match a listed interval.
			SetTimeComboValue(this.comboInterval, Time.T_01Day);

            // A value not in the list, such as 45, falls to default and shows one day, so
            // CheckContinue would then save it back as 1440.
            switch (this.data.CatalogToModify.ScheduleIntervalInMinutes )
            {
                case 5:
                   SetTimeComboValue(this.comboInterval, Time.T_05Minutes);
                    break;
                case 10:
                    SetTimeComboValue(this.comboInterval, Time.T_10Minutes);
                    break;
                case 15:
                    SetTimeComboValue(this.comboInterval, Time.T_15Minutes);
                    break;
                case 30:
                    SetTimeComboValue(this.comboInterval, Time.T_30Minutes);
                    break;
                case 60:
                    SetTimeComboValue(this.comboInterval, Time.T_01Hour);
                    break;
                case 240:
                    SetTimeComboValue(this.comboInterval, Time.T_04Hours);
                    break;
                case 480:
                    SetTimeComboValue(this.comboInterval, Time.T_08Hours);
                    break;
                case 720:
                    SetTimeComboValue(this.comboInterval, Time.T_12Hours);
                    break;
                default:
                    SetTimeComboValue(this.comboInterval, Time.T_01Day);
                    break;
            }
			this.timePicker.Value = data.CatalogToModify.ScheduleTime;
            this.checkEnable.Checked = data.CatalogToModify.ScheduleEnable.Value;

			// Called directly so the time row's visibility and label match the loaded selection
			// even when selecting it raised no SelectedIndexChanged, for instance because the
			// index did not change.
			this.comboInterval_SelectedIndexChanged( sender, new EventArgs() );
			this.comboInterval.Focus();
		}

		private void comboInterval_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Both are shown first and hidden only for sub-hour intervals, so switching from 30
			// minutes to 4 hours brings the time row back.
			this.labelTime.Visible = true;
			this.timePicker.Visible = true;

			Time? time = GetTimeComboValue( this.comboInterval );

            if (time.HasValue)
            {
                switch (time.Value)
                {
                    case Time.T_05Minutes:
                    case Time.T_10Minutes:
                    case Time.T_15Minutes:
                    case Time.T_30Minutes:
                        this.labelTime.Visible = false;
					    this.timePicker.Visible = false;
					    break;
                    // One day gets the UpdateAt text, while 1, 4, 8 and 12 hours fall to default
                    // and get the UpdateInterval text.
                    case Time.T_01Day:
                        this.labelTime.Text = LocalizedResources.SR_ucCatalogSchedule_comboIntervalSelectedIndexChanged_UpdateAt;
					    break;
                    default:
                        this.labelTime.Text = LocalizedResources.SR_ucCatalogSchedule_comboIntervalSelectedIndexChanged_UpdateInterval;
					    break;
                }
            }
            else
            {
                this.labelTime.Text = LocalizedResources.SR_ucCatalogSchedule_comboIntervalSelectedIndexChanged_UpdateInterval;
            }
		}

		/// <summary>
		/// Saves what the page shows into the catalog before asking the base class, so the catalog
		/// is changed even when base.CheckContinue returns false; ScheduleTime takes the picker
		/// value even while the picker is hidden.
		/// </summary>
		internal override bool CheckContinue()
		{
            Time? time = GetTimeComboValue( this.comboInterval );

            if (time.HasValue)
            {
                switch (time.Value)
                {
					case Time.T_05Minutes:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 5;
						break;
					case Time.T_10Minutes:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 10;
						break;
					case Time.T_15Minutes:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 15;
						break;
					case Time.T_30Minutes:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 30;
						break;
					case Time.T_01Hour:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 60;
						break;
					case Time.T_04Hours:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 240;
						break;
					case Time.T_08Hours:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 480;
						break;
					case Time.T_12Hours:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 720;
						break;
					case Time.T_01Day:
                        // One day is stored as 24 * 60 = 1440 minutes, the value that Load's
                        // default branch and the summary page both show as daily.
                        data.CatalogToModify.ScheduleIntervalInMinutes = 24 * 60;
						break;
					default:
                        data.CatalogToModify.ScheduleIntervalInMinutes = 24 * 60;
						break;
				}
			}
            else
            {
                data.CatalogToModify.ScheduleIntervalInMinutes = 24 * 60;
            }

            this.data.CatalogToModify.ScheduleTime = this.timePicker.Value;
			this.data.CatalogToModify.ScheduleEnable = this.checkEnable.Checked;

			return( base.CheckContinue() );
		}
        /// <summary>
        /// Casts the selected ListItem's Value to Time, which works because every item bound in
        /// Load carries a Time value.
        /// </summary>
        private Time? GetTimeComboValue(ComboBox cb)
        {
            var item = (ListItem)cb.SelectedItem;

            Time time = (Time)item.Value;

            return time;
        }

		/// <summary>
		/// Selects the item whose Value equals value and returns true. If value is null, or no item
		/// matches and nothing is left selected, it selects the first item (5 minutes) and returns
		/// false.
		/// </summary>
		private bool SetTimeComboValue( ComboBox cb, Time? value )
		{

            if (value != null)
            {
                cb.SelectedValue = value;
                if (cb.SelectedItem != null)
                    return true;
            }

            cb.SelectedIndex = 0;
            return false;
		}
	}
}
