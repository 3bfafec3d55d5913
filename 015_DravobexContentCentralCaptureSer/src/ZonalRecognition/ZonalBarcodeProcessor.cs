using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.ContentCentral.OcrPlugins;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    /// <summary>
    /// Reads the barcode nearest a zone's position. A page is decoded once and every zone of that
    /// page is picked from the same decode. With advanced image preparation the page as captured
    /// is read first and the bitonal copy only when that finds nothing, unless SkipBitonalFallback
    /// is set; otherwise only the bitonal copy is read.
    /// </summary>
    public class ZonalBarcodeProcessor : ZonalProcessorBase
    {
        private readonly BarcodeReader _reader = new BarcodeReader();
        private Guid? _decodedPageId;
        private BarcodeReader.PageDecode _originalDecode;
        private BarcodeReader.PageDecode _bitonalDecode;

        public ZonalBarcodeProcessor(string workingFolder)
            : base(workingFolder)
        {
        }

        public BarcodeEngineKind BarcodeEngine { get; set; }

        public bool AdvancedImagePreparationEnabled { get; set; }

        public bool SkipBitonalFallback { get; set; }

        /// <summary>
        /// The zone always gives a result; it is empty when no barcode lies within the zone's
        /// tolerances.
        /// </summary>
        public override RecognitionZone PerformZonalRecognition(DocTypeFieldRecognitionZone zone, CaptureJobSinglePageImageItem page)
        {
            if (_decodedPageId != page.Id)
            {
                _decodedPageId = page.Id;
                _originalDecode = null;
                _bitonalDecode = null;
            }
            _reader.Engine = this.BarcodeEngine;

            CaptureJobSinglePageImageItemData data = page.CaptureJobSinglePageImageItemData;
            BarcodeInfo barcode = null;
            if (this.AdvancedImagePreparationEnabled && data.ItemData != null)
            {
                if (_originalDecode == null)
                    _originalDecode = _reader.DecodePage(data.ItemData, GdImage.BarcodeType.Any, GdImage.ScanMode.BestQuality);
                barcode = SelectForZone(_originalDecode, zone);
                if (barcode != null || this.SkipBitonalFallback)
                    return ToRecognitionZone(zone, barcode);
            }

            if (_bitonalDecode == null)
                _bitonalDecode = _reader.DecodePage(data.ItemDataCcittGroup4, GdImage.BarcodeType.Any, GdImage.ScanMode.BestQuality);
            barcode = SelectForZone(_bitonalDecode, zone);
            return ToRecognitionZone(zone, barcode);
        }

        private BarcodeInfo SelectForZone(BarcodeReader.PageDecode decode, DocTypeFieldRecognitionZone zone)
        {
            return _reader.SelectForZone(decode,
                zone.LeftPosition.GetValueOrDefault(),
                zone.TopPosition.GetValueOrDefault(),
                zone.HorizontalTolerance.GetValueOrDefault(),
                zone.VerticalTolerance.GetValueOrDefault(),
                zone.CustomBarcodeTypeEnum);
        }

        private static RecognitionZone ToRecognitionZone(DocTypeFieldRecognitionZone zone, BarcodeInfo barcode)
        {
            RecognitionZone result = new RecognitionZone(new OcrZone(
                zone.LeftPosition.GetValueOrDefault(),
                zone.TopPosition.GetValueOrDefault(),
                zone.Width.GetValueOrDefault(),
                zone.Height.GetValueOrDefault(),
                zone));
            if (barcode != null)
            {
                result.Result = barcode.Value;
                result.HasChecksum = barcode.HasChecksum;
            }
            return result;
        }
    }
}
