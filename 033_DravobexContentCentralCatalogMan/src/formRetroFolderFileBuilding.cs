/*
 * Runs the folder and file building pass over one or more catalogs on a background thread and
 * shows its progress. The constructors fill the shared catalog list, Load starts RetroFafWorker,
 * and DoWork copies that list, loads each catalog, hands it to RetroFolderFileBuildingProcessor
 * and appends a summary for each result. The processor's callback feeds ReportProgress, so
 * ProgressChanged redraws both bars and the step text on the UI thread. The button text doubles as
 * the running flag: while it reads Cancel, closing is refused, and RunWorkerCompleted switches it
 * to OK and picks the DialogResult from error, cancel or success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.RetroFolderFileBuilding;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    public partial class formRetroFolderFileBuilding : Form
    {
        /// <summary>
        /// Guards the catalog list, the results and the processed count, which the worker thread
        /// writes and ProgressChanged reads on the UI thread.
        /// </summary>
        private readonly object _locker = new object();
        private List<Guid> _catalogsToProcess = new List<Guid>();
        /// <summary>
        /// Collects each non-null Result the processor hands back, at most one per catalog.
        /// </summary>
        private List<Result> _results = new List<Result>();
        /// <summary>
        /// Number of catalogs whose pass has ended, whether it succeeded or threw; it sets the
        /// completed share of the overall bar.
        /// </summary>
        private int _catalogsProcessed = 0;

        /// <summary>
        /// Just creating a blank instance is not allowed.
        /// </summary>
        private formRetroFolderFileBuilding()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Allows the user to specify a single catalog ID to process.
        /// </summary>
        public formRetroFolderFileBuilding(Guid catalogId)
        {
            InitializeComponent();

            lock (_locker) {
                // The list then holds exactly one ID, so the overall bar gives the whole 100
                // percent to this catalog.
                _catalogsToProcess.Add(catalogId);
            }
        }

        /// <summary>
        /// Allows the user to specify a list of catalogs to process.
        /// </summary>
        public formRetroFolderFileBuilding(List<Guid> catalogIds)
        {
            InitializeComponent();

            lock (_locker) {
                // The caller's list object itself is kept, not a copy; DoWork takes a snapshot of
                // it under the lock. An empty list makes DoWork finish at once and the run report
                // completion.
                _catalogsToProcess = catalogIds;
            }
        }

        #region Form functions

        private void formRetroFolderFileBuilding_Load(object sender, EventArgs e)
        {
            uxStatus.Text = "";
            uxCatalogProgressLabel.Text = "";
            uxSummary.Clear();
            // The button reading Cancel is what OnFormClosing and uxOkCancel_Click treat as work
            // in progress, so it is set before the worker starts.
            uxOkCancel.Text = LocalizedResources.SR_Cancel;

            // Processing begins as soon as the form is shown, with no further input.
            RetroFafWorker.RunWorkerAsync();
        }

        private void uxOkCancel_Click(object sender, EventArgs e)
        {
            // The Enabled check ignores further clicks once a cancel has been requested and the
            // worker is still finishing.
            if (uxOkCancel.Text == LocalizedResources.SR_Cancel &&
                uxOkCancel.Enabled) {
                string msg = LocalizedResources.SR_formRetroFolderFileBuilding_uxOkCancelClick_ProcessingWillEnd +
                             Environment.NewLine + Environment.NewLine;

                msg += LocalizedResources.SR_ConfirmCancel;
                // Button2 makes No the default, so pressing Enter does not stop the run.
                DialogResult answer = MessageBox.Show(this, msg,
                                                      LocalizedResources.SR_ConfirmCancelTitle,
                                                      MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Question,
                                                      MessageBoxDefaultButton.Button2);
                if (answer != DialogResult.Yes) {
                    return;
                }

                // Form can be closed after the RetroFafWorker actually terminates.
                RetroFafWorker.CancelAsync();

                // Disable the cancel button so the user can't cancel until the doWork process terminates.
                uxOkCancel.Enabled = false;
            }
            else {
                // Just close the form.
                Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Keep user from closing form if uxOkCancel.Text indicates processing is in progress.
            if (uxOkCancel.Text == LocalizedResources.SR_Cancel) {
                // Closing by any route, the title bar included, is refused while work runs; the
                // user must cancel and wait for RunWorkerCompleted to turn the button to OK.
                e.Cancel = true;
            }
            // The button's DialogResult is set in RunWorkerCompleted to Abort, Cancel or OK, so
            // whoever showed the form learns how the run ended.
            DialogResult = uxOkCancel.DialogResult;

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Thread safe method to update the progress summary text box.
        /// </summary>
        private void UpdateSummary(string text)
        {
            // Called from the worker thread; BeginInvoke posts the same call to the UI thread
            // without waiting, and there InvokeRequired is false so the text is appended.
            if (uxSummary.InvokeRequired) {
                uxSummary.BeginInvoke((MethodInvoker)(delegate { UpdateSummary(text); }));
                return;
            }

            // Make the update.
            uxSummary.AppendText(text);
        }

        /// <summary>
        /// Thread safe method to update the current catalog progress label.
        /// </summary>
        private void UpdateCatalogProgressLabel(string text)
        {
            // Same marshalling as UpdateSummary; the worker carries on without waiting for the
            // label to change.
            if (uxCatalogProgressLabel.InvokeRequired) {
                uxCatalogProgressLabel.BeginInvoke((MethodInvoker)(delegate { UpdateCatalogProgressLabel(text); }));
                return;
            }

            // Make the update.
            uxCatalogProgressLabel.Text = text;
        }

        #endregion Form functions

        #region BackgroundWorker functions

        private void RetroFafWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;

            // Each ProgressInfo from the processor travels as the user state of ReportProgress,
            // which ProgressChanged casts back; its PercentComplete covers only the current
            // catalog.
            var processor = new RetroFolderFileBuildingProcessor(delegate (ProgressInfo pi)
                                                          {
                                                              bw.ReportProgress(pi.PercentComplete, pi);
                                                          });

            // Get the list of catalogs to process.
            List<Guid> localList;
            lock (_locker) {
                // The loop works on a copy so it never enumerates the shared list itself.
                localList = new List<Guid>(_catalogsToProcess);
            }

            foreach (Guid catalogId in localList) {
                // See if a cancel was issued by the user.
                if (bw.CancellationPending) {
                    // Cancellation is checked only before each catalog starts, so a catalog
                    // already in progress runs to its end; e.Cancel makes RunWorkerCompleted see
                    // Cancelled.
                    e.Cancel = true;
                    return;
                }

                Result result = null;
                string catalogName = "";
                // There is no catch: an exception still runs the finally bookkeeping, then leaves
                // DoWork, ends the loop and reaches RunWorkerCompleted as e.Error.
                try {
                    var catalog = new Catalog();
                    catalog.LoadByPrimaryKey(catalogId);
                    catalogName = catalog.Name;

                    UpdateCatalogProgressLabel(String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_Catalog,
                                                             catalogName));

                    // Make the pass to create the required folder and file builder information for this catalog
                    processor.Process(catalogId, out result);
                }
                finally {
                    // Update results and status info.
                    lock (_locker) {
                        // result stays null when the pass threw before producing one, so nothing
                        // is recorded or summarized for that catalog.
                        if (result != null) {
                            _results.Add(result);
                        }
                        // Counted even on failure, so the overall bar's completed part moves past
                        // this catalog.
                        _catalogsProcessed++;
                    }

                    if (result != null) {
                        // Each block repeats the catalog line, lists the three log file paths and
                        // the error count, and ends with a blank line separating catalogs.
                        string summary = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_Catalog,
                                                       catalogName);
                        summary += Environment.NewLine;
                        summary += String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_TempRenameLogFile
                                               , result.RenameToTempLogFilePath);
                        summary += Environment.NewLine;
                        summary += String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_FinalRenameLogFile
                                               , result.RenameToFinalLogFilePath);
                        summary += Environment.NewLine;
                        summary += String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_ErrorLogFile
                                               , result.ErrorLogFilePath);
                        summary += Environment.NewLine;
                        // Adds the failures of both rename phases; N0 groups digits with no
                        // decimals, so 1200 plus 34 shows as 1,234 under an en-US culture.
                        summary += String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerDoWork_Errors
                                               , (result.RenameToTempFailed + result.RenameToFinalFailed).ToString("N0"));
                        summary += Environment.NewLine;
                        summary += Environment.NewLine;

                        UpdateSummary(summary);
                    }
                }
            }
        }

        private void RetroFafWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The user state is the ProgressInfo passed by the processor callback in DoWork.
            var pi = e.UserState as ProgressInfo;
            int overallProgress = 0;

            lock (_locker) {
                // Determine progress of overall process.
                var catalogPartOfProgressBar = (float)100 / _catalogsToProcess.Count;
                // Adding 0.5 before truncating rounds to nearest: with 4 catalogs the slice is 25,
                // and 1 done plus 50 percent of the next gives 25 + 12.5 + 0.5 = 38.0, so 38; with
                // 3 catalogs, 2 done and 40 percent gives 66.67 + 13.33 + 0.5 = 80.5, so 80.
                overallProgress = (int)((catalogPartOfProgressBar * _catalogsProcessed) + 
                                        (catalogPartOfProgressBar * pi.PercentComplete / 100f) + 0.5f);
            }

            // ProgressChanged runs on the UI thread, so the bars are set directly without
            // invoking.
            uxCatalogProgress.Value = pi.PercentComplete;
            uxOverallProgress.Value = overallProgress;

            // Every step message shows the processor's total step count next to its own wording.
            string totalSteps = pi.TotalSteps.ToString();
            switch (pi.CurrentStep)
            {
                // None clears the status; a step value not listed here leaves the previous text in
                // place.
                case RetroFolderFileBuildingStep.None:
                    uxStatus.Text = "";
                    break;

                case RetroFolderFileBuildingStep.ClearRetroTable:
                    uxStatus.Text = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerProgressChanged_Step1Preparing,
                                                  totalSteps);
                    break;

                case RetroFolderFileBuildingStep.FillRetroTable:
                    uxStatus.Text = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerProgressChanged_Step2DeterminingNames,
                                                  totalSteps);
                    break;

                case RetroFolderFileBuildingStep.TempRename:
                    uxStatus.Text = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerProgressChanged_Step3RenamingToTemp,
                                                  totalSteps);
                    break;

                case RetroFolderFileBuildingStep.FinalRename:
                    uxStatus.Text = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerProgressChanged_Step4RenamingToNew,
                                                  totalSteps);
                    break;

                case RetroFolderFileBuildingStep.UpdateCatalog:
                    uxStatus.Text = String.Format(LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerProgressChanged_Step5UpdateCatalog,
                                                  totalSteps);
                    break;
            }
        }

        private void RetroFafWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String message;

            // Turning the button back to OK is what lets OnFormClosing allow the form to close.
            uxOkCancel.Text = LocalizedResources.SR_OK;
            uxOkCancel.Enabled = true;
            uxStatus.Text = LocalizedResources.SR_Finished;

            // An exception from DoWork, such as a failed catalog load or pass, ends with Abort and
            // its message, or a stock text when the message is empty.
            if (e.Error != null) {
                uxOkCancel.DialogResult = DialogResult.Abort;
                message = (e.Error.Message.Length > 0 ? e.Error.Message : LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerRunWorkerCompleted_ErrorOccurred);
                MessageBox.Show(this, message, LocalizedResources.SR_Error, MessageBoxButtons.OK);
            }
            else if (e.Cancelled) {
                // Reached when DoWork set e.Cancel after the user confirmed cancelling.
                uxOkCancel.DialogResult = DialogResult.Cancel;
                message = LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerRunWorkerCompleted_RefileCancelled;
                MessageBox.Show(this, message, LocalizedResources.SR_Cancelled, MessageBoxButtons.OK);
            }
            else {
                // Only success fills both bars, because the last report can stop below 100 and the
                // rounding in ProgressChanged can leave the overall bar short.
                uxOkCancel.DialogResult = DialogResult.OK;
                message = LocalizedResources.SR_formRetroFolderFileBuilding_RetroFafWorkerRunWorkerCompleted_RefileComplete;

                // Update progress bars to show completed.
                uxCatalogProgress.Value = uxCatalogProgress.Maximum;
                uxOverallProgress.Value = uxOverallProgress.Maximum;

                MessageBox.Show(this, message, LocalizedResources.SR_Finished, MessageBoxButtons.OK);
            }
        }

        #endregion BackgroundWorker functions

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components; the child controls are released by
            // base.Dispose.
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
