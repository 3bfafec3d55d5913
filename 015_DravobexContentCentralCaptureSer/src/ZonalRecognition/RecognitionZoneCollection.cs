/*
 * Holds recognition results and can check each one against the input rules of its document-type
 * field. Validation loads the field from the zone's Tag and builds its web control in
 * capture-entry mode. It puts the result into the control as text and asks the control whether the
 * input is valid. The first failure clears AllResultsValid, and an empty collection counts as
 * valid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    public class RecognitionZoneCollection : Collection<RecognitionZone>
    {
        /// <summary>
        /// Starts true and is only set false by ValidateResults.
        /// </summary>
        public bool AllResultsValid { get; private set; }

        public RecognitionZoneCollection()
        {
            this.AllResultsValid = true;
        }

        public RecognitionZoneCollection(List<RecognitionZone> zones, bool validateZonalResults)
        {
            this.AllResultsValid = true;
            foreach (RecognitionZone zone in zones)
            {
                this.Add(zone);
            }

            // Without this flag, AllResultsValid stays true whatever the results hold.
            if (validateZonalResults)
                this.ValidateResults();
        }
        
        public bool ValidateResults()
        {
            this.AllResultsValid = true;
            foreach (RecognitionZone zone in this)
            {
                // The Tag must be a DocTypeFieldRecognitionZone with a DocTypeFieldId; otherwise
                // the cast gives null and the next line throws.
                DocTypeFieldRecognitionZone captureZone = zone.Tag as DocTypeFieldRecognitionZone;

                DocTypeField keyTag = new DocTypeField();
                keyTag.LoadByPrimaryKey(captureZone.DocTypeFieldId.Value);
                
                //***************************
                System.Web.UI.Control nullControl = new System.Web.UI.Control();
                keyTag.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
                keyTag.WebControl.CreateControl(null, nullControl, null, false);
                keyTag.WebControl.Text = zone.Result;
                
                string controlInputError = "";
                if (!keyTag.WebControl.IsInputValid(ref controlInputError, null))
                {
                    this.AllResultsValid = false;
                    // Stops at the first invalid result, so later zones are not checked.
                    break;
                }
            }

            return this.AllResultsValid;
        }
    }
}
