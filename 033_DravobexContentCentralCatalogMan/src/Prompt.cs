/*
 * Builds and shows a modal input dialog with one labeled text box per PromptOptions entry, stacked
 * top to bottom, plus an OK button. The dialog closes only through OK, Enter or Escape. OK is
 * refused while any box whose options disallow empty text is blank, and focus moves to that box.
 * On OK the texts come back in option order, and on any other result values is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    public static class Prompt
    {
        public static DialogResult ShowDialog(IWin32Window parent, string caption, PromptOptions[] options, out string[] values)
        {
            Button okButton = new Button();
            Form prompt = new Form()
            {
                Width = 398,
                Height = 132,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                KeyPreview = true,
            };
            // KeyPreview lets the form see Enter and Escape before the focused control does. The
            // lambda captures okButton so that Enter can click it.
            prompt.KeyDown += (sender, e) => Prompt_KeyDown(sender, e, okButton);
            int count = options.Length;
            List<TextBox> textBoxes = new List<TextBox>(count);
            int nextTop = 0;
            var controlCollection = prompt.Controls;
            for (int i = 0; i < count; i++)
            {
                var promptOptions = options[i];
                Label lblOption = new Label() { Left = 15, Top = nextTop + 15, Text = promptOptions.LabelText };
                // Tag keeps the box's options for the empty-text check at OK time.
                TextBox txtOption = new TextBox() { Left = 15, Top = nextTop + 30, Width = 350, Text = promptOptions.StartingValue ?? "", MaxLength = promptOptions.MaxLength, Multiline = promptOptions.Multiline, Tag = promptOptions };
                if (promptOptions.Multiline)
                {
                    // A multiline box grows to 2.3 times its default height, for example from 20
                    // to 46 pixels.
                    txtOption.Height = (int)(txtOption.Height * 2.3);
                    txtOption.ScrollBars = ScrollBars.Both;
                }
                controlCollection.Add(txtOption);
                controlCollection.Add(lblOption);
                textBoxes.Add(txtOption);
                // Each box advances the layout by its height plus 20. The label sits 15 below the
                // row start and the box 30 below it.
                nextTop += txtOption.Height + 20;
            }
            // The 35 offsets the button and the form height to the stacking. If one single-line
            // box is 20 high, nextTop ends at 5, the button sits at 60 and the form is 137 high.
            nextTop -= 35;

            okButton.Text = "OK";
            okButton.Left = 300; okButton.Top = nextTop + 55; okButton.Size = new System.Drawing.Size(66, 24);
            okButton.BackColor = System.Drawing.Color.White;
            okButton.FlatStyle = FlatStyle.Flat;
            okButton.UseVisualStyleBackColor = false;
            okButton.Click += (sender, e) => 
            { 
                // Finds the first box, in option order, that must not be empty and has no text.
                var emptyTextBox = textBoxes.FirstOrDefault(x => !((PromptOptions)x.Tag).AllowEmptyText && string.IsNullOrEmpty(x.Text));
                if (emptyTextBox == null)
                {
                    prompt.DialogResult = DialogResult.OK;
                }
                else
                {
                    emptyTextBox.Focus();
                }
            };
            controlCollection.Add(okButton);
            prompt.Height += nextTop;
            // Setting DialogResult on a modal form closes it, which is how the OK and Escape
            // handlers end the dialog.
            var dialogResult = prompt.ShowDialog(parent);
            values = dialogResult == DialogResult.OK ? textBoxes.Select(x => x.Text).ToArray() : null;
            return dialogResult;
        }

        private static void Prompt_KeyDown(object sender, KeyEventArgs e, Button okButton)
        {
            var prompt = sender as Form;
            if(prompt == null)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Allow return key in multiline instead of triggering OK button
                    var textBox = prompt.ActiveControl as TextBox;
                    // Enter inside a multiline box inserts a newline. Anywhere else it clicks OK,
                    // so the empty-text check still applies.
                    if (textBox == null || !textBox.Multiline)
                    {
                        okButton.PerformClick();
                    }
                    break;
                case Keys.Escape:
                    prompt.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }

    public class PromptOptions
    {
        public PromptOptions()
        {
            // Every prompt allows 1000 characters unless the caller changes MaxLength.
            MaxLength = 1000;
        }

        public string LabelText { get; set; }
        public string StartingValue { get; set; }
        public bool AllowEmptyText { get; set; }
        public bool Multiline { get; set; }
        public int MaxLength { get; set; }
    }
}
