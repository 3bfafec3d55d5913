/*
 * Runs OCR jobs (barcode extraction, text extraction, layout file creation and orientation
 * detection) outside the current process by building a CrossProcess request and passing it to
 * CrossProcess.RunExternalOcr. Each job then either returns the unwrapped results or reports the
 * error message, by throwing or through an out parameter. Each single-input overload wraps its
 * input in a one-element array and returns element 0 of the batch result. The nested
 * [Serializable] types model those results: a Document holds Pages, and each Page holds text and
 * barcode blocks, while OrientationDocument holds per-page angles. A separate holder bundles the
 * delegates that drive a GdPicture 2D barcode scan.
 */
using Newtonsoft.Json.Linq;
using IronOcr;
using System;
using System.Linq;
using System.Windows;

namespace Dravobex.Ocr.Imaging.Recognition
{
    public class DocumentRecognition
    {
        /// <summary>
        /// Shared instance; the class has no instance fields, so every call depends only on its
        /// arguments.
        /// </summary>
        public static readonly DocumentRecognition Instance = new DocumentRecognition();

        /// <summary>
        /// Index 0 assumes the batch returns at least one Document; an empty Results array would
        /// throw IndexOutOfRangeException here.
        /// </summary>
        public Document ExtractBarcodesExternal(OcrInput ocrInput, BarcodeTypeAgnosticType barcodeType,
            TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
        {
            return this.ExtractBarcodesExternal(new[] { ocrInput }, new[] { barcodeType },
                tesseractConfiguration, correctSkew)[0];
        }

        /// <summary>
        /// Arrays and options go into one request unchanged; any failure throws
        /// OperationFailedException, so callers get either every result or none.
        /// </summary>
        public Document[] ExtractBarcodesExternal(OcrInput[] ocrInputs, BarcodeTypeAgnosticType[] barcodeTypes,
            TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
        {
            
            var extractBarcodesRequest = new CrossProcess.ExtractBarcodesRequest(
                ocrInputs, barcodeTypes, tesseractConfiguration, correctSkew);
            CrossProcess.ExtractBarcodesResult result = CrossProcess.RunExternalOcr<CrossProcess.ExtractBarcodesResult>(extractBarcodesRequest);
            if (result.Success)
            {
                return result.Results;
            }
            else
            {
                throw new OperationFailedException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Same wrapping as the barcode overload: one-element array in, element 0 out.
        /// </summary>
        public Document ExtractTextExternal(OcrInput ocrInput, TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
        {
            return this.ExtractTextExternal(new[] { ocrInput }, tesseractConfiguration, correctSkew)[0];
        }

        /// <summary>
        /// Mirrors the barcode batch method, but builds an ExtractTextRequest with no barcode
        /// types; the variable name is kept from the barcode version.
        /// </summary>
        public Document[] ExtractTextExternal(OcrInput[] ocrInputs, TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
        {
            var extractBarcodesRequest = new CrossProcess.ExtractTextRequest(
                ocrInputs, tesseractConfiguration, correctSkew);
            CrossProcess.ExtractTextResult result = CrossProcess.RunExternalOcr<CrossProcess.ExtractTextResult>(extractBarcodesRequest);
            if(result.Success)
            {
                return result.Results;
            }
            else
            {
                throw new OperationFailedException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Unlike the other jobs, failure is reported through the return value and errorMessage
        /// instead of an exception; no per-input results are returned.
        /// </summary>
        public bool CreateLayoutFilesExternal(CrossProcess.CreateLayoutFilesRequest.InputWithOutput[] inputs, out string errorMessage,
            TesseractConfiguration tesseractConfiguration = null, bool correctSkew = false)
        {
            var request = new CrossProcess.CreateLayoutFilesRequest(
                inputs, tesseractConfiguration, correctSkew);
            CrossProcess.CreateLayoutFilesResultCollection result = CrossProcess.RunExternalOcr<CrossProcess.CreateLayoutFilesResultCollection>(request);
            // errorMessage is an out parameter, so it is assigned on both paths, as null on
            // success.
            errorMessage = result.Success ? null : result.ErrorMessage;
            return result.Success;
        }

        /// <summary>
        /// Returns element 0 of a per-page array, so for a multi-page input only the first page's
        /// angle comes back.
        /// </summary>
        public int GetImageOrientationExternal(OcrInput ocrInput)
        {
            return
                this.GetImageOrientationExternal(new[] { ocrInput })[0];
        }

        /// <summary>
        /// Orientation detection always runs with no Tesseract configuration and no skew
        /// correction.
        /// </summary>
        public int[] GetImageOrientationExternal(OcrInput[] ocrInputs)
        {
            var request = new CrossProcess.GetImageOrientationRequest(
                ocrInputs, tesseractConfiguration: null, correctSkew: false);
            CrossProcess.GetImageOrientationResultCollection result = CrossProcess.RunExternalOcr<CrossProcess.GetImageOrientationResultCollection>(request);
            if (result.Success)
            {
                // Pages of all results are flattened in order, so the array has one entry per
                // page, not per input; for inputs of 2 and 3 pages it holds 5 angles, and mapping
                // them back needs each input's page count.
                return result.SelectMany(x => x.Result.Pages.Select(y => y.OrientationInDegrees)).ToArray();
            }
            else
            {
                throw new OperationFailedException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Generic page container; Pages is readonly but the array elements can still be replaced,
        /// and a null array is accepted.
        /// </summary>
        [Serializable]
        public abstract class DocumentBase<T>
        {
            #region Members public

            public readonly T[] Pages;

            #endregion
            #region Constructors public

            public DocumentBase(T[] pages)
            {
                this.Pages = pages;
            }

            #endregion
        }

        /// <summary>
        /// Holds a page's angle and its confidence exactly as passed in; no range is enforced.
        /// </summary>
        [Serializable]
        public class OrientationPage
        {
            public readonly int OrientationInDegrees;
            public readonly float Confidence;

            public OrientationPage(int orientationInDegrees, float confidence)
            {
                this.OrientationInDegrees = orientationInDegrees;
                this.Confidence = confidence;
            }
        }

        [Serializable]
        public class OrientationDocument : DocumentBase<OrientationPage>
        {
            public OrientationDocument(OrientationPage[] pages) : base(pages)
            { }
        }

        [Serializable]
        public class Document : DocumentBase<Page>
        {
            public Document(Page[] pages) : base(pages)
            { }
        }

        /// <summary>
        /// Text and Barcodes default to null, so a page built without one of them holds null rather
        /// than an empty array; readers must check for null.
        /// </summary>
        [Serializable]
        public class Page
        {
            public readonly TextBlockInformation[] Text;
            public readonly BarcodeBlockInformation[] Barcodes;

            public Page(TextBlockInformation[] text = null, BarcodeBlockInformation[] barcodes = null)
            {
                this.Text = text;
                this.Barcodes = barcodes;
            }
        }

        /// <summary>
        /// Constructors go through the ElementType setter, so a type other than PET_Text or
        /// PET_Barcode throws ArgumentException at construction.
        /// </summary>
        [Serializable]
        public abstract class BlockInformationBase
        {
            #region Constructors protected

            public BlockInformationBase(PageElementTypeEnum elementType, Rect rectangle)
            {
                this.ElementType = elementType;
                this.Rectangle = rectangle;
            }

            /// <summary>
            /// Only this constructor sets Id; the other one leaves it at the default Guid.
            /// </summary>
            public BlockInformationBase(Guid id, PageElementTypeEnum elementType, Rect rectangle)
                : this(elementType, rectangle)
            {
                this.Id = id;
            }

            #endregion
            #region Properties public

            /// <summary>
            /// The private setter means Id cannot change after construction.
            /// </summary>
            public Guid Id { get; private set; }

            PageElementTypeEnum _elementType;
            public PageElementTypeEnum ElementType
            {
                get { return _elementType; }
                set
                {
                    if (value == PageElementTypeEnum.PET_Text || value == PageElementTypeEnum.PET_Barcode)
                    {
                        _elementType = value;
                    }
                    else
                    {
                        throw new ArgumentException("Value must be either PET_Barcode or PET_Text.");
                    }
                }
            }

            /// <summary>
            /// Rectangle is set by the constructors, while ActualRectangle is never set there and
            /// stays a default Rect until assigned.
            /// </summary>
            public Rect Rectangle { get; set; }

            public Rect ActualRectangle { get; set; }

            #endregion
        }

        [Serializable]
        public abstract class BlockWithTextInformationBase : BlockInformationBase
        {
            #region Constructors protected

            public BlockWithTextInformationBase(PageElementTypeEnum elementType, Rect rectangle)
                : base(elementType, rectangle)
            { }

            public BlockWithTextInformationBase(Guid id, PageElementTypeEnum elementType, Rect rectangle)
                : base(id, elementType, rectangle)
            { }

            #endregion
            #region Properties public

            /// <summary>
            /// RecognizedText and ConfidenceScoringPercentage are not set by any constructor and
            /// must be filled in afterwards.
            /// </summary>
            public string RecognizedText { get; set; }

            public float ConfidenceScoringPercentage { get; set; }

            #endregion
        }

        [Serializable]
        public class TextBlockInformation : BlockWithTextInformationBase
        {
            #region Constructors public

            /// <summary>
            /// The handprinting marking type and cell count are stored under the shorter names
            /// FieldMarkingType and CellsCount; no range check is made on the count.
            /// </summary>
            public TextBlockInformation(Rect rectangle, IndexFieldTypeType indexFieldType,
                FieldMarkingTypeEnum handprintingFieldMarkingType, int handprintingCellsCount)
                : base(PageElementTypeEnum.PET_Text, rectangle)
            {
                this.IndexFieldTypeType = indexFieldType;
                this.FieldMarkingType = handprintingFieldMarkingType;
                this.CellsCount = handprintingCellsCount;
            }

            public TextBlockInformation(Guid id, Rect rectangle, IndexFieldTypeType indexFieldType,
                FieldMarkingTypeEnum handprintingFieldMarkingType, int handprintingCellsCount)
                : base(id, PageElementTypeEnum.PET_Text, rectangle)
            {
                this.IndexFieldTypeType = indexFieldType;
                this.FieldMarkingType = handprintingFieldMarkingType;
                this.CellsCount = handprintingCellsCount;
            }

            #endregion
            #region Properties public

            /// <summary>
            /// Unlike ElementType, this setter does no validation; any IndexFieldTypeType value is
            /// stored.
            /// </summary>
            private IndexFieldTypeType _indexFieldType;
            public IndexFieldTypeType IndexFieldTypeType
            {
                get { return _indexFieldType; }
                set
                {
                    _indexFieldType = value;
                }
            }

            public FieldMarkingTypeEnum FieldMarkingType { get; set; }

            public int CellsCount { get; set; }

            #endregion
        }

        [Serializable]
        public class BarcodeBlockInformation : BlockWithTextInformationBase
        {
            #region Constructors public

            /// <summary>
            /// Both constructors fix the element type to PET_Barcode, so the base check always
            /// passes here.
            /// </summary>
            public BarcodeBlockInformation(Rect rectangle, BarcodeTypeAgnosticType barcodeType)
                : base(PageElementTypeEnum.PET_Barcode, rectangle)
            {
                this.BarcodeType = barcodeType;
            }

            public BarcodeBlockInformation(Guid id, Rect rectangle, BarcodeTypeAgnosticType barcodeType)
                : base(id, PageElementTypeEnum.PET_Barcode, rectangle)
            {
                this.BarcodeType = barcodeType;
            }

            #endregion
            #region Properties public

            public BarcodeTypeAgnosticType BarcodeType { get; set; }

            #endregion
        }
        
        /// <summary>
        /// Bundles the calls for one barcode scan: DoScan runs it, GetBarcodeCount gives the number
        /// found, the int-indexed getters read each barcode's coordinates and value, and Clear
        /// resets state.
        /// </summary>
        internal class GdPicture2DBarcodeReaderDelegate
        {
            #region Constructors public

            public GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType handledBarcodeTypes,
                Func<int, BarcodeTypeAgnosticType> barcodeTypeGetter, Func<int, int, GdPicture14.GdPictureStatus> doScan,
                Func<int> getBarcodeCount, Func<int, int> getBarcodeX1, Func<int, int> getBarcodeY1,
                Func<int, int> getBarcodeX2, Func<int, int> getBarcodeY4, Func<int, string> getBarcodeValue, Action clear)
            {
                this.HandledBarcodeTypes = handledBarcodeTypes;
                this.BarcodeTypeGetter = barcodeTypeGetter;
                // The throw expressions reject a missing scan callback at construction instead of
                // at first use.
                this.DoScan = doScan ?? throw new ArgumentNullException("doScan");
                this.GetBarcodeCount = getBarcodeCount ?? throw new ArgumentNullException("getBarcodeCount");
                this.GetBarcodeX1 = getBarcodeX1 ?? throw new ArgumentNullException("getBarcodeX1");
                this.GetBarcodeY1 = getBarcodeY1 ?? throw new ArgumentNullException("getBarcodeY1");
                this.GetBarcodeX2 = getBarcodeX2 ?? throw new ArgumentNullException("getBarcodeX2");
                this.GetBarcodeY4 = getBarcodeY4 ?? throw new ArgumentNullException("getBarcodeY4");
                this.GetBarcodeValue = getBarcodeValue ?? throw new ArgumentNullException("getBarcodeValue");
                this.Clear = clear ?? throw new ArgumentNullException("clear");
            }

            #endregion
            #region Members public

            public readonly BarcodeTypeAgnosticType HandledBarcodeTypes;
            /// <summary>
            /// Neither HandledBarcodeTypes nor BarcodeTypeGetter is null-checked, so
            /// BarcodeTypeGetter may be null and callers must allow for that.
            /// </summary>
            public readonly Func<int, BarcodeTypeAgnosticType> BarcodeTypeGetter;

            public readonly Func<int, int, GdPicture14.GdPictureStatus> DoScan;
            public readonly Func<int> GetBarcodeCount;
            public readonly Func<int, int> GetBarcodeX1;
            public readonly Func<int, int> GetBarcodeY1;
            public readonly Func<int, int> GetBarcodeX2;
            public readonly Func<int, int> GetBarcodeY4;
            public readonly Func<int, string> GetBarcodeValue;
            public readonly Action Clear;

            #endregion
        }
    }
}
