/*
 * Edits the list of advanced e-mail field mappings for one capture job. The caller sets existing
 * mappings through SetFieldMappings, shows the dialog, and reads FieldMappings after OK. On Shown
 * the mappings fill the list view, and each row's Tag holds its mapping object. Add and Edit open
 * a separate mapping dialog and write its result into a row, and OK rebuilds FieldMappings from
 * the rows in display order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    public partial class formCatalogCaptureJobEmailAdvancedFieldMappingMain : Form
    {
        private readonly string _emailFieldId;
        /// <summary>
        /// Used to turn a mapping's DestinationDocTypeFieldId into the field name shown in the
        /// first column.
        /// </summary>
        private readonly DocTypeFieldCollection _docTypeFields;

        public formCatalogCaptureJobEmailAdvancedFieldMappingMain(string emailFieldId, DocTypeFieldCollection docTypeFields)
        {
            InitializeComponent();
            _emailFieldId = emailFieldId;
            _docTypeFields = docTypeFields;
            uxFieldMappingList.ListViewItemSorter = new ListViewItemComparer();
        }

        private void formCatalogCaptureJobEmailAdvancedFieldExprMain_Shown(object sender, EventArgs e)
        {
            BuildUIFromCaptureJobAdvancedFieldMapping();
        }

        /// <summary>
        /// Adds two empty sub-items so that indexes 1 and 2 exist before an update writes to them.
        /// </summary>
        private static ListViewItem GetNewListViewItem()
        {
            var newItem = new ListViewItem();
            newItem.SubItems.Add("");
            newItem.SubItems.Add("");
            return newItem;
        }

        private static ListViewItem GetNewRegexTestListViewItem()
        {
            var newItem = new ListViewItem();
            newItem.SubItems.Add("");
            newItem.SubItems.Add("");
            return newItem;
        }

        /// <summary>
        /// Stores the regexes in a new mapping object in the row's Tag, which OK later reads back.
        /// First throws when no document type field has the destination id, so that id must be in
        /// the collection given to the constructor.
        /// </summary>
        private void UpdateListViewItem(ListViewItem item, CaptureJobAdvancedFieldMappingRegexes regexes)
        {
            var docTypeFieldId = regexes.DestinationDocTypeFieldId;
            item.Tag = new CaptureJobAdvancedFieldMapping { Regexes = regexes };
            item.Text = _docTypeFields.Cast<DocTypeField>().First(x => x.Id == docTypeFieldId).Name;
            item.SubItems[1].Text = regexes.Description;
        }

        private static void UpdateRegexTestListViewItem(ListViewItem item, string input, string description)
        {
            item.Text = input;
            item.SubItems[2].Text = description;
        }

        private void uxCancel_Click(object sender, EventArgs e)
        {
            FieldMappings = null;
            DialogResult = DialogResult.Cancel;
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            // An empty list yields null and asks the user to confirm deleting all mappings. No is
            // the default, and answering No keeps the dialog open with FieldMappings already null.
            FieldMappings = BuildCaptureJobAdvancedFieldMappingsFromUI();
            // Check for no regexes override.
            if (FieldMappings == null && MessageBox.Show(this, LocalizedResources.SR_formCatalogCaptureJobEmailAdvancedFieldMappingMain_DeleteAllMappingsWarning, LocalizedResources.SR_Warning,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void uxRegexTestList_ItemActivate(object sender, EventArgs e)
        {
            uxEditMapping.PerformClick();
        }

        private void uxAddMapping_Click(object sender, EventArgs e)
        {
            HandleAddEdit(adding: true, selectedItem: null);
        }

        private void uxEditMapping_Click(object sender, EventArgs e)
        {
            if (uxFieldMappingList.SelectedItems.Count == 0)
            {
                return;
            }
            HandleAddEdit(adding: false, selectedItem: uxFieldMappingList.SelectedItems[0]);
        }

        /// <summary>
        /// The mapping dialog opens empty when adding, or loaded from the selected row's Tag when
        /// editing. A new row is created only after the dialog returns OK, so cancelling an add
        /// leaves the list unchanged, while an edit rewrites the same row.
        /// </summary>
        private void HandleAddEdit(bool adding, ListViewItem selectedItem)
        {
            var form = new formCatalogCaptureJobEmailAdvancedFieldMapping(_docTypeFields);
            if (!adding)
            {
                var mapping = (CaptureJobAdvancedFieldMapping)selectedItem.Tag;
                form.SetFieldMapping(mapping);
            }
            if (form.ShowDialog(this) != DialogResult.OK) { return; }
            if (adding)
            {
                selectedItem = uxFieldMappingList.Items.Add(GetNewListViewItem());
            }
            // We add it here because we want it to not exist in the list when calling ShowDialog.
            UpdateListViewItem(selectedItem, form.FieldMappings.Regexes);
        }

        /// <summary>
        /// Runs on Shown, so SetFieldMappings must be called before the dialog is shown; with
        /// nothing set, the list stays empty.
        /// </summary>
        private void BuildUIFromCaptureJobAdvancedFieldMapping()
        {
            if (FieldMappings == null) { return; }
            var mappings = FieldMappings.Mappings;
            foreach (var field in mappings)
            {
                var item = uxFieldMappingList.Items.Add(GetNewListViewItem());
                UpdateListViewItem(item, field.Regexes);
            }
            uxFieldMappingList.Sort();
        }

        private CaptureJobAdvancedFieldMappings BuildCaptureJobAdvancedFieldMappingsFromUI()
        {
            if (uxFieldMappingList.Items.Count == 0) { return null; }
            var map = new CaptureJobAdvancedFieldMappings();
            map.TypeId = _emailFieldId;
            var list = map.Mappings = new List<CaptureJobAdvancedFieldMapping>();
            foreach (ListViewItem item in uxFieldMappingList.Items)
            {
                list.Add((CaptureJobAdvancedFieldMapping) item.Tag);
            }
            return map;
        }

        public CaptureJobAdvancedFieldMappings FieldMappings { get; private set; }

        /// <summary>
        /// Keeps the result of writing the argument to XML and reading it back, not the argument
        /// itself.
        /// </summary>
        public void SetFieldMappings(CaptureJobAdvancedFieldMappings fieldExprs)
        {
            FieldMappings = CaptureJobAdvancedFieldMappings.FromXml(fieldExprs.ToXml());
        }

        /// <summary>
        /// Sorts rows by field name, then by description. Each key is the row text and the first
        /// sub-item joined by a tab, compared with culture-aware string.Compare, so Subject with
        /// description A comes before Subject with description B.
        /// </summary>
        private class ListViewItemComparer : IComparer, IComparer<ListViewItem>
        {

            public int Compare(ListViewItem x, ListViewItem y)
            {
                return string.Compare(x.Text + "\t" + x.SubItems[1].Text, y.Text + "\t" + y.SubItems[1].Text);
            }

            public int Compare(object x, object y)
            {
                return Compare((ListViewItem)x, (ListViewItem)y);
            }
        }

        private void uxRemoveMapping_Click(object sender, EventArgs e)
        {
            if (uxFieldMappingList.SelectedItems.Count == 0)
            {
                return;
            }
            uxFieldMappingList.SelectedItems[0].Remove();
        }

        private void formCatalogCaptureJobEmailAdvancedFieldMappingMain_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Unlike the Cancel button, Escape leaves FieldMappings as it was; KeyPreview
                    // lets the form see the key first.
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }
}
