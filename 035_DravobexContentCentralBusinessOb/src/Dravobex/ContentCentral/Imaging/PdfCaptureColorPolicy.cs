namespace Dravobex.ContentCentral.Imaging
{
    using GdPicture14;

    /// <summary>
    /// Chooses import-time output for PDF captures.
    /// </summary>
    internal static class PdfCaptureColorPolicy
    {
        /// <summary>
        /// Returns true when the image is bitonal at the given threshold and color detection reports monochrome.
        /// </summary>
        internal static bool CanStoreAsBitonal(GdPicture14.GdPictureImaging imaging, int imageId, int threshold)
        {
            // Both checks must pass. GetStat is read right after each call because GdPicture
            // reports failure through its status rather than by throwing.
            var isBitonal = imaging.IsBitonal(imageId, threshold);
            if (imaging.GetStat() != GdPictureStatus.OK || !isBitonal)
            {
                return false;
            }

            // Color detection runs only on pages already found bitonal. A status error here also
            // counts as not bitonal.
            var outputIntent = imaging.ColorDetection(imageId, false, false, false);
            return imaging.GetStat() == GdPictureStatus.OK
                   && outputIntent == GdPictureOutputIntent.Monochrome;
        }
    }
}
