/*
 * A manual test form whose buttons start or stop the AdmCCCatalogSvc service through
 * MyServiceController and apply web-folder permissions to a fixed test path through
 * FolderPermissions.
 */
using System;
using System.Windows.Forms;

namespace SetupHelper
{
    public partial class Tester : Form
    {
        public Tester() {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e) {
            // The wait cursor covers the blocking call on the UI thread and is reset only if that
            // call returns without throwing.
            this.Cursor = Cursors.WaitCursor;
            MyServiceController.StartService("AdmCCCatalogSvc");
            this.Cursor = Cursors.Default;
        }

        private void uxStopSvc_Click(object sender, EventArgs e) {
            this.Cursor = Cursors.WaitCursor;
            MyServiceController.StopService("AdmCCCatalogSvc");
            this.Cursor = Cursors.Default;
        }

        private void uxSetCcFolderPermissions_Click(object sender, EventArgs e) {
            FolderPermissions folderPermissions = new FolderPermissions();
            folderPermissions.SetCcWebFolderPermissions(@"C:\Testing\security");
        }
    }
}
