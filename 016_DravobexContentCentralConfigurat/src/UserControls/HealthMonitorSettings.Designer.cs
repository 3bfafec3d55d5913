namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
	partial class HealthMonitorSettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HealthMonitorSettings));
			uxInstructionsLabel = new System.Windows.Forms.Label();
			uxServicesGroupBox = new System.Windows.Forms.GroupBox();
			uxServicesCheckedListBox = new System.Windows.Forms.CheckedListBox();
			uxHelpLabel = new System.Windows.Forms.Label();
			uxServicesGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// uxInstructionsLabel
			// 
			resources.ApplyResources(uxInstructionsLabel, "uxInstructionsLabel");
			uxInstructionsLabel.Name = "uxInstructionsLabel";
			// 
			// uxServicesGroupBox
			// 
			uxServicesGroupBox.Controls.Add(uxServicesCheckedListBox);
			resources.ApplyResources(uxServicesGroupBox, "uxServicesGroupBox");
			uxServicesGroupBox.Name = "uxServicesGroupBox";
			uxServicesGroupBox.TabStop = false;
			// 
			// uxServicesCheckedListBox
			// 
			uxServicesCheckedListBox.CheckOnClick = true;
			uxServicesCheckedListBox.FormattingEnabled = true;
			resources.ApplyResources(uxServicesCheckedListBox, "uxServicesCheckedListBox");
			uxServicesCheckedListBox.Name = "uxServicesCheckedListBox";
			// 
			// uxHelpLabel
			// 
			resources.ApplyResources(uxHelpLabel, "uxHelpLabel");
			uxHelpLabel.ForeColor = System.Drawing.SystemColors.GrayText;
			uxHelpLabel.Name = "uxHelpLabel";
			// 
			// HealthMonitorSettings
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.Transparent;
			Controls.Add(uxHelpLabel);
			Controls.Add(uxServicesGroupBox);
			Controls.Add(uxInstructionsLabel);
			Name = "HealthMonitorSettings";
			uxServicesGroupBox.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label uxInstructionsLabel;
		private System.Windows.Forms.GroupBox uxServicesGroupBox;
		private System.Windows.Forms.CheckedListBox uxServicesCheckedListBox;
		private System.Windows.Forms.Label uxHelpLabel;
	}
}
