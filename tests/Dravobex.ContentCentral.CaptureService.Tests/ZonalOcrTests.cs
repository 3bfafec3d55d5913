/*
 * Builds a blank page image with OCR letters stored beside it as XML, then checks what a zone read
 * through the plug-in zonal processor returns. The test covers three cases: no regular expression,
 * a matching one and a non-matching one. The in-memory database is installed first and the
 * processor is made with a new folder. The zone's placement and settings are then filled in before
 * PerformZonalRecognition is called with the page.
 */
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;
using Dravobex.ContentCentral.OcrPlugins;
using Dravobex.ContentCentral.Tests;
using Xunit;

namespace Dravobex.ContentCentral.CaptureService.Tests
{
    /// <summary>
    /// A zone read through the OCR plug-in from the page's stored letters: with a regular
    /// expression only its match is kept (no match gives no result), without one the text is trimmed.
    /// </summary>
    public class ZonalOcrTests
    {
        /// <summary>
        /// With INV 4711 placed from (160,160), no expression gives the whole text, \d+ keeps 4711,
        /// and [A-Z]{5} finds no run of five capitals (INV has three), so the result is null.
        /// </summary>
        [Theory]
        [InlineData(null, "INV 4711")]
        [InlineData(@"\d+", "4711")]
        [InlineData(@"[A-Z]{5}", null)]
        public void AZoneKeepsWhatItsRegularExpressionMatches(string regularExpression, string expected)
        {
            InMemoryDatabase.Install();
            var processor = ZonalProcessorBase.CreatePluginZonalOcrInstance(new OcrPlugin(), TestJobs.NewFolder());
            var zone = new DocTypeFieldRecognitionZone();
            zone.AddNew();
            // Read as inches on the 150 dpi page, the zone spans x 150 to 450 and y 150 to 225
            // pixels. That covers the eight letter boxes, which run from x 160 to 318 and y 160 to
            // 190.
            zone.LeftPosition = 1.0m;
            zone.TopPosition = 1.0m;
            zone.Width = 2.0m;
            zone.Height = 0.5m;
            // RemoveSpaces stays false so that the space inside INV 4711 is kept in the expected
            // text.
            zone.RemoveSpaces = false;
            zone.UseRegularExpression = regularExpression != null;
            zone.RegularExpression = regularExpression;

            RecognitionZone result = processor.PerformZonalRecognition(zone, PageWithLetters("INV 4711", 160, 160));

            Assert.Equal(expected, result == null ? null : result.Result);
        }

        /// <summary>A blank 150 dpi page whose OCR letters are already stored.</summary>
        private static CaptureJobSinglePageImageItem PageWithLetters(string text, int x, int y)
        {
            // 1275 by 1650 pixels at 150 dpi is 8.5 by 11 inches. The image is saved as a CCITT
            // Group 4 TIFF because that is the form the page item's image field holds.
            var imaging = new GdPicture14.GdPictureImaging();
            int image = imaging.CreateNewGdPictureImage(1275, 1650, (short)1, Color.White);
            imaging.SetHorizontalResolution(image, 150);
            imaging.SetVerticalResolution(image, 150);
            var tiff = new MemoryStream();
            imaging.SaveAsTIFF(image, tiff, false, GdPicture14.TiffCompression.TiffCompressionCCITT4, 90);
            // The image handle is released once it is saved; the bytes remain in the stream.
            imaging.ReleaseGdPictureImage(image);

            var letters = new XElement("letters");
            foreach (char c in text)
            {
                // Each letter box is 18 pixels wide and the next one starts 20 pixels further
                // right, leaving a 2 pixel gap. The space character gets a box as well.
                letters.Add(new DravobexOcrLetter(c) { X = x, Y = y, Width = 18, Height = 30 }.ToXml());
                x += 20;
            }
            var page = new CaptureJobSinglePageImageItem();
            page.AddNew();
            page.CaptureJobSinglePageImageItemData.ItemDataCcittGroup4 = tiff.ToArray();
            page.CaptureJobSinglePageImageItemData.ItemOcrXml = letters.ToString();
            return page;
        }
    }
}
