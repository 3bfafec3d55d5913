using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.OcrPlugins;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    /// <summary>
    /// Reads one recognition zone of a captured page. The processors write their temporary images
    /// to the working folder.
    /// </summary>
    public abstract class ZonalProcessorBase
    {
        protected string _workingFolder;

        protected ZonalProcessorBase(string workingFolder)
        {
            _workingFolder = workingFolder;
        }

        /// <summary>
        /// Returns null when the zone gives no result.
        /// </summary>
        public abstract RecognitionZone PerformZonalRecognition(DocTypeFieldRecognitionZone zone, CaptureJobSinglePageImageItem page);

        public static ZonalOcrProcessor CreatePluginZonalOcrInstance(OcrPlugin ocrPlugin, string workingFolder)
        {
            return new PluginZonalOcrProcessor(ocrPlugin, workingFolder);
        }

        /// <summary>
        /// An OCR processor that reads nothing, for editions without zonal OCR.
        /// </summary>
        public static ZonalOcrProcessor CreateNullZonalOcrInstance()
        {
            return new NullZonalOcrProcessor();
        }

        public static ZonalBarcodeProcessor CreateZonalBarcodeInstance(string workingFolder)
        {
            return new ZonalBarcodeProcessor(workingFolder);
        }

        private sealed class NullZonalOcrProcessor : ZonalOcrProcessor
        {
            public NullZonalOcrProcessor()
                : base(null)
            {
            }

            public override RecognitionZone PerformZonalRecognition(DocTypeFieldRecognitionZone zone, CaptureJobSinglePageImageItem page)
            {
                return null;
            }
        }
    }
}
