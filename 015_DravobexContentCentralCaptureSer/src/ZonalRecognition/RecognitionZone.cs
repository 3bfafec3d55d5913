using Dravobex.ContentCentral.OcrPlugins;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    /// <summary>
    /// The result of recognizing one zone: the zone's place, its Tag (the DocTypeFieldRecognitionZone
    /// it came from) and the text read. HasChecksum tells that a barcode was read with a
    /// checksum-verified symbology.
    /// </summary>
    public class RecognitionZone : OcrZone
    {
        public RecognitionZone(OcrZone zone)
            : base(zone.Left, zone.Top, zone.Width, zone.Height, zone.Tag)
        {
            this.Result = zone.Result;
        }

        public bool HasChecksum { get; set; }
    }
}
