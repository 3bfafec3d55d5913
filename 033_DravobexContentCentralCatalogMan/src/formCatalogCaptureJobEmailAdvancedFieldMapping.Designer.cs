namespace Dravobex.ContentCentral.CatalogManager
{
	partial class formCatalogCaptureJobEmailAdvancedFieldMapping
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formCatalogCaptureJobEmailAdvancedFieldMapping));
			this.uxRegexesGroupBox = new System.Windows.Forms.GroupBox();
			this.uxMoveDownButton = new System.Windows.Forms.Button();
			this.uxMoveUpButton = new System.Windows.Forms.Button();
			this.uxEditExpression = new System.Windows.Forms.Button();
			this.uxRegexList = new System.Windows.Forms.ListView();
			this.uxMatch = new System.Windows.Forms.ColumnHeader();
			this.uxPerformReplacement = new System.Windows.Forms.ColumnHeader();
			this.uxReplacement = new System.Windows.Forms.ColumnHeader();
			this.uxDescription = new System.Windows.Forms.ColumnHeader();
			this.uxTest = new System.Windows.Forms.ColumnHeader();
			this.uxAddExpression = new System.Windows.Forms.Button();
			this.uxRemoveExpression = new System.Windows.Forms.Button();
			this.uxCancel = new System.Windows.Forms.Button();
			this.uxOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.uxEditExprTest = new System.Windows.Forms.Button();
			this.uxRegexTestList = new System.Windows.Forms.ListView();
			this.uxAllRegexTestInput = new System.Windows.Forms.ColumnHeader();
			this.uxAllRegexTestInputResult = new System.Windows.Forms.ColumnHeader();
			this.uxAllRegexTestDescription = new System.Windows.Forms.ColumnHeader();
			this.uxAddExprTest = new System.Windows.Forms.Button();
			this.uxRemoveExprTest = new System.Windows.Forms.Button();
			this.uxDestCcField = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.uxDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.uxRegexesGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxRegexesGroupBox
			// 
			this.uxRegexesGroupBox.Controls.Add(this.uxMoveDownButton);
			this.uxRegexesGroupBox.Controls.Add(this.uxMoveUpButton);
			this.uxRegexesGroupBox.Controls.Add(this.uxEditExpression);
			this.uxRegexesGroupBox.Controls.Add(this.uxRegexList);
			this.uxRegexesGroupBox.Controls.Add(this.uxAddExpression);
			this.uxRegexesGroupBox.Controls.Add(this.uxRemoveExpression);
			resources.ApplyResources(this.uxRegexesGroupBox, "uxRegexesGroupBox");
			this.uxRegexesGroupBox.Name = "uxRegexesGroupBox";
			this.uxRegexesGroupBox.TabStop = false;
			// 
			// uxMoveDownButton
			// 
			this.uxMoveDownButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxMoveDownButton, "uxMoveDownButton");
			this.uxMoveDownButton.Image = global::Dravobex.ContentCentral.CatalogManager.Properties.Resources.arrow_down;
			this.uxMoveDownButton.Name = "uxMoveDownButton";
			this.uxMoveDownButton.Tag = "";
			this.uxMoveDownButton.UseVisualStyleBackColor = false;
			this.uxMoveDownButton.Click += new System.EventHandler(this.uxMoveDownButton_Click);
			// 
			// uxMoveUpButton
			// 
			this.uxMoveUpButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxMoveUpButton, "uxMoveUpButton");
			this.uxMoveUpButton.Image = global::Dravobex.ContentCentral.CatalogManager.Properties.Resources.arrow_up;
			this.uxMoveUpButton.Name = "uxMoveUpButton";
			this.uxMoveUpButton.Tag = "";
			this.uxMoveUpButton.UseVisualStyleBackColor = false;
			this.uxMoveUpButton.Click += new System.EventHandler(this.uxMoveUpButton_Click);
			// 
			// uxEditExpression
			// 
			this.uxEditExpression.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxEditExpression, "uxEditExpression");
			this.uxEditExpression.Name = "uxEditExpression";
			this.uxEditExpression.Tag = "";
			this.uxEditExpression.UseVisualStyleBackColor = false;
			this.uxEditExpression.Click += new System.EventHandler(this.uxEditExpression_Click);
			// 
			// uxRegexList
			// 
			this.uxRegexList.BackColor = System.Drawing.Color.White;
			this.uxRegexList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.uxRegexList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.uxMatch,
			this.uxPerformReplacement,
			this.uxReplacement,
			this.uxDescription,
			this.uxTest});
			this.uxRegexList.FullRowSelect = true;
			this.uxRegexList.HideSelection = false;
			resources.ApplyResources(this.uxRegexList, "uxRegexList");
			this.uxRegexList.MultiSelect = false;
			this.uxRegexList.Name = "uxRegexList";
			this.uxRegexList.ShowGroups = false;
			this.uxRegexList.ShowItemToolTips = true;
			this.uxRegexList.UseCompatibleStateImageBehavior = false;
			this.uxRegexList.View = System.Windows.Forms.View.Details;
			this.uxRegexList.ItemActivate += new System.EventHandler(this.uxRegexList_ItemActivate);
			// 
			// uxMatch
			// 
			resources.ApplyResources(this.uxMatch, "uxMatch");
			// 
			// uxPerformReplacement
			// 
			resources.ApplyResources(this.uxPerformReplacement, "uxPerformReplacement");
			// 
			// uxReplacement
			// 
			resources.ApplyResources(this.uxReplacement, "uxReplacement");
			// 
			// uxDescription
			// 
			resources.ApplyResources(this.uxDescription, "uxDescription");
			// 
			// uxTest
			// 
			resources.ApplyResources(this.uxTest, "uxTest");
			// 
			// uxAddExpression
			// 
			this.uxAddExpression.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxAddExpression, "uxAddExpression");
			this.uxAddExpression.Name = "uxAddExpression";
			this.uxAddExpression.Tag = "";
			this.uxAddExpression.UseVisualStyleBackColor = false;
			this.uxAddExpression.Click += new System.EventHandler(this.uxAddExpression_Click);
			// 
			// uxRemoveExpression
			// 
			this.uxRemoveExpression.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxRemoveExpression, "uxRemoveExpression");
			this.uxRemoveExpression.Name = "uxRemoveExpression";
			this.uxRemoveExpression.Tag = "";
			this.uxRemoveExpression.UseVisualStyleBackColor = false;
			this.uxRemoveExpression.Click += new System.EventHandler(this.uxRemoveExpression_Click);
			// 
			// uxCancel
			// 
			this.uxCancel.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxCancel, "uxCancel");
			this.uxCancel.Name = "uxCancel";
			this.uxCancel.Tag = "";
			this.uxCancel.UseVisualStyleBackColor = false;
			this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
			// 
			// uxOK
			// 
			this.uxOK.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxOK, "uxOK");
			this.uxOK.Name = "uxOK";
			this.uxOK.Tag = "";
			this.uxOK.UseVisualStyleBackColor = false;
			this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.uxEditExprTest);
			this.groupBox1.Controls.Add(this.uxRegexTestList);
			this.groupBox1.Controls.Add(this.uxAddExprTest);
			this.groupBox1.Controls.Add(this.uxRemoveExprTest);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// uxEditExprTest
			// 
			this.uxEditExprTest.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxEditExprTest, "uxEditExprTest");
			this.uxEditExprTest.Name = "uxEditExprTest";
			this.uxEditExprTest.Tag = "";
			this.uxEditExprTest.UseVisualStyleBackColor = false;
			this.uxEditExprTest.Click += new System.EventHandler(this.uxEditExprTest_Click);
			// 
			// uxRegexTestList
			// 
			this.uxRegexTestList.BackColor = System.Drawing.Color.White;
			this.uxRegexTestList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.uxRegexTestList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.uxAllRegexTestInput,
			this.uxAllRegexTestInputResult,
			this.uxAllRegexTestDescription});
			this.uxRegexTestList.FullRowSelect = true;
			this.uxRegexTestList.HideSelection = false;
			resources.ApplyResources(this.uxRegexTestList, "uxRegexTestList");
			this.uxRegexTestList.MultiSelect = false;
			this.uxRegexTestList.Name = "uxRegexTestList";
			this.uxRegexTestList.ShowGroups = false;
			this.uxRegexTestList.ShowItemToolTips = true;
			this.uxRegexTestList.UseCompatibleStateImageBehavior = false;
			this.uxRegexTestList.View = System.Windows.Forms.View.Details;
			this.uxRegexTestList.ItemActivate += new System.EventHandler(this.uxRegexTestList_ItemActivate);
			// 
			// uxAllRegexTestInput
			// 
			resources.ApplyResources(this.uxAllRegexTestInput, "uxAllRegexTestInput");
			// 
			// uxAllRegexTestInputResult
			// 
			resources.ApplyResources(this.uxAllRegexTestInputResult, "uxAllRegexTestInputResult");
			// 
			// uxAllRegexTestDescription
			// 
			resources.ApplyResources(this.uxAllRegexTestDescription, "uxAllRegexTestDescription");
			// 
			// uxAddExprTest
			// 
			this.uxAddExprTest.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxAddExprTest, "uxAddExprTest");
			this.uxAddExprTest.Name = "uxAddExprTest";
			this.uxAddExprTest.Tag = "";
			this.uxAddExprTest.UseVisualStyleBackColor = false;
			this.uxAddExprTest.Click += new System.EventHandler(this.uxAddExprTest_Click);
			// 
			// uxRemoveExprTest
			// 
			this.uxRemoveExprTest.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.uxRemoveExprTest, "uxRemoveExprTest");
			this.uxRemoveExprTest.Name = "uxRemoveExprTest";
			this.uxRemoveExprTest.Tag = "";
			this.uxRemoveExprTest.UseVisualStyleBackColor = false;
			this.uxRemoveExprTest.Click += new System.EventHandler(this.uxRemoveExprTest_Click);
			// 
			// uxDestCcField
			// 
			this.uxDestCcField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxDestCcField.FormattingEnabled = true;
			resources.ApplyResources(this.uxDestCcField, "uxDestCcField");
			this.uxDestCcField.Name = "uxDestCcField";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// uxDescriptionTextBox
			// 
			resources.ApplyResources(this.uxDescriptionTextBox, "uxDescriptionTextBox");
			this.uxDescriptionTextBox.Name = "uxDescriptionTextBox";
			// 
			// formCatalogCaptureJobEmailAdvancedFieldMapping
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxDescriptionTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.uxDestCcField);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.uxCancel);
			this.Controls.Add(this.uxOK);
			this.Controls.Add(this.uxRegexesGroupBox);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formCatalogCaptureJobEmailAdvancedFieldMapping";
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler(this.formCatalogCaptureJobEmailAdvancedFieldMapping_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.formCatalogCaptureJobEmailAdvancedFieldMapping_KeyDown);
			this.uxRegexesGroupBox.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.GroupBox uxRegexesGroupBox;
		private System.Windows.Forms.Button uxMoveDownButton;
		private System.Windows.Forms.Button uxMoveUpButton;
		private System.Windows.Forms.Button uxEditExpression;
		private System.Windows.Forms.ListView uxRegexList;
		private System.Windows.Forms.ColumnHeader uxMatch;
		private System.Windows.Forms.ColumnHeader uxReplacement;
		private System.Windows.Forms.ColumnHeader uxDescription;
		private System.Windows.Forms.Button uxAddExpression;
		private System.Windows.Forms.Button uxRemoveExpression;
		private System.Windows.Forms.Button uxCancel;
		private System.Windows.Forms.Button uxOK;
		private System.Windows.Forms.ColumnHeader uxTest;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button uxEditExprTest;
		private System.Windows.Forms.ListView uxRegexTestList;
		private System.Windows.Forms.ColumnHeader uxAllRegexTestInput;
		private System.Windows.Forms.ColumnHeader uxAllRegexTestInputResult;
		private System.Windows.Forms.Button uxAddExprTest;
		private System.Windows.Forms.Button uxRemoveExprTest;
		private System.Windows.Forms.ColumnHeader uxAllRegexTestDescription;
		private System.Windows.Forms.ColumnHeader uxPerformReplacement;
		private System.Windows.Forms.ComboBox uxDestCcField;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox uxDescriptionTextBox;
	}
}
