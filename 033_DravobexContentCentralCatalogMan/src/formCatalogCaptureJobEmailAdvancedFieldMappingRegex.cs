/*
 * Edits one regular expression rule: a pattern, an optional replacement, a required description
 * and sample test text. The caller sets the public properties before showing the dialog, and Shown
 * copies them into the controls. Every edit re-runs the pattern on the test text to show a live
 * result. OK validates the input and copies the controls back into the properties, while the
 * Cancel button clears them all.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    using Match = System.Text.RegularExpressions.Match;

    public partial class formCatalogCaptureJobEmailAdvancedFieldMappingRegex : Form
    {
        /// <summary>
        /// Saved so the result box can go back to its normal colour after showing an error in red.
        /// </summary>
        private readonly Color _originalResultForeColor;

        public string Match { get; set; }
        public bool PerformReplacement { get; set; }
        public string Replacement { get; set; }
        public string Description { get; set; }
        public string Test { get; set; }

        public formCatalogCaptureJobEmailAdvancedFieldMappingRegex()
        {
            InitializeComponent();
            _originalResultForeColor = uxResultTextBox.ForeColor;
        }

        private void formCatalogCaptureJobEmailAdvancedFieldMappingRegex_Shown(object sender, EventArgs e)
        {
            SetUIValues(Match, PerformReplacement, Replacement, Description, Test);
        }

        private void SetUIValues(string match, bool performReplacement, string replacement, string description, string test)
        {
            uxMatchTextBox.Text = match;
            uxReplacementCheckBox.Checked = performReplacement;
            // Setting Checked raises CheckedChanged only when the value changes, so the handler is
            // called directly to set the replacement box's enabled state in every case.
            uxReplacementCheckBox_CheckedChanged(uxReplacementCheckBox, EventArgs.Empty);
            uxReplacementTextBox.Text = replacement;
            uxDescriptionTextBox.Text = description;
            uxTestTextBox.Text = test;
        }

        private void uxCancel_Click(object sender, EventArgs e)
        {
            Match = null;
            PerformReplacement = false;
            Replacement = null;
            Description = null;
            Test = null;
            DialogResult = DialogResult.Cancel;
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            // The regex is checked before the description, so an invalid pattern is reported
            // first, and the dialog stays open until both checks pass.
            if (!ValidateRegex())
            {
                MessageBox.Show(this, LocalizedResources.SR_RegexIsInvalid, LocalizedResources.SR_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (uxDescriptionTextBox.Text.Length == 0)
            {
                MessageBox.Show(this, LocalizedResources.SR_DescriptionRequired, LocalizedResources.SR_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                uxDescriptionTextBox.Focus();
                return;
            }
            Match = uxMatchTextBox.Text;
            PerformReplacement = uxReplacementCheckBox.Checked;
            Replacement = uxReplacementTextBox.Text;
            Description = uxDescriptionTextBox.Text;
            Test = uxTestTextBox.Text;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Replace always runs first, so an invalid pattern or a failing replacement is caught even
        /// when no replacement is wanted. Any exception, including one from a null argument, gives
        /// false with a null result. For input Order 123 and pattern \d+ with replacement #, the
        /// result is Order # when replacing and 123 otherwise. A failed match without replacement
        /// is still valid, with a null result.
        /// </summary>
        public static bool IsRegexValid(string input, string pattern, bool performReplacement, string replacement, out string result)
        {
            try
            {
                result = Regex.Replace(input, pattern, replacement);
                if (!performReplacement)
                {
                    Match m = Regex.Match(input, pattern);
                    result = m.Success ? m.Value : null;
                }
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        private void RegexRelatedTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateRegex();
        }

        /// <summary>
        /// Returns whether the current pattern, replacement and test text pass IsRegexValid, and
        /// shows either the result or an error message in the result box. When both the pattern and
        /// the replacement are empty, a failure leaves the box blank instead.
        /// </summary>
        private bool ValidateRegex()
        {
            string replacedText;
            bool regexIsValid = false;
            if (IsRegexValid(uxTestTextBox.Text, uxMatchTextBox.Text, uxReplacementCheckBox.Checked,
                             uxReplacementTextBox.Text, out replacedText))
            {
                regexIsValid = true;
                uxResultTextBox.ForeColor = _originalResultForeColor;
                uxResultTextBox.Text = replacedText;
            }
            else
            {
                if (String.IsNullOrEmpty(uxMatchTextBox.Text)
                    && String.IsNullOrEmpty(uxReplacementTextBox.Text))
                {
                    uxResultTextBox.Text = "";
                }
                else
                {
                    uxResultTextBox.ForeColor = Color.Red;
                    uxResultTextBox.Text = LocalizedResources.SR_MatchOrReplacementIsInvalid;
                }
            }
            uxResultTextBox.BackColor = uxResultTextBox.BackColor; // Force update of text box (known problem with repaint).
            return regexIsValid;
        }

        private void uxReplacementCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The replacement text is editable only while replacing is turned on.
            uxReplacementTextBox.Enabled = ((CheckBox)sender).Checked;
            ValidateRegex();
        }

        private void formCatalogCaptureJobEmailAdvancedFieldMappingRegex_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Enter clicks OK unless focus is in a multiline text box, where the key is
                    // left to the text box.
                    var tb = ActiveControl as TextBox;
                    if (tb != null && tb.Multiline) { return; }
                    uxOK.PerformClick();
                    break;

                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }
}
