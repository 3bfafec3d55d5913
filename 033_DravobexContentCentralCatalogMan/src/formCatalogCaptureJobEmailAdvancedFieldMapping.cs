/*
 * A dialog for editing one advanced field mapping: an ordered list of regular expression steps, a
 * list of test inputs, a destination document-type field and a description. When the form is shown
 * it fills its controls from FieldMappings, so a caller sets that through SetFieldMapping before
 * showing it. OK rebuilds FieldMappings from the controls, and Cancel sets it to null. Each regex
 * row keeps its settings object in the row's Tag. After most edits, every test input is run
 * through the regexes in list order to refresh the result column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using Dravobex.ContentCentral.CatalogManager.Properties;

namespace Dravobex.ContentCentral.CatalogManager
{
	public partial class formCatalogCaptureJobEmailAdvancedFieldMapping : Form
	{
		/// <summary>
		/// Supplies the choices for the destination field combo box; it is read each time the form
		/// is shown.
		/// </summary>
		readonly DocTypeFieldCollection _docTypeFields;

		public formCatalogCaptureJobEmailAdvancedFieldMapping(DocTypeFieldCollection docTypeFields)
		{
			InitializeComponent();

			_docTypeFields = docTypeFields;
		}

		private void formCatalogCaptureJobEmailAdvancedFieldMapping_Shown(object sender, EventArgs e)
		{
			BuildUIFromCaptureJobAdvancedFieldMapping();
		}

		private void uxAddExpression_Click(object sender, EventArgs e)
		{
			HandleAddEdit(true, null);
		}

		private void uxEditExpression_Click(object sender, EventArgs e)
		{
			if (uxRegexList.SelectedItems.Count == 0)
				return;

			var item = uxRegexList.SelectedItems[0];
			HandleAddEdit(false, item);
		}

		/// <summary>
		/// For an add, selectedItem is null and a row is created only after the regex dialog
		/// returns OK, so cancelling leaves the list unchanged. For an edit, the row's Tag is
		/// replaced with a new settings object instead of being changed in place.
		/// </summary>
		private void HandleAddEdit(bool adding, ListViewItem selectedItem)
		{
			var frm = new formCatalogCaptureJobEmailAdvancedFieldMappingRegex();

			if (!adding)
			{
				// We'll populate the new form with the existing settings
				var regexSettings = (CaptureJobAdvancedFieldMappingRegex)selectedItem.Tag;

				frm.Match = regexSettings.Match;
				frm.PerformReplacement = regexSettings.PerformReplacement;
				frm.Replacement = regexSettings.Replacement;
				frm.Description = regexSettings.Description;
				frm.Test = regexSettings.Test;
			}

			if (frm.ShowDialog(this) != DialogResult.OK)
				return;	// Nothing to update

			// Find the item that we'll be updating
			if (adding)
				selectedItem = uxRegexList.Items.Add(GetNewRegexListViewItem());

			UpdateRegexListViewItem(selectedItem, frm.Match, frm.PerformReplacement, frm.Replacement, frm.Description, frm.Test);
			UpdateRegexTestResults();
		}

		/// <summary>
		/// A new ListViewItem already holds one subitem for its Text (the Match column). Adding
		/// four more gives indices 0 to 4, one per column, which UpdateRegexListViewItem writes by
		/// index.
		/// </summary>
		private static ListViewItem GetNewRegexListViewItem()
		{
			var item = new ListViewItem();

			item.SubItems.Add("");		// uxPerformReplacement
			item.SubItems.Add("");		// uxReplacement
			item.SubItems.Add("");		// uxDescription
			item.SubItems.Add("");		// uxTest

			return item;
		}

		/// <summary>
		/// Index 0 is the input (Text), 1 is the computed result written by UpdateRegexTestResults,
		/// and 2 is the description.
		/// </summary>
		private static ListViewItem GetNewRegexTestListViewItem()
		{
			var item = new ListViewItem();

			item.SubItems.Add("");		// Output
			item.SubItems.Add("");		// Description

			return item;
		}

		/// <summary>
		/// The Tag object is what BuildCaptureJobAdvancedFieldMappingFromUI saves and what
		/// UpdateRegexTestResults runs. The visible columns are only a display copy of it.
		/// </summary>
		private static void UpdateRegexListViewItem(ListViewItem item, string match, bool performReplacement, string replacement, string description, string test)
		{
			item.Tag = new CaptureJobAdvancedFieldMappingRegex
						{
							Match = match,
							PerformReplacement = performReplacement,
							Replacement = replacement,
							Description = description,
							Test = test
						};
			item.Text = match;				// Match not added because we use the ListViewItem.Text as the column value
			item.SubItems[1].Text = performReplacement ? LocalizedResources.SR_Yes : LocalizedResources.SR_No;
			item.SubItems[2].Text = replacement;
			item.SubItems[3].Text = description;
			item.SubItems[4].Text = test;
		}

		/// <summary>
		/// Leaves SubItems[1] alone because the result is computed, not entered.
		/// </summary>
		private static void UpdateRegexTestListViewItem(ListViewItem item, string input, string description)
		{
			item.Text = input;
			item.SubItems[2].Text = description;
		}

		private void uxRemoveExpression_Click(object sender, EventArgs e)
		{
			if (uxRegexList.SelectedItems.Count == 0)
				return;

			uxRegexList.SelectedItems[0].Remove();

			UpdateRegexTestResults();
		}

		private void uxMoveUpButton_Click(object sender, EventArgs e)
		{
			if (uxRegexList.SelectedItems.Count == 0)
				return;

			var selectedItem = uxRegexList.SelectedItems[0];

			var currentIndex = selectedItem.Index;
			if (currentIndex == 0)
				return;	// Can't go any higher

			// Removing and reinserting shifts the row by one. For example, the row at index 2 is
			// removed and inserted at 1, ahead of the row that was there.
			selectedItem.Remove();
			uxRegexList.Items.Insert(currentIndex - 1, selectedItem);

			UpdateRegexTestResults();
		}

		private void uxMoveDownButton_Click(object sender, EventArgs e)
		{
			if (uxRegexList.SelectedItems.Count == 0)
				return;

			var selectedItem = uxRegexList.SelectedItems[0];

			var currentIndex = selectedItem.Index;
			if (currentIndex == uxRegexList.Items.Count - 1)
				return;	// Can't go any lower

			// With four rows and the selection at index 1, removal leaves three rows. Inserting at
			// 2 puts the row after the one that had been at index 2.
			selectedItem.Remove();
			uxRegexList.Items.Insert(currentIndex + 1, selectedItem);

			UpdateRegexTestResults();
		}

		private void uxCancel_Click(object sender, EventArgs e)
		{
			// A null FieldMappings tells the caller that nothing was accepted.
			FieldMappings = null;
			DialogResult = DialogResult.Cancel;
		}

		private void uxOK_Click(object sender, EventArgs e)
		{
			// A null result means no destination field is selected. That check runs before the
			// description check.
			FieldMappings = BuildCaptureJobAdvancedFieldMappingFromUI();

			if (FieldMappings == null)
			{
				MessageBox.Show(this, LocalizedResources.SR_formCatalogCaptureJobEmailAdvancedFieldMapping_DestinationCcFieldRequired,
								LocalizedResources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (uxDescriptionTextBox.Text.Length == 0)
			{
				MessageBox.Show(this, LocalizedResources.SR_DescriptionRequired,
								LocalizedResources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			DialogResult = DialogResult.OK;
		}

		private void uxRegexList_ItemActivate(object sender, EventArgs e)
		{
			uxEditExpression.PerformClick();
		}

		private void uxRegexTestList_ItemActivate(object sender, EventArgs e)
		{
			uxEditExprTest.PerformClick();
		}

		private void uxAddExprTest_Click(object sender, EventArgs e)
		{
			string[] result;
			var settings = new PromptOptions[]
								{
									new PromptOptions { LabelText = LocalizedResources.SR_TestValueColon, AllowEmptyText = true, Multiline = true, MaxLength = 1000 },
									new PromptOptions { LabelText = LocalizedResources.SR_DescriptionColon, AllowEmptyText = false }
								};
			// result holds one string per PromptOptions entry, in the same order: the test value
			// first, then the description.
			if (Prompt.ShowDialog(this, LocalizedResources.SR_EnterTestValues, settings, out result) != DialogResult.OK)
				return;

			var newItem = uxRegexTestList.Items.Add(GetNewRegexTestListViewItem());

			UpdateRegexTestListViewItem(newItem, result[0], result[1]);
			UpdateRegexTestResults();
		}

		private void uxEditExprTest_Click(object sender, EventArgs e)
		{
			if (uxRegexTestList.SelectedItems.Count == 0)
				return;

			var item = uxRegexTestList.SelectedItems[0];
			string[] result;

			var settings = new PromptOptions[]
								{
									new PromptOptions { LabelText = LocalizedResources.SR_TestValueColon, StartingValue = item.Text, AllowEmptyText = true, Multiline = true, MaxLength = 1000 },
									new PromptOptions { LabelText = LocalizedResources.SR_DescriptionColon, StartingValue = item.SubItems[2].Text, AllowEmptyText = false }
								};
			if (Prompt.ShowDialog(this, LocalizedResources.SR_EnterTestValues, settings, out result) != DialogResult.OK)
				return;

			UpdateRegexTestListViewItem(item, result[0], result[1]);
			UpdateRegexTestResults();
		}

		/// <summary>
		/// Each test is run as a chain: the output of one regex becomes the input of the next, in
		/// list order. For example, with regexes A then B and input "abc", B receives whatever A
		/// produced. If any step reports it is invalid, the result becomes empty and the later
		/// regexes are skipped.
		/// </summary>
		private void UpdateRegexTestResults()
		{
			// Look at each "input" test and compute the regex results
			foreach (ListViewItem itemRegexTest in uxRegexTestList.Items)
			{
				string input = itemRegexTest.Text;

				// Perform each replacement
				foreach (ListViewItem itemRegex in uxRegexList.Items)
				{
					var regexSettings = (CaptureJobAdvancedFieldMappingRegex)itemRegex.Tag;

					if (!formCatalogCaptureJobEmailAdvancedFieldMappingRegex.IsRegexValid(input, regexSettings.Match, regexSettings.PerformReplacement, regexSettings.Replacement,
																						  out input))
					{
						// This replacement was invalid
						input = "";
						break;
					}
				}

				// With no regexes the loop leaves input unchanged, so this case is cleared instead
				// of echoing the input as a result.
				if (uxRegexList.Items.Count == 0)
					itemRegexTest.SubItems[1].Text = "";	// Clear the result if we don't have any regular expressions to test against
				else
					itemRegexTest.SubItems[1].Text = input;
			}
		}

		/// <summary>
		/// Guid.Empty means there is no stored destination, so no item is matched.
		/// </summary>
		private void PopulateDestCcFieldComboBox(Guid destinationDocTypeFieldId)
		{
			var haveDestinationDocTypeFieldId = destinationDocTypeFieldId != Guid.Empty;
			ListItem selectedItem = null;
			var items = new List<ListItem>();

			foreach (DocTypeField docTypeField in _docTypeFields)
			{
				var item = new ListItem { Text = docTypeField.Name, Value = docTypeField.Id.Value };
				items.Add(item);

				if (haveDestinationDocTypeFieldId)
				{
					if (docTypeField.Id.Value == destinationDocTypeFieldId)
						selectedItem = item;
				}
			}

			var listItems = new BindingList<ListItem>(items);
			uxDestCcField.DisplayMember = "Text";
			uxDestCcField.ValueMember = "Value";
			// Binding a data source makes the combo box select its first item. The code below
			// therefore sets the selection explicitly, so a missing or unmatched field shows as no
			// selection instead of the first field.
			uxDestCcField.DataSource = listItems;

			if (selectedItem == null)
				uxDestCcField.SelectedIndex = -1;
			else
				uxDestCcField.SelectedItem = selectedItem;
		}

		#region Data Binding

		/// <summary>
		/// Runs from the Shown handler. Regex rows are added before tests so that the single
		/// UpdateRegexTestResults call at the end sees both lists complete.
		/// </summary>
		private void BuildUIFromCaptureJobAdvancedFieldMapping()
		{
			if (FieldMappings == null)
			{
				PopulateDestCcFieldComboBox(Guid.Empty);
				return;
			}

			var regexSettings = FieldMappings.Regexes;

			PopulateDestCcFieldComboBox(regexSettings.DestinationDocTypeFieldId);
			uxDescriptionTextBox.Text = regexSettings.Description;

			// Add the regular expression strings
			foreach (CaptureJobAdvancedFieldMappingRegex regexInfo in regexSettings.Regexes)
			{
				var item = uxRegexList.Items.Add(GetNewRegexListViewItem());
				UpdateRegexListViewItem(item, regexInfo.Match, regexInfo.PerformReplacement, regexInfo.Replacement, regexInfo.Description, regexInfo.Test);
			}

			// Add the test strings
			foreach (CaptureJobAdvancedFieldMappingRegexTest testInfo in regexSettings.Tests)
			{
				var item = uxRegexTestList.Items.Add(GetNewRegexTestListViewItem());
				UpdateRegexTestListViewItem(item, testInfo.Input, testInfo.Description);
			}

			UpdateRegexTestResults();
		}

		private CaptureJobAdvancedFieldMapping BuildCaptureJobAdvancedFieldMappingFromUI()
		{
			if (uxDestCcField.SelectedItem == null)
				return null;

			var fieldMappings = new CaptureJobAdvancedFieldMapping();

			var regexSettings = fieldMappings.Regexes = new CaptureJobAdvancedFieldMappingRegexes();

			// The combo box is bound to ListItem objects, so the selected item's Value holds the
			// Guid set in PopulateDestCcFieldComboBox.
			regexSettings.DestinationDocTypeFieldId = (Guid)((ListItem)uxDestCcField.SelectedItem).Value;
			regexSettings.Description = uxDescriptionTextBox.Text;

			// Build the regular expression strings
			regexSettings.Regexes = new List<CaptureJobAdvancedFieldMappingRegex>();
			// The Tag objects are added as they are, in the row order the user arranged, which
			// sets the order in which the regexes are applied.
			foreach (ListViewItem item in uxRegexList.Items)
				regexSettings.Regexes.Add((CaptureJobAdvancedFieldMappingRegex)item.Tag);

			// Build the test strings
			regexSettings.Tests = new List<CaptureJobAdvancedFieldMappingRegexTest>();
			foreach (ListViewItem item in uxRegexTestList.Items)
			{
				var testSettings = new CaptureJobAdvancedFieldMappingRegexTest
										{
											Input = item.Text,
											Description = item.SubItems[2].Text
										};

				regexSettings.Tests.Add(testSettings);
			}

			return fieldMappings;
		}

		#endregion

		public CaptureJobAdvancedFieldMapping FieldMappings { get; private set; }

		public void SetFieldMapping(CaptureJobAdvancedFieldMapping fieldMappings)
		{
			// Converting to XML and back means the form keeps the parsed object rather than the
			// caller's reference.
			FieldMappings = CaptureJobAdvancedFieldMapping.FromXml(fieldMappings.ToXml());
		}

		private void uxRemoveExprTest_Click(object sender, EventArgs e)
		{
			if (uxRegexTestList.SelectedItems.Count == 0)
				return;

			uxRegexTestList.SelectedItems[0].Remove();
		}

		private void formCatalogCaptureJobEmailAdvancedFieldMapping_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape closes the dialog with Cancel, as the Cancel button does, but leaves
			// FieldMappings as it is.
			if (e.KeyCode == Keys.Escape)
				DialogResult = DialogResult.Cancel;
		}
	}
}
