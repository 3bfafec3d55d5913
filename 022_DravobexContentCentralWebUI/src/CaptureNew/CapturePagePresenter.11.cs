/*
 * Supplies the capture-page presenter with a helper that reads field trigger values from posted
 * form data, script strings used as message-box close handlers, and the enumerations for capture
 * types, coding methods, queue types and append position.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Documents = Dravobex.ContentCentral.BusinessObjects.Document;

using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    /// <summary>
    /// This class serves as the presenter logic for the capture page.
    /// This page is where scanned documents are prepared as indexed
    /// documents for upload into the system.
    /// </summary>
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {

        #region Input distrib page bind and event-handling methods

        private void GetTriggerValuesForDocTypeFieldFromFormData(DocTypeField dtf, out string parentTriggerValue, out string triggerValue)
        {
            // Delegates to the shared helper, passing this presenter's posted _formData.
            DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(dtf, _formData, out parentTriggerValue, out triggerValue);
        }

        /// <summary>
        /// Passes true to the client toggle after a successful capture, then hides the message box.
        /// </summary>
        public static readonly string CaptureSuccessMessageBoxCloseFunction =
            @"function() { capture_electronic_toggleDisplayToUpload(true);" +
                Core.Ajax_GetHideMessageBoxString() +
            " }";

        /// <summary>
        /// Same as the success handler but passes false to the toggle.
        /// </summary>
        public static readonly string CaptureErrorMessageBoxCloseFunction =
            @"function() { capture_electronic_toggleDisplayToUpload(false);" +
                Core.Ajax_GetHideMessageBoxString() +
            " }";

        /// <summary>
        /// Like the success handler, and also hides the action box.
        /// </summary>
        public static readonly string CaptureSuccessMessageBoxAndActionBoxCloseFunction =
            @"function() { capture_electronic_toggleDisplayToUpload(true);" +
                Core.Ajax_GetHideMessageBoxString() +
                Core.Ajax_GetHideActionBoxString() +
            " }";

        #endregion

        #region Enums

        /// <summary>
        /// This enumeration matches JavaScript values as follows
        /// directscan = 0
        /// directscanzonal = 1
        /// qcard = 2
        /// qcardpacket = 3
        /// electronic = 4
        /// form = 5
        /// </summary>
        private enum qlCaptureType
        {
            /// <summary>
            /// These explicit values are what the client script uses, so renumbering breaks the
            /// mapping.
            /// </summary>
            directscan = 0,
            directscanzonal = 1,
            qcard = 2,
            qcardpacket = 3,
            electronic = 4,
            form = 5
        }

        /// <summary>
        /// This enumeration matches JavaScript values as follows
        /// pre = 0
        /// post = 1
        /// versatile = 2
        /// ocronly = 3
        /// captureonly = 4
        /// </summary>
        private enum qlCodingMethod
        {
            pre = 0,
            post = 1,
            versatile = 2,
            ocronly = 3,
            captureonly = 4
        }

        private enum qlQueueType
        {
            /// <summary>
            /// Without explicit values, personal is 0 and shared is 1.
            /// </summary>
            personal,
            shared
        }

        /// <summary>
        /// Values are implicit from 0 to 8, so DocTypeQCard shifts later members: Electronic is 5
        /// here but 4 in qlCaptureType, and a cast between the two enums does not map by name.
        /// </summary>
        public enum CaptureType
        {
            DirectScan,
            DirectScanZonal,
            QCard,
            QCardPacket,
            DocTypeQCard,
            Electronic,
            Form,
            DirectScanAppend,
            DirectScanReplace
        }

        public enum DirectScanAppendPosition
        {
            /// <summary>
            /// The attribute gives the resource key used to localize this member's display text.
            /// </summary>
            [EnumLocalization("SR_DirectScanAppendPosition_Before")]
            Before,
            [EnumLocalization("SR_DirectScanAppendPosition_After")]
            After
        }
        #endregion

    }
}
