using System;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding {
    /// <summary>
    /// Recognises a QCard page: its Code 39 version barcode carries QCard.QCardVersionCurrent, and
    /// its Code 39 id barcode the card's BarcodeIdLength-character id. The engine and reading mode
    /// come from the OCR settings.
    /// </summary>
    public class QCardReader {
        private readonly BarcodeReader _reader = new BarcodeReader();

        public QCardReader() {
            var settings = new XmlKeyedSection.OcrSettings();
            _reader.Engine = settings.BarcodeEngine;
            PreferFastProfile = settings.BarcodeReadingMode == BarcodeReadingModeKind.Fast;
        }

        public bool PreferFastProfile {
            get { return _reader.PreferFastProfile; }
            set { _reader.PreferFastProfile = value; }
        }

        /// <summary>
        /// True when the page has the version barcode; barcode is then the id barcode's value,
        /// or empty when it could not be read. The stream is read from its start, so the same
        /// stream can be scanned again.
        /// </summary>
        public bool IsQCard(Stream imageStream, out string barcode, Utility.GdImage.ScanMode scanMode) {
            barcode = string.Empty;
            byte[] data;
            imageStream.Position = 0;
            using (var copy = new MemoryStream()) {
                imageStream.CopyTo(copy);
                data = copy.ToArray();
            }

            bool isQCard = false;
            foreach (BarcodeInfo info in _reader.ReadBarcodes(data, Utility.GdImage.BarcodeType.Code39, scanMode)) {
                string value = (info.Value ?? string.Empty).Trim();
                if (value == QCard.QCardVersionCurrent) {
                    isQCard = true;
                }
                else if (value.Length == QCard.BarcodeIdLength) {
                    barcode = value;
                }
            }
            if (!isQCard) {
                barcode = string.Empty;
            }
            return isQCard;
        }
    }
}
