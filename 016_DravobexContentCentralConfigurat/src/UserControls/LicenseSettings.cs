/*
 * Builds a two-column, read-only grid of license facts once, then fills it each time the panel is
 * shown. The constructor lays out the rows and keeps a reference to each value label. ShowControl
 * runs a schema check and then calls LoadLicenseDisplay. That method reads the stored license
 * state and the validation record's device id, works out the effective status at the current UTC
 * time, and writes formatted text into those labels. Edition, user count and thread limit are
 * filled only when LicenseGate lets the status run; otherwise, or when a source can't be read,
 * they show the dash. The Machine ID row is a link that copies the id and briefly shows a
 * confirmation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.ConfigurationManager.Forms;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
    /// <summary>
    /// Read-only display of the license state. No editable controls. Values
    /// that are irrelevant to the current license status render as a long dash.
    /// </summary>
    public class LicenseSettings : UserControl, IContentUserControl
    {
        private MainForm _mainForm;

        /// <summary>
        /// BuildStatusGridLabels creates these value labels in the constructor, and
        /// LoadLicenseDisplay writes into them.
        /// </summary>
        private Label _valLicenseStatus;
        private Label _valEdition;
        private Label _valUsersLicensed;
        private Label _valMaxOcrThreads;
        private LinkLabel _valDeviceId;
        /// <summary>
        /// Kept apart from the link text because a copy temporarily replaces that text with a
        /// confirmation; the click handler and the restore step both read this field.
        /// </summary>
        private string _valDeviceIdText; // the raw GUID, null when unavailable

        /// <summary>
        /// Used for any value that is unknown or not applicable, and as the starting text of every
        /// value label.
        /// </summary>
        private const string Dash = "—";
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel uxStatusGrid;

        public LicenseSettings(MainForm f)
        {
            // Must run first because it creates uxStatusGrid, which BuildStatusGridLabels then
            // fills.
            InitializeComponent();
            _mainForm = f;

            BuildStatusGridLabels();
        }

        private void BuildStatusGridLabels()
        {
            // Each row is appended by using the current RowCount as its index, so the grid is
            // emptied and RowCount reset to 0 first. The result is the heading at row 0, then
            // status, edition, users, threads and Machine ID at rows 1 to 5.
            uxStatusGrid.SuspendLayout();
            uxStatusGrid.RowStyles.Clear();
            uxStatusGrid.Controls.Clear();
            uxStatusGrid.RowCount = 0;

            AddHeadingRow("User License");
            _valLicenseStatus = AddRow("License Status:");
            _valEdition = AddRow("Edition:");
            _valUsersLicensed = AddRow("Users Licensed:");
            _valMaxOcrThreads = AddRow("Max Capture-Service Processing Threads:");
            AddDeviceIdRow();

            uxStatusGrid.ResumeLayout(true);
        }

        private void AddHeadingRow(string text)
        {
            // Same append pattern as AddRow: the current RowCount becomes the new row's index,
            // then RowCount grows by one.
            int row = uxStatusGrid.RowCount;
            uxStatusGrid.RowCount = row + 1;
            uxStatusGrid.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var heading = new Label();
            heading.AutoSize = true;
            heading.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            heading.Margin = new Padding(0, 4, 0, 8);
            heading.Text = text;
            uxStatusGrid.Controls.Add(heading, 0, row);
            // Spanning both columns keeps the heading out of the fixed 220-pixel caption column.
            uxStatusGrid.SetColumnSpan(heading, 2);
        }

        /// <summary>
        /// Puts a bold caption in column 0 and a dash-filled value label in column 1, and returns
        /// the value label so LoadLicenseDisplay can update it later.
        /// </summary>
        private Label AddRow(string caption)
        {
            int row = uxStatusGrid.RowCount;
            uxStatusGrid.RowCount = row + 1;
            uxStatusGrid.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var captionLabel = new Label();
            captionLabel.AutoSize = true;
            captionLabel.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            captionLabel.Margin = new Padding(0, 4, 8, 4);
            captionLabel.Text = caption;

            var valueLabel = new Label();
            valueLabel.AutoSize = true;
            valueLabel.Font = new Font("Arial", 8.25F);
            valueLabel.Margin = new Padding(0, 4, 0, 4);
            valueLabel.ForeColor = Color.FromArgb(0, 51, 102);
            valueLabel.Text = Dash;

            uxStatusGrid.Controls.Add(captionLabel, 0, row);
            uxStatusGrid.Controls.Add(valueLabel, 1, row);

            return valueLabel;
        }

        /// <summary>
        /// The DeviceId row is a clickable link that puts the raw GUID on the
        /// clipboard. The link text is the GUID itself. Falls back to the usual
        /// dash placeholder when no GUID is available, in which case the link
        /// does nothing when clicked.
        /// </summary>
        private void AddDeviceIdRow()
        {
            int row = uxStatusGrid.RowCount;
            uxStatusGrid.RowCount = row + 1;
            uxStatusGrid.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var captionLabel = new Label();
            captionLabel.AutoSize = true;
            captionLabel.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            captionLabel.Margin = new Padding(0, 4, 8, 4);
            captionLabel.Text = "Machine ID:";

            _valDeviceId = new LinkLabel();
            _valDeviceId.AutoSize = true;
            _valDeviceId.Font = new Font("Arial", 8.25F);
            _valDeviceId.Margin = new Padding(0, 4, 0, 4);
            _valDeviceId.LinkColor = Color.FromArgb(0, 51, 102);
            _valDeviceId.ActiveLinkColor = Color.FromArgb(0, 51, 102);
            _valDeviceId.VisitedLinkColor = Color.FromArgb(0, 51, 102);
            _valDeviceId.LinkBehavior = LinkBehavior.HoverUnderline;
            _valDeviceId.Cursor = Cursors.Hand;
            // Left out of the tab order, so the link is reached only by mouse.
            _valDeviceId.TabStop = false;
            _valDeviceId.LinkClicked += DeviceId_LinkClicked;
            // Starts in the no-id state, so the dash shows and clicks do nothing until
            // LoadLicenseDisplay supplies an id.
            SetDeviceIdDisplay(null);

            uxStatusGrid.Controls.Add(captionLabel, 0, row);
            uxStatusGrid.Controls.Add(_valDeviceId, 1, row);
        }

        /// <summary>
        /// Keeps the shown text and _valDeviceIdText in step. Null or empty input shows the dash
        /// and stores null, which makes the click handler return early. Otherwise both hold the id,
        /// and LinkArea covers all of it, for example 36 characters for a hyphenated GUID.
        /// </summary>
        private void SetDeviceIdDisplay(string value)
        {
            string text = string.IsNullOrEmpty(value) ? Dash : value;
            _valDeviceIdText = string.IsNullOrEmpty(value) ? null : value;
            _valDeviceId.Text = text;
            _valDeviceId.LinkArea = new LinkArea(0, text.Length);
        }

        private void DeviceId_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reads the stored id rather than the link text, because the text may currently be the
            // confirmation message.
            string raw = _valDeviceIdText;
            if (string.IsNullOrEmpty(raw))
                return;

            // Move focus off the link after the click.
            if (_valDeviceId.Parent != null)
                _valDeviceId.Parent.SelectNextControl(_valDeviceId, true, false, true, true);

            try
            {
                Clipboard.SetText(raw);
                _valDeviceId.Text = "Copied!";
                // The continuation runs after 1.2 seconds off the UI thread, so the restore is
                // sent back through BeginInvoke, and only while the control still has a live
                // handle. The text is restored from _valDeviceIdText, so an id set in the meantime
                // is what reappears.
                Task.Delay(1200).ContinueWith(_ =>
                {
                    if (_valDeviceId.IsHandleCreated && !_valDeviceId.IsDisposed)
                    {
                        _valDeviceId.BeginInvoke(new Action(() =>
                        {
                            _valDeviceId.Text = _valDeviceIdText ?? Dash;
                        }));
                    }
                });
            }
            catch
            {
                // Clipboard can be momentarily locked by another process; not worth
                // an error dialog for a convenience copy.
            }
        }

        private void LicenseSettings_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints the panel itself on scroll, without invalidating its child controls.
            this.Invalidate(false);
        }

        /// <summary>
        /// Each source is read in its own try block, so a failure in one doesn't hide the other.
        /// Any exception becomes null, which the display treats as unavailable.
        /// </summary>
        private void LoadLicenseDisplay()
        {
            LocalLicenseState state = null;
            string settingsDeviceId = null;
            try
            {
                state = LocalLicenseState.Load();
            }
            catch
            {
                state = null;
            }

            // The Machine ID comes from adm_LOA_validation, not from
            // LocalLicenseState.
            try
            {
                var validation = new AdmLOAValidation();
                if (validation.LoadTop())
                    settingsDeviceId = validation.DeviceId;
            }
            catch
            {
                settingsDeviceId = null;
            }

            // With no stored state, only the status text and the Machine ID carry information.
            if (state == null)
            {
                _valLicenseStatus.Text = "Not yet activated";
                _valEdition.Text = Dash;
                _valUsersLicensed.Text = Dash;
                _valMaxOcrThreads.Text = Dash;
                SetDeviceIdDisplay(settingsDeviceId);
                return;
            }

            // Status is computed against the current UTC time, so the same stored state can read
            // as active on one showing and expired on a later one.
            LicenseStatus status = state.GetEffectiveStatus(DateTime.UtcNow);

            _valLicenseStatus.Text = FormatLicenseStatus(state, status);
            SetDeviceIdDisplay(settingsDeviceId);

            // Feature details show only for statuses LicenseGate lets run. The thread limit comes
            // from UserLicense, not from the features JSON.
            if (LicenseGate.MayRun(status))
            {
                JObject features = ParseFeatures(state.FeaturesJson);
                _valEdition.Text = FormatEdition(features);
                _valUsersLicensed.Text = FormatUsersLicensed(features);
                _valMaxOcrThreads.Text = new UserLicense().MaxCaptureServiceProcessingThreads.ToString();
            }
            else
            {
                _valEdition.Text = Dash;
                _valUsersLicensed.Text = Dash;
                _valMaxOcrThreads.Text = Dash;
            }
        }

        /// <summary>
        /// An Active license with a maintenance end date gets a dated line. For example,
        /// license_model "subscription" in any case, with an end of today or later, gives "Licensed
        /// (subscription ends on &lt;date&gt;)". A missing or other model, including the Perpetual
        /// fallback, says maintenance instead. Other listed statuses map to fixed text. Any other
        /// status, including Active without an end date, is its enum name split into words.
        /// </summary>
        private static string FormatLicenseStatus(LocalLicenseState state, LicenseStatus status)
        {
            if (status == LicenseStatus.Active && state.MaintenanceEnd.HasValue)
            {
                JObject features = ParseFeatures(state.FeaturesJson);
                string kind = string.Equals(
                    ReadFeatureString(features, "license_model", "Perpetual"),
                    "Subscription", StringComparison.OrdinalIgnoreCase)
                        ? "subscription" : "maintenance";
                DateTime end = state.MaintenanceEnd.Value;
                // Only the date parts are compared, so an end date of today still reads "ends on".
                string verb = end.Date >= DateTime.UtcNow.Date ? "ends on " : "ended on ";
                return "Licensed (" + kind + " " + verb + end.ToShortDateString() + ")";
            }

            switch (status)
            {
                case LicenseStatus.TrialActive: return "Trial";
                case LicenseStatus.TrialExpired: return "Trial Expired (Contact Dravobex Support)";
                case LicenseStatus.Suspended: return "Suspended (contact support to reactivate)";
                case LicenseStatus.MaintenanceExpired: return "Expired (Contact Dravobex Support)";
                case LicenseStatus.Unactivated: return "Unactivated (Contact Dravobex Support)";
                default: return SplitCamelCase(status.ToString());
            }
        }

        /// <summary>
        /// Adds a space before an uppercase letter that follows a non-uppercase one. For example,
        /// "TrialActive" becomes "Trial Active", while a run of capitals stays together.
        /// </summary>
        private static string SplitCamelCase(string raw)
        {
            if (string.IsNullOrEmpty(raw)) return raw;
            var sb = new System.Text.StringBuilder(raw.Length + 4);
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(raw[i - 1]))
                    sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Without a user count the result is the dash. A user_type containing "concurrent" or
        /// "named", in any case, becomes a standard label; any other type is appended unchanged.
        /// For example, count 25 with type "Concurrent" gives "25 concurrent user(s)".
        /// </summary>
        private static string FormatUsersLicensed(JObject features)
        {
            string count = ReadFeatureString(features, "number_of_users", null);
            string type = ReadFeatureString(features, "user_type", null);
            if (string.IsNullOrEmpty(count))
                return Dash;
            if (string.IsNullOrEmpty(type))
                return count;
            string lower = type.ToLowerInvariant();
            string label =
                lower.Contains("concurrent") ? "concurrent user(s)" :
                lower.Contains("named")      ? "named user(s)"      : type;
            return count + " " + label;
        }

        /// <summary>
        /// Falls back to "Enterprise" when the key is absent. " Edition" is appended unless the
        /// word is already there, so "Standard" becomes "Standard Edition" and "Standard Edition"
        /// stays as it is.
        /// </summary>
        private static string FormatEdition(JObject features)
        {
            string edition = ReadFeatureString(features, "edition", "Enterprise");
            return edition.IndexOf("Edition", StringComparison.OrdinalIgnoreCase) >= 0
                ? edition : edition + " Edition";
        }

        /// <summary>
        /// Returns null for blank, malformed or non-object JSON, and ReadFeatureString then treats
        /// every key as missing.
        /// </summary>
        private static JObject ParseFeatures(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            try { return JObject.Parse(json); }
            catch { return null; }
        }

        /// <summary>
        /// Keys match without regard to case. A missing key, a JSON null or an empty string all
        /// give the fallback. Other tokens go through ToString, so a number such as 25 comes back
        /// as "25".
        /// </summary>
        private static string ReadFeatureString(JObject features, string key, string fallback)
        {
            if (features == null)
                return fallback;
            JToken token;
            if (!features.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token) || token == null)
                return fallback;
            if (token.Type == JTokenType.Null)
                return fallback;
            string s = token.ToString();
            return string.IsNullOrEmpty(s) ? fallback : s;
        }

        #region IContentUserControl Members

        public string BannerText
        {
            get { return LocalizedResources.SR_LicenseSettings_BannerText_LicenseSettings; }
        }

        public bool ShowApply
        {
            // The panel is display-only, so no Apply button is offered and ApplyClicked simply
            // accepts.
            get { return false; }
        }

        public bool ReloadDataOnShow
        {
            get { return false; }
        }

        public bool ShowControl()
        {
            // If the schema check fails, the panel is not shown and nothing is loaded.
            if (!Program.TestSqlSchema())
                return false;

            // The display reloads on every show, so the status reflects the current time and the
            // stored state.
            LoadLicenseDisplay();

            return true;
        }

        public bool ApplyClicked()
        {
            return true;
        }

        public void CancelClicked()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseSettings));
            this.uxStatusGrid = new TableLayoutPanel();
            this.SuspendLayout();
            //
            // uxStatusGrid
            //
            this.uxStatusGrid.AutoSize = true;
            this.uxStatusGrid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.uxStatusGrid.ColumnCount = 2;
            this.uxStatusGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220F));
            this.uxStatusGrid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.uxStatusGrid.Location = new Point(28, 25);
            this.uxStatusGrid.Name = "uxStatusGrid";
            this.uxStatusGrid.RowCount = 0;
            this.uxStatusGrid.TabIndex = 1;
            //
            // LicenseSettings
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.uxStatusGrid);
            this.Name = "LicenseSettings";
            this.Scroll += new ScrollEventHandler(this.LicenseSettings_Scroll);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
