using System;
using System.Windows;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public partial class PerformingFieldLookupsWindow : Window
    {

        #region Public Properties

        public UploadWindow uploadWindow;

        #endregion


        #region Constructor

        public PerformingFieldLookupsWindow()
        {
            InitializeComponent();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Runs the upload window's field lookup and waits up to 15 seconds while it is still
        /// marked as running, then closes. Focus goes to the result selection window when the
        /// lookup opened one, otherwise back to the upload window.
        /// </summary>
        public void PerformLookup()
        {
            if (uploadWindow != null)
            {
                uploadWindow.PerformFieldLookups();

                var maxSeconds = 15;
                var dtStartWait = DateTime.Now;
                while (uploadWindow.isPerformingLookup && DateTime.Now < dtStartWait.AddSeconds(maxSeconds))
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            this.Close();
            if (uploadWindow != null)
            {
                if (uploadWindow.selectLookupResultWindow != null && uploadWindow.selectLookupResultWindow.IsVisible)
                    uploadWindow.selectLookupResultWindow.Activate();
                else
                    uploadWindow.Activate();
            }
        }

        #endregion

    }
}
