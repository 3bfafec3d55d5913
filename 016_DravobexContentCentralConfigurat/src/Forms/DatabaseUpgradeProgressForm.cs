/*
 * The schema update runs on a thread-pool task that starts when the form is first shown, and
 * OnFormClosing refuses to close the form until that task returns. RunUpgrade drives the guard in
 * a fixed order: Prepare, then UpdateDatabaseSchema and ReassertQuiescence, then
 * RestoreAfterSuccessfulUpgrade only after a successful result. Each failure stores a message in
 * ErrorMessage and returns false. Report and ShowProgress are called from the worker and hand
 * their control updates to the UI thread with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.ConfigurationManager.Forms
{
    /// <summary>
    /// Runs the schema upgrade of the given database and shows its progress. The Content Central
    /// services are stopped and locked out (DatabaseUpgradeServiceGuard) for the whole update.
    /// The dialog closes with OK only when the update succeeded; otherwise ErrorMessage says why.
    /// </summary>
    public class DatabaseUpgradeProgressForm : Form
    {
        private readonly DB _db;
        /// <summary>
        /// Set and cleared on the UI thread around the awaited task; OnFormClosing reads it.
        /// </summary>
        private bool _running;

        private Label uxVersion;
        private Label uxStep;
        private ProgressBar uxStepProgress;
        private Label uxPhase;
        private ProgressBar uxItemProgress;
        private Label uxItem;
        private Label uxActivity;
        private TextBox uxLog;
        private Button uxClose;

        public DatabaseUpgradeProgressForm(DB db, int sqlVersion, int appVersion)
        {
            if (db == null) throw new ArgumentNullException("db");
            _db = db;
            InitializeComponent();
            // Placeholder until the first progress report, when ShowProgress replaces it with
            // state.VersionText.
            uxVersion.Text = string.Format(CultureInfo.CurrentCulture, "Version {0}  →  {1}", sqlVersion, appVersion);
        }

        /// <summary>
        /// Why the update did not complete; empty after a successful update.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            _running = true;
            // Task.Run leaves the UI thread free to process the queued BeginInvoke updates; the
            // await resumes on the UI thread, so the code after it touches controls directly.
            bool succeeded = await Task.Run(() => RunUpgrade());
            _running = false;

            if (succeeded)
            {
                // _running is already false here, so OnFormClosing lets this DialogResult close
                // the dialog.
                DialogResult = DialogResult.OK;
                return;
            }
            // The failure stays on screen until the operator closes it.
            uxPhase.Text = "The database update did not complete.";
            uxItem.Text = ErrorMessage;
            // Switches away from Marquee so the bar stops animating once the failure is shown.
            uxItemProgress.Style = ProgressBarStyle.Continuous;
            uxClose.Enabled = true;
        }

        /// <summary>
        /// The update cannot be interrupted, so the dialog cannot be closed while it runs.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_running)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        private bool RunUpgrade()
        {
            var guard = new DatabaseUpgradeServiceGuard();
            try
            {
                guard.Prepare(Report);
            }
            catch (Exception ex)
            {
                // A guard that could not quiesce the services hands back the modes it recorded for
                // this attempt; the update does not start.
                try { guard.RollBackBeforeUpgrade(Report); }
                catch (Exception rollbackEx) { Report(rollbackEx.Message); }
                ErrorMessage = DatabaseUpgradeDiagnosticSanitizer.CreateOperatorMessage(ex);
                return false;
            }

            DB.SchemaUpdateResult result;
            try
            {
                // The callback may run off the UI thread, which is why ShowProgress marshals its
                // changes.
                result = _db.UpdateDatabaseSchema(ShowProgress);
                // Anything that started a service during the update is stopped again and fails it.
                guard.ReassertQuiescence();
            }
            catch (Exception ex)
            {
                ErrorMessage = DatabaseUpgradeDiagnosticSanitizer.CreateOperatorMessage(ex);
                return false;
            }

            // After a failed update the services stay disabled and the journal is kept, so the
            // next attempt restores the original startup modes.
            if (!result.IsSuccess)
            {
                ErrorMessage = DbGenerator.DescribeSchemaUpdateFailure(result);
                return false;
            }

            try
            {
                guard.RestoreAfterSuccessfulUpgrade(Report);
            }
            catch (Exception ex)
            {
                ErrorMessage = DatabaseUpgradeDiagnosticSanitizer.CreateOperatorMessage(ex);
                return false;
            }
            return true;
        }

        private void Report(string message)
        {
            // BeginInvoke queues the append without making the worker wait for the UI thread.
            BeginInvoke((Action)(() => uxLog.AppendText(message + Environment.NewLine)));
        }

        private void ShowProgress(DB.SchemaUpdateProgress progress)
        {
            // The snapshot, including its timestamp, is built on the calling thread, so the UI
            // thread only copies finished values.
            DatabaseUpgradeProgressState state = DatabaseUpgradeProgressState.Create(progress, DateTime.UtcNow);
            BeginInvoke((Action)(() =>
            {
                uxVersion.Text = state.VersionText;
                uxStep.Text = state.StepText;
                uxStepProgress.Maximum = state.TotalSteps;
                // Maximum is assigned before Value because a ProgressBar throws when Value exceeds
                // its current Maximum, for example Value 5 against an old Maximum of 3.
                uxStepProgress.Value = state.CompletedSteps;
                uxPhase.Text = state.Phase;
                uxItem.Text = state.ItemText;
                if (state.HasDeterminateItems)
                {
                    uxItemProgress.Style = ProgressBarStyle.Continuous;
                    // The bar's Maximum is 1000, so a permille of 250 fills a quarter of it.
                    uxItemProgress.Value = state.ItemPermille;
                }
                else
                    uxItemProgress.Style = ProgressBarStyle.Marquee;
                // "T" gives the long time pattern of the current culture for the local time.
                uxActivity.Text = "Last activity: " + state.ActivityUtc.ToLocalTime().ToString("T", CultureInfo.CurrentCulture);
            }));
        }

        private void uxClose_Click(object sender, EventArgs e)
        {
            // uxClose is enabled only after a failure, so this is the operator's sole way out of
            // the dialog.
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.uxVersion = new System.Windows.Forms.Label();
            this.uxStep = new System.Windows.Forms.Label();
            this.uxStepProgress = new System.Windows.Forms.ProgressBar();
            this.uxPhase = new System.Windows.Forms.Label();
            this.uxItemProgress = new System.Windows.Forms.ProgressBar();
            this.uxItem = new System.Windows.Forms.Label();
            this.uxActivity = new System.Windows.Forms.Label();
            this.uxLog = new System.Windows.Forms.TextBox();
            this.uxClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxVersion
            // 
            this.uxVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.uxVersion.Location = new System.Drawing.Point(12, 12);
            this.uxVersion.Name = "uxVersion";
            this.uxVersion.Size = new System.Drawing.Size(520, 20);
            // 
            // uxStep
            // 
            this.uxStep.Location = new System.Drawing.Point(12, 40);
            this.uxStep.Name = "uxStep";
            this.uxStep.Size = new System.Drawing.Size(520, 18);
            this.uxStep.Text = "Preparing the database update...";
            // 
            // uxStepProgress
            // 
            this.uxStepProgress.Location = new System.Drawing.Point(12, 60);
            this.uxStepProgress.Name = "uxStepProgress";
            this.uxStepProgress.Size = new System.Drawing.Size(520, 18);
            // 
            // uxPhase
            // 
            this.uxPhase.Location = new System.Drawing.Point(12, 90);
            this.uxPhase.Name = "uxPhase";
            this.uxPhase.Size = new System.Drawing.Size(520, 34);
            this.uxPhase.Text = "Stopping Content Central services";
            // 
            // uxItemProgress
            // 
            this.uxItemProgress.Location = new System.Drawing.Point(12, 126);
            this.uxItemProgress.Maximum = 1000;
            this.uxItemProgress.Name = "uxItemProgress";
            this.uxItemProgress.Size = new System.Drawing.Size(520, 18);
            this.uxItemProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // uxItem
            // 
            this.uxItem.Location = new System.Drawing.Point(12, 150);
            this.uxItem.Name = "uxItem";
            this.uxItem.Size = new System.Drawing.Size(520, 48);
            // 
            // uxActivity
            // 
            this.uxActivity.Location = new System.Drawing.Point(12, 200);
            this.uxActivity.Name = "uxActivity";
            this.uxActivity.Size = new System.Drawing.Size(520, 18);
            // 
            // uxLog
            // 
            this.uxLog.Location = new System.Drawing.Point(12, 224);
            this.uxLog.Multiline = true;
            this.uxLog.Name = "uxLog";
            this.uxLog.ReadOnly = true;
            this.uxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uxLog.Size = new System.Drawing.Size(520, 110);
            this.uxLog.TabStop = false;
            // 
            // uxClose
            // 
            this.uxClose.Enabled = false;
            this.uxClose.Location = new System.Drawing.Point(457, 344);
            this.uxClose.Name = "uxClose";
            this.uxClose.Size = new System.Drawing.Size(75, 25);
            this.uxClose.TabIndex = 0;
            this.uxClose.Text = "Close";
            this.uxClose.UseVisualStyleBackColor = true;
            this.uxClose.Click += new System.EventHandler(this.uxClose_Click);
            // 
            // DatabaseUpgradeProgressForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 381);
            this.ControlBox = false;
            this.Controls.Add(this.uxVersion);
            this.Controls.Add(this.uxStep);
            this.Controls.Add(this.uxStepProgress);
            this.Controls.Add(this.uxPhase);
            this.Controls.Add(this.uxItemProgress);
            this.Controls.Add(this.uxItem);
            this.Controls.Add(this.uxActivity);
            this.Controls.Add(this.uxLog);
            this.Controls.Add(this.uxClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DatabaseUpgradeProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Updating the Content Central database";
            this.ResumeLayout(false);
        }
    }
}
