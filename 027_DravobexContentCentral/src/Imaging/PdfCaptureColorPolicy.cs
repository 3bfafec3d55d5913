using GdPicture14;

namespace Dravobex.ContentCentral.Imaging
{
    // A page is stored as bitonal only when it passes the bitonal threshold test
    // and color detection also classifies it as bitonal.
    internal static class PdfCaptureColorPolicy
    {
        /// <summary>
        /// Both checks must pass; a failing status from either library call counts as not bitonal,
        /// so the page is kept in colour.
        /// </summary>
        internal static bool CanStoreAsBitonal(GdPictureImaging imaging, int imageId, int threshold)
        {
            var pageIsBitonal = imaging.IsBitonal(imageId, threshold);
            // IsBitonal reports failure through GetStat, so the status is read straight after the
            // call, before any other call can replace it.
            var thresholdStatus = imaging.GetStat();
            if (thresholdStatus != GdPictureStatus.OK || !pageIsBitonal) { return false; }
            var outputIntent = imaging.ColorDetection(imageId, false, false, false);
            var outputIntentStatus = imaging.GetStat();
            return outputIntentStatus == GdPictureStatus.OK &&
                   outputIntent == GdPictureOutputIntent.Bitonal;
        }
    }
}
