/*
 * Turns a GdPicture image handle into encoded bytes, choosing the encoding from the image's bit
 * depth, and maps that encoding to a file extension or a base64 data-URI prefix. GetImageBytes
 * picks the format through GetImageFormatByBitDepth and hands it back through its out parameter,
 * so callers can pass the same value to GetExtensionForFormat or GetBase64HeaderForFormat. The
 * constructor creates both imaging objects and registers the license key once, before any save.
 */
using System.IO;
using GdPicture14;
using System.Diagnostics;
using Dravobex.ContentCentral.DirectScanAgent;

namespace Dravobex.ContentCentral.DirectScanAgent.GDPicture
{
    public class GdPictureProcessor
    {
        public enum SaveFormatType
        {
            JPEG = 0,
            PNG = 1,
            BMP = 2,
            TIFF_G4 = 3
        }

        public readonly SaveFormatType ImageFormat_1Bit = SaveFormatType.PNG;
        /// <summary>
        /// Neither field has an initializer or is assigned in the constructor, so both keep the
        /// enum default 0, which is JPEG.
        /// </summary>
        public readonly SaveFormatType ImageFormat_Grayscale;
        public readonly SaveFormatType ImageFormat_Color;

        public GdPictureImaging GDI { get; set; }
        public GdPicturePDF GDPDF { get; set; }

        public GdPictureProcessor()
        {
            this.GDI = new GdPictureImaging();
            this.GDPDF = new GdPicturePDF();

            LicenseManager licenseManager = new GdPicture14.LicenseManager();
            licenseManager.RegisterKEY("YOUR_GDPICTURE_LICENSE_KEY");
        }

        /// <summary>
        /// If saving throws, this returns null and sets status to GenericError. If SaveAsStream
        /// only reports a failure status, the stream contents are still returned, so callers must
        /// check status as well as null.
        /// </summary>
        public byte[] GetImageBytes(int imageId, out SaveFormatType format, ref GdPictureStatus status)
        {
            // determine save format based on the image bit depth
            format = GetImageFormatByBitDepth(imageId);

            try
            {
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // save the image to the stream
                    switch (format)
                    {
                        case SaveFormatType.PNG:
                            status = this.GDI.SaveAsStream(imageId, stream, DocumentFormat.DocumentFormatPNG, 9);
                            break;
                        case SaveFormatType.TIFF_G4:
                            status = this.GDI.SaveAsStream(imageId, stream, DocumentFormat.DocumentFormatTIFF, (int)(TiffCompression.TiffCompressionCCITT4));
                            break;
                        case SaveFormatType.BMP:
                            status = this.GDI.SaveAsStream(imageId, stream, DocumentFormat.DocumentFormatBMP, 0);
                            break;
                        default:
                            status = this.GDI.SaveAsStream(imageId, stream, DocumentFormat.DocumentFormatJPEG, 99);
                            break;
                    }
                    // return result
                    return stream.ToArray();
                }
            }
            catch (System.Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                status = GdPictureStatus.GenericError;
            }
            return null;
        }

        /// <summary>
        /// Example: a 1-bit scan gives PNG, an 8-bit one gives ImageFormat_Grayscale and a 24-bit
        /// one gives ImageFormat_Color, which are both JPEG as the fields stand. Every branch
        /// overwrites the PNG start value.
        /// </summary>
        private SaveFormatType GetImageFormatByBitDepth(int imageId)
        {
            var format = SaveFormatType.PNG;
            switch (this.GDI.GetBitDepth(imageId))
            {
                case 1:
                    format = this.ImageFormat_1Bit;
                    break;
                case 8:
                    format = this.ImageFormat_Grayscale;
                    break;
                default:
                    format = this.ImageFormat_Color;
                    break;
            }
            return format;
        }

        /// <summary>
        /// Values outside the four named members, such as a cast integer, fall back to the JPEG
        /// extension.
        /// </summary>
        internal string GetExtensionForFormat(SaveFormatType format)
        {
            switch (format)
            {
                case SaveFormatType.JPEG:
                    return ".jpg";
                case SaveFormatType.PNG:
                    return ".png";
                case SaveFormatType.TIFF_G4:
                    return ".tif";
                case SaveFormatType.BMP:
                    return ".bmp";
            }
            return ".jpg";
        }

        /// <summary>
        /// Unknown values fall back to the JPEG prefix here too. Being static, it needs no
        /// instance, so calling it does not construct imaging objects or register the license.
        /// </summary>
        public static string GetBase64HeaderForFormat(SaveFormatType format)
        {
            switch (format)
            {
                case SaveFormatType.JPEG:
                    return "data:image/jpeg;base64,";
                case SaveFormatType.PNG:
                    return "data:image/png;base64,";
                case SaveFormatType.TIFF_G4:
                    return "data:image/tiff;base64,";
                case SaveFormatType.BMP:
                    return "data:image/bmp;base64,";
            }
            return "data:image/jpeg;base64,";
        }
    }
}
