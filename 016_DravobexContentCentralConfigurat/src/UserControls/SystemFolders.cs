/*
 * A settings page for eleven system folder paths, each shown in a text box with a Browse button.
 * ShowControl first runs Program.TestSqlSchema and, only if that passes, fills the boxes from the
 * properties of a new FolderSettings object. Each browse handler prepares the one shared dialog
 * through SetFolderBrowserDialog, shows it, and copies the chosen path back only when the user
 * presses OK. ApplyClicked checks that no box is blank and that no folder equals or lies inside
 * another. Only when both checks pass does it save the trimmed values through SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using IO = System.IO;
using FolderSettings = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    public partial class SystemFolders : UserControl, IContentUserControl
    {
        #region Member Variables

        /// <summary>
        /// One dialog instance is reused by every browse handler, so it keeps state between uses;
        /// SetFolderBrowserDialog must be called before each ShowDialog to prepare it again.
        /// </summary>
        private FolderBrowserDialog _fbd = new FolderBrowserDialog();

        #endregion
        #region Constructor

        public SystemFolders()
        {
            // Creates the text boxes and buttons and wires each button's Click to its handler
            // below, so this must run before any handler or ShowControl touches a control.
            InitializeComponent();
        }

        #endregion
        #region Event Handler Implementations

        /// <summary>
        /// All eleven browse handlers follow the same steps: start the dialog at the box's current
        /// text with a folder-specific prompt, then write the selection back only on OK, so Cancel
        /// leaves the box unchanged.
        /// </summary>
        private void uxDocumentBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxDocumentFolder.Text,
                LocalizedResources.SR_SystemFolders_uxDocumentBrowseClick_DocumentFolder);

            // Passing this makes the control the dialog's owner, so the dialog is modal over the
            // window that contains this page.
            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxDocumentFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxIncomingBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxIncomingFolder.Text,
                LocalizedResources.SR_SystemFolders_uxIncomingBrowseClick_CaptureFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxIncomingFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxCodingQueueBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxCodingQueueFolder.Text,
                LocalizedResources.SR_SystemFolders_uxCodingQueueBrowseClick_CodingFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxCodingQueueFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxDeletedContentBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxDeletedContentFolder.Text,
                LocalizedResources.SR_SystemFolders_uxDeletedContentBrowseClick_DeletedContentFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxDeletedContentFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxIndexBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxIndexFolder.Text,
                LocalizedResources.SR_SystemFolders_uxIndexBrowseClick_IndexFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxIndexFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxUnprocessedBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxUnprocessedFolder.Text,
                LocalizedResources.SR_SystemFolders_uxUnprocessedBrowseClick_UnprocessedFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxUnprocessedFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxReportsBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxReportsFolder.Text,
                LocalizedResources.SR_SystemFolders_uxReportsBrowseClick_ReportsFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxReportsFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxThumbnailsBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxThumbnailsFolder.Text,
                LocalizedResources.SR_SystemFolders_uxThumbnailsBrowseClick_ThumbnailsFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxThumbnailsFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxCaptureFormTemplatesBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxCaptureFormTemplatesFolder.Text,
                LocalizedResources.SR_SystemFolders_uxCaptureFormTemplatesBrowseClick_CaptureFormTemplatesFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxCaptureFormTemplatesFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxWorkflowExportBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxWorkflowExportFolder.Text,
                LocalizedResources.SR_SystemFolders_uxWorkflowExportBrowseClick_WorkflowExportFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxWorkflowExportFolder.Text = _fbd.SelectedPath;
            }
        }
        private void uxDocumentSecondaryBrowse_Click
            (object sender, EventArgs e)
        {
            SetFolderBrowserDialog(uxDocumentSecondaryFolder.Text,
                LocalizedResources.SR_SystemFolders_uxDocumentSecondaryBrowseClick_DocumentSecondaryFolder);

            if (_fbd.ShowDialog(this) == DialogResult.OK)
            {
                uxDocumentSecondaryFolder.Text = _fbd.SelectedPath;
            }
        }
        /// <summary>
        /// Handles the Scroll event that InitializeComponent wires up; the control's BackColor is
        /// set to Transparent there.
        /// </summary>
        private void SystemFolders_Scroll
            (object sender, ScrollEventArgs e)
        {
            // Passing false repaints this control's own surface but not its child controls.
            Invalidate(false);
        }

        #endregion
        #region Private Method Implementations

        /// <summary>
        /// Prepares the shared dialog for one browse: the given path becomes the folder it opens on
        /// and the description becomes its prompt text.
        /// </summary>
        private void SetFolderBrowserDialog
            (string selectedPath, string description)
        {
            // Reset returns every dialog property to its default first, so nothing from an earlier
            // browse, such as a RootFolder, carries into this one.
            _fbd.Reset();
            _fbd.Description = description;
            _fbd.SelectedPath = selectedPath;
            // Lets the user create a folder that does not exist yet from inside the dialog.
            _fbd.ShowNewFolderButton = true;
        }

        #endregion
        #region IContentUserControl Members

        /// <summary>
        /// Heading text for this page, given to the host through IContentUserControl.
        /// </summary>
        public string BannerText
        {
            get
            {
                return LocalizedResources.SR_SystemFolders_BannerText_Folders;
            }
        }

        /// <summary>
        /// Returns true, telling the host through IContentUserControl that this page uses Apply,
        /// which calls ApplyClicked.
        /// </summary>
        public bool ShowApply
        {
            get { return true; }
        }

        public bool ReloadDataOnShow
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false without touching any text box when the schema test fails. Otherwise it
        /// loads every box and returns true.
        /// </summary>
        public bool ShowControl()
        {
            // Test the SQL schema to verify it exists and is valid
            //
            if (!Program.TestSqlSchema())
            {
                return false;
            }

            // The values shown are whatever this freshly constructed object's properties return;
            // nothing here reads the text boxes.
            FolderSettings systemFolders = new FolderSettings();

            uxDocumentFolder.Text =
                systemFolders.Documents;
            uxIncomingFolder.Text =
                systemFolders.Incoming;
            // The names differ between the two sides: the coding queue box maps to PostScanQueue,
            // and the unprocessed box below maps to Unprocessable. ApplyClicked uses the same
            // pairing when saving.
            uxCodingQueueFolder.Text =
                systemFolders.PostScanQueue;
            uxDeletedContentFolder.Text =
                systemFolders.DeletedContent;
            uxIndexFolder.Text =
                systemFolders.Indexes;
            uxUnprocessedFolder.Text =
                systemFolders.Unprocessable;
            uxReportsFolder.Text =
                systemFolders.Reports;
            uxThumbnailsFolder.Text =
                systemFolders.Thumbnails;
            uxCaptureFormTemplatesFolder.Text =
                systemFolders.CaptureFormTemplates;
            uxWorkflowExportFolder.Text =
                systemFolders.WorkflowExport;
            uxDocumentSecondaryFolder.Text =
                systemFolders.DocumentSecondary;

            return true;
        }

        /// <summary>
        /// Returns false and shows a warning when validation fails, saving nothing. Returns true
        /// only after the new values have been handed to SaveSettings.
        /// </summary>
        public bool ApplyClicked()
        {
            // Blank-field texts are appended one after another, so a single warning lists every
            // empty folder at once; for example, with two empty boxes the message holds both
            // strings.
            string message = "";
            // Trimming first means a box holding only spaces counts as blank.
            if (uxDocumentFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_DocumentFolderBlank;
            }

            if (uxIncomingFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_CaptureFolderBlank;
            }
            if (uxCodingQueueFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_CodingFolderBlank;
            }
            if (uxDeletedContentFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_DeletedContentFolderBlank;
            }
            if (uxIndexFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_IndexFolderBlank;
            }
            if (uxUnprocessedFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_UnprocessedFolderBlank;
            }
            if (uxReportsFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_ReportsFolderBlank;
            }
            if (uxThumbnailsFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_ThumbnailsFolderBlank;
            }
            if (uxCaptureFormTemplatesFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_CaptureFormTemplatesFolderBlank;
            }
            if (uxWorkflowExportFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_WorkflowExportFolderBlank;
            }
            if (uxDocumentSecondaryFolder.Text.Trim().Length < 1)
            {
                message +=
                    LocalizedResources.SR_SystemFolders_ApplyClicked_DocumentSecondaryFolderBlank;
            }

            // The nesting check runs only when no box is blank, because Path.GetFullPath throws on
            // an empty string.
            if (message.Length == 0)
            {
                List<string> folders = new List<string>();
                // GetFullPath makes every entry absolute and resolves segments such as "..", so
                // "C:\a\..\b" and "C:\b" compare as the same folder.
                folders.Add(IO.Path.GetFullPath(uxDocumentFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxIncomingFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxCodingQueueFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxDeletedContentFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxIndexFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxUnprocessedFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxReportsFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxThumbnailsFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxCaptureFormTemplatesFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxWorkflowExportFolder.Text));
                folders.Add(IO.Path.GetFullPath(uxDocumentSecondaryFolder.Text));

                // Checks each unordered pair once, since otherIndex starts after index; with
                // eleven folders that is 55 comparisons.
                for (int index = 0; index < folders.Count; index++)
                {
                    for (int otherIndex = index + 1; otherIndex < folders.Count; otherIndex++)
                    {
                        string folder1 = folders[index];
                        string folder2 = folders[otherIndex];

                        // Adding a trailing separator makes the prefix test match only at folder
                        // boundaries. For example, "C:\Docs" and "C:\Docs2" become "C:\Docs\" and
                        // "C:\Docs2\", which do not match, while "C:\Docs\Sub\" starts with
                        // "C:\Docs\" and does. Two identical folders also match.
                        string checkPath1 = folder1 +
                            (folder1.EndsWith(
                                IO.Path.DirectorySeparatorChar.ToString()) ?
                                "" : IO.Path.DirectorySeparatorChar.ToString());
                        string checkPath2 = folder2 +
                            (folder2.EndsWith(
                                IO.Path.DirectorySeparatorChar.ToString()) ?
                                "" : IO.Path.DirectorySeparatorChar.ToString());

                        // Testing both directions means the order of the list does not matter. The
                        // comparison ignores case, so "C:\DOCS" and "c:\docs" count as the same
                        // folder.
                        if (checkPath1.StartsWith(checkPath2,
                            StringComparison.InvariantCultureIgnoreCase) ||
                            checkPath2.StartsWith(checkPath1,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Replaces the message rather than appending to it, so only one
                            // nesting warning is shown. The break leaves only the inner loop; the
                            // outer loop goes on and may set the same text again.
                            message =
                                LocalizedResources.SR_SystemFolders_ApplyClicked_NoSubFolders;
                            break;
                        }
                    }
                }
            }

            // Any message, whether about blank boxes or nested folders, blocks the save.
            if (message.Length > 0)
            {
                MessageBox.Show(this, message,
                    LocalizedResources.SR_Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Save all new settings
            //
            new FolderSettings()
            {
                // Each box is trimmed before saving, and all eleven values go to SaveSettings
                // together on a single new object.
                Documents = uxDocumentFolder.Text.Trim(),
                Incoming = uxIncomingFolder.Text.Trim(),
                PostScanQueue = uxCodingQueueFolder.Text.Trim(),
                DeletedContent = uxDeletedContentFolder.Text.Trim(),
                Indexes = uxIndexFolder.Text.Trim(),
                Unprocessable = uxUnprocessedFolder.Text.Trim(),
                Reports = uxReportsFolder.Text.Trim(),
                Thumbnails = uxThumbnailsFolder.Text.Trim(),
                CaptureFormTemplates = uxCaptureFormTemplatesFolder.Text.Trim(),
                WorkflowExport = uxWorkflowExportFolder.Text.Trim(),
                DocumentSecondary = uxDocumentSecondaryFolder.Text.Trim()
            }.SaveSettings();

            return true;
        }

        /// <summary>
        /// Nothing is undone here; the text boxes keep whatever the user typed.
        /// </summary>
        public void CancelClicked()
        { }

        #endregion        
    }
}
