/*
 * Waits while the owning UploadWindow fetches the choices for fields that depend on a parent
 * field, then closes and gives focus back to that window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public partial class RetrievingSelectiveFieldChoicesWindow : Window
    {
        
        #region Public Properties
        
        /// <summary>
        /// Needs to be set before RetrieveFieldChoicesForDependents runs; when it is null, that
        /// method only closes this window.
        /// </summary>
        public UploadWindow uploadWindow;
        
        #endregion


        #region Private Properties

        private Guid _parentDocTypeFieldId { get; set; }

        #endregion


        #region Constructor

        public RetrievingSelectiveFieldChoicesWindow(Guid parentDocTypeFieldId)
        {
            _parentDocTypeFieldId = parentDocTypeFieldId;
            InitializeComponent();
        }
        
        #endregion


        #region Public Methods

        /// <summary>
        /// Starts the fetch, then polls isRetrievingFieldChoices every millisecond for at most 15
        /// seconds, blocking the calling thread. After the wait, or at once when uploadWindow is
        /// null, the window closes.
        /// </summary>
        public void RetrieveFieldChoicesForDependents()
        {
            if(uploadWindow != null)
            {
                uploadWindow.RetrieveSelectiveFieldChoicesForDependents(_parentDocTypeFieldId);

                // Wait for the field choices to be retrieved.
                var maxSeconds = 15;
                var dtStartWait = DateTime.Now;
                while (uploadWindow.isRetrievingFieldChoices && DateTime.Now < dtStartWait.AddSeconds(maxSeconds))
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            this.Close();
            if (uploadWindow != null)
                uploadWindow.Activate(); // Give focus to the opening window
        }
        
        #endregion

    }
}
