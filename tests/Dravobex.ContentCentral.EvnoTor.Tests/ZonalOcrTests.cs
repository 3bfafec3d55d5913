using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Xunit;

namespace Dravobex.ContentCentral.OcrPlugins.Tests
{
    public class ZonalOcrTests
    {
        /// <summary>
        /// With the page's letters already stored, a zone (in inches, here on a 150 dpi page) takes
        /// the letters whose boxes touch it, joined into words; a zone whose field removes spaces
        /// gets them without spaces.
        /// </summary>
        [Fact]
        public void AZoneIsReadFromTheStoredLettersInsideIt()
        {
            // A blank 150 dpi page (TIFF keeps its resolution).
            string page = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            var imaging = new GdPicture14.GdPictureImaging();
            int image = imaging.CreateNewGdPictureImage(1275, 1650, (short)1, Color.White);
            imaging.SetHorizontalResolution(image, 150);
            imaging.SetVerticalResolution(image, 150);
            imaging.SaveAsTIFF(image, page, GdPicture14.TiffCompression.TiffCompressionCCITT4);
            imaging.ReleaseGdPictureImage(image);
            var letters = new XElement("letters",
                Letter('I', 160, 160), Letter('N', 180, 160), Letter('V', 200, 160), Letter(' ', 220, 160),
                Letter('4', 240, 160), Letter('7', 260, 160),
                Letter('X', 700, 160));
            var withSpaces = new OcrZone(1.0, 1.0, 2.0, 0.5, null);
            var removeSpacesField = new DocTypeFieldRecognitionZone();
            removeSpacesField.AddNew();
            removeSpacesField.RemoveSpaces = true;
            var withoutSpaces = new OcrZone(1.0, 1.0, 2.0, 0.5, removeSpacesField);

            new EvnoTor().PerformZonalOcr(page, new List<OcrZone> { withSpaces, withoutSpaces }, letters.ToString());

            Assert.Equal("INV 47", withSpaces.Result);
            Assert.Equal("INV47", withoutSpaces.Result);
        }

        private static XElement Letter(char c, int x, int y)
        {
            return new DravobexOcrLetter(c) { X = x, Y = y, Width = 18, Height = 30 }.ToXml();
        }
    }
}
