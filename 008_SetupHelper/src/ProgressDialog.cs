/*
 * Runs a setup action on a thread-pool thread while a marquee progress form is shown, then closes
 * the form from that thread. Load queues the work, and the worker stores the action's bool in
 * _result, sets _actionComplete and marshals Close onto the UI thread. OnFormClosing reads that
 * flag to ask before a user close ends the wait early.
 */
using System;
using System.Windows.Forms;

namespace SetupHelper
{
    public partial class ProgressDialog : Form
    {
        private SetupAction _setupAction;
        private bool _actionComplete;
        private bool _result;

        public ProgressDialog(string description, SetupAction setupAction)
        {
            InitializeComponent();
            this.uxDescription.Text = description;
            _setupAction = setupAction;
        }

        public bool Result { get { return _result; } }

        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(ActionCallback);
        }


        private void ActionCallback(object state)
        {
            // run the custom action
            _result = _setupAction.Invoke();
            // Set before Close is invoked, because Close also reports UserClosing and would
            // otherwise prompt.
            _actionComplete = true;

            // close the form
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            try
            {
                // Close must run on the UI thread, and the catches absorb a form disposed between
                // the check above and this call.
                this.Invoke((MethodInvoker)(() => Close()));
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            if ((e.CloseReason == CloseReason.UserClosing) && !_actionComplete)
            {
                const string CAPTION = "Cancel";
                const string TEXT = "Are you sure you want to cancel?";

                if (System.Windows.Forms.DialogResult.Yes != MessageBox.Show(this, TEXT, CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    e.Cancel = true;
            }
        }
    }
}
