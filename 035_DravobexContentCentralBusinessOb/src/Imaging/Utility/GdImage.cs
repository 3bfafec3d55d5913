/*
 * Wraps one GdPictureImaging engine so the rest of the business layer can load, inspect, convert,
 * save and barcode-scan images through integer image handles. Most instance methods forward one
 * call to the engine, log the arguments and outcome at Verbose or Error level under the "Imaging"
 * category, and translate the engine's GdPictureStatus into the local Status enum. Barcode reading
 * is stateful: a scan stores its results in the engine, and the count, type, value and coordinate
 * getters then read those stored results by index until they are cleared. The region of interest
 * is also held by the engine rather than by an image. Static helpers convert barcode types, scan
 * modes and statuses to and from display strings and engine enums.
 */
using System;
using GdPicture14;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Utility
{
	/// <summary>
	/// Holds one GdPictureImaging per instance; image handles returned by the Load, Create and Clip
	/// methods are only meaningful to that engine, so a handle must go back to the GdImage (or
	/// shared engine) that produced it.
	/// </summary>
	public class GdImage
	{

		#region	Public Constants ///////////////////////////////////////////////

		/// <summary>
		/// Text used for BarcodeType.Any in both directions; unlike every other barcode name it is
		/// a fixed, non-localized string, so it parses the same whatever the UI culture.
		/// </summary>
		public const string BarcodeTypeAnyToken = "Any";

		#endregion	Public Constants ///////////////////////////////////////////////


		#region	Public Enums ///////////////////

		/// <summary>
		/// Each named symbology occupies its own bit, from 1 &lt;&lt; 0 (Industrial2of5) up to 1
		/// &lt;&lt; 20 (Add2), so values are distinct and could be combined as a mask; the members
		/// are listed out of bit order.
		/// </summary>
		public enum BarcodeType
		{
			/// <summary>
			/// -1 has every bit set in two's complement, so it covers all of the single-bit members
			/// at once; the conversions to engine types have no case for it and fall through to
			/// their defaults.
			/// </summary>
			Any =					-1,
			/// <summary>
			/// Zero means no symbology; it is also the fallback for unknown text and unknown engine
			/// types.
			/// </summary>
			None =					0,
			Codabar =				1 << 6,
			Code128 =				1 << 12,
			Code39 =				1 << 5,
			Ean13 =					1 << 15,
			Ean8 =					1 << 17,
			Industrial2of5 =		1 << 0,
			Interleaved2of5 =		1 << 2,
			Matrix2of5 =			1 << 4,
			UpcA =					1 << 16,
			UpcE =					1 << 18,
			Code93 =				1 << 14,
			Add2 =					1 << 20,
			Add5 =					1 << 19,
			BcdMatrix =				1 << 7,
			DataLogic2of5 =			1 << 8,
			Iata2of5 =				1 << 3,
			Inverted2of5 =			1 << 1
		};

		/// <summary>
		/// Members carry the same names as the engine's GdPictureStatus and are numbered explicitly
		/// in groups (Twain in the 30s, Internet from 100, PDF from 500, barcode writing from 1001
		/// and so on), so the gaps in numbering are intentional and casts between this enum and
		/// integers stay stable.
		/// </summary>
		public enum Status
		{
			OK										=	0,
			GenericError							=	1,
			InvalidParameter						=	2,
			OutOfMemory								=	3,
			ObjectBusy								=	4,
			InsufficientBuffer						=	5,
			NotImplemented							=	6,
			Win32Error								=	7,
			WrongState								=	8,
			Aborted									=	9,
			FileNotFound							=	10,
			ValueOverflow							=	11,
			AccessDenied							=	12,
			UnknownImageFormat						=	13,
			FontFamilyNotFound						=	14,
			FontStyleNotFound						=	15,
			NotTrueTypeFont							=	16,
			UnsupportedGdiplusVersion				=	17,
			GdiplusNotInitialized					=	18,
			PropertyNotFound						=	19,
			PropertyNotSupported					=	20,
			ProfileNotFound							=	21,
			UnsupportedImageFormat					=	22,
			TemplateNotFound						=	23,
											
			/// <summary>
			/// Twain codes skip 35, so TwainInvalidTransferMode is 36 rather than the next value.
			/// </summary>
			TwainError								=	30,
			WrongGdTwainVersion						=	31,
			BadTwainState							=	32,
			TwainTransferCanceled                   =	33,
			TwainTransferError						=	34,
			TwainInvalidTransferMode				=	36,
											
			CanNotCreateFile						=	41,
											
			InvalidBarCode							=	50,
											
			NotIndexedPixelFormat					=	61,
			UnsupportedPixelFormat					=	62,
											
			InvalidPDFHandle						=	63,
											
			InternetOpenError						=	100,
			InternetConnectError					=	101,
			InternetHttpOpenRequestError			=	102,
			InternetHttpQueryError					=	103,
			InternetHttpSendRequestError			=	104,
			InternetHttpInvalidFileLength			=	105,
			InternetHttpTransferError				=	106,
											
			InternetFtpGetFileError					=	300,
			InternetFtpWriteFileError				=	301,
											
			PdfRasterizerPluginNotLoaded			=	500,
			PdfRasterizerCanNotBeDecrypted			=	501,
			PdfRasterizerPasswordNeeded				=	502,
			PdfRasterizerBadPassword				=	503,
			PdfRasterizerCanNotOpenFile				=	504,
			PdfRasterizerRenderingPageError			=	505,
			PdfRasterizerGenericError				=	506,
			PdfErrorAddingImage						=	600,
			PdfDocumentMustBeUnencrypted			=	601,
											
			GdimgplugDllRequired					=	700,
			WrongGdimgplugVersion					=	701,
											
			OCRTesseractDllRequired					=	800,
			OCRDictionaryNotFound					=	801,
			OCRUnhandledException					=	802,
											
			/// <summary>
			/// Barcode writing validation codes; Barcode1DWrite can return these when the data does
			/// not suit the chosen symbology.
			/// </summary>
			BarcodeInvalidLength					=	1001,
			BarcodeInvalidStart						=	1002,
			BarcodeInvalidStop						=	1003,
			BarcodeLengthMustBe13or14				=	1004,
			BarcodeNotNumeric						=	1005,
			BarcodeCanNotDetermineStart				=	1006,
			BarcodeUnknownStartType					=	1007,
			BarcodeNoStartInCurrentCodeSet			=	1008,
			BarcodeCouldNotInsertStart				=	1009,
			BarcodeNoEncodingValueFound				=	1010,
			BarcodeInvalidData						=	1011,
			BarcodeInvalidDestinationSize			=	1012,
			BarcodeInvalidManufacturerCode			=	1013,
			BarcodeLengthMustBe7or8					=	1014,
			BarcodeLengthMustBeMultipleOf2			=	1015,
			BarcodeMustStartWith978orBadLength		=	1016,
			BarcodeMustStartWith49					=	1017,
			BarcodeBarcodeLengthMustBe5or6or9or11	=	1018,
			BarcodeBarcodeLengthMustBe12			=	1019,
			BarcodeBarcodeLengthMustBe8or12			=	1020,
			BarcodeBarcodeMustBinaryChar			=	1021,
			BarcodeIllegalUPCA						=	1022,
			BarcodeBarcodeLengthMustBe2				=	1023,
			BarcodeBarcodeLengthMustBe5				=	1024,
			BarcodeLengthMustBe12or13				=	1025,
			BarcodeLengthMustBe11or12				=	1026,
											
			Barcode1DReaderPluginNotLoaded			=	1100,
			Barcode1DReaderUnknownError				=	1101,
											
			BarcodeDataMatrixReaderPluginNotLoaded	=	1200,
			BarcodeDataMatrixReaderUnknownError		=	1201,
											
			EncryptionSchemeNotSupported			=	2000,
											
			JBIG2PluginNotLoaded					=	3000,
											
			InvalidLicense							=	9999,
						
			WIAGenericError							=	20000
		};

		/// <summary>
		/// Only BestSpeed has a dedicated engine mapping; every other value, including BestQuality
		/// and out-of-range casts, is treated as best quality when scanning.
		/// </summary>
		public enum ScanMode
		{
			BestSpeed		=	0,
			BestQuality		=	1
		};

		#endregion	Public Enums ///////////////////

		#region	Public Static Methods ///////////////////

		/// <summary>
		/// Produces the user-facing name for a barcode type, used as the inverse of
		/// ParseBarcodeType. Any maps to the fixed token, the symbologies map to localized resource
		/// strings, and any value not listed (for example a combined mask such as Code39 | Code128)
		/// falls back to the None text.
		/// </summary>
		public static string ConvertBarcodeTypeToString(BarcodeType type)
		{
			switch(type)
			{
				case BarcodeType.Any:					return	BarcodeTypeAnyToken;
				case BarcodeType.None:					return	LocalizedResources.SR_Barcode_None;
				case BarcodeType.Codabar:				return	LocalizedResources.SR_Barcode_Codabar;
				case BarcodeType.Code128:				return	LocalizedResources.SR_Barcode_Code128;
				case BarcodeType.Code39:				return	LocalizedResources.SR_Barcode_Code39;
				case BarcodeType.Ean13:					return	LocalizedResources.SR_Barcode_EAN13;
				case BarcodeType.Ean8:					return	LocalizedResources.SR_Barcode_EAN8;
				case BarcodeType.Industrial2of5:		return	LocalizedResources.SR_Barcode_Industrial2of5;
				case BarcodeType.Interleaved2of5:		return	LocalizedResources.SR_Barcode_Interleaved2of5;
				case BarcodeType.Matrix2of5:			return	LocalizedResources.SR_Barcode_Matrix2of5;
				case BarcodeType.UpcA:					return	LocalizedResources.SR_Barcode_UPCA;
				case BarcodeType.UpcE:					return	LocalizedResources.SR_Barcode_UPCE;
				case BarcodeType.Code93:				return	LocalizedResources.SR_Barcode_Code93;
				case BarcodeType.Add2:					return	LocalizedResources.SR_Barcode_ADD2;
				case BarcodeType.Add5:					return	LocalizedResources.SR_Barcode_ADD5;
				case BarcodeType.BcdMatrix:				return	LocalizedResources.SR_Barcode_BcdMatrix;
				case BarcodeType.DataLogic2of5:			return	LocalizedResources.SR_Barcode_DataLogic2of5;
				case BarcodeType.Iata2of5:				return	LocalizedResources.SR_Barcode_Iata2of5;
				case BarcodeType.Inverted2of5:			return	LocalizedResources.SR_Barcode_Inverted2of5;
				default:								return	LocalizedResources.SR_Barcode_None;
			}
		}

		/// <summary>
		/// Matches the text against the Any token and then each localized name in turn, using
		/// string.Equals, which is ordinal and case-sensitive, so "code39" does not match a
		/// resource that reads "Code39". Unmatched text returns None; a null text throws
		/// NullReferenceException because Equals is called on it.
		/// </summary>
		public static BarcodeType ParseBarcodeType(string text)
		{
			if(text.Equals(BarcodeTypeAnyToken))
				return	BarcodeType.Any;
			if(text.Equals(LocalizedResources.SR_Barcode_None))
				return	BarcodeType.None;
			if(text.Equals(LocalizedResources.SR_Barcode_ADD2))
				return	BarcodeType.Add2;
			if(text.Equals(LocalizedResources.SR_Barcode_ADD5))
				return	BarcodeType.Add5;
			if(text.Equals(LocalizedResources.SR_Barcode_BcdMatrix))
				return	BarcodeType.BcdMatrix;
			if(text.Equals(LocalizedResources.SR_Barcode_Codabar))
				return	BarcodeType.Codabar;
			if(text.Equals(LocalizedResources.SR_Barcode_Code128))
				return	BarcodeType.Code128;
			if(text.Equals(LocalizedResources.SR_Barcode_Code39))
				return	BarcodeType.Code39;
			if(text.Equals(LocalizedResources.SR_Barcode_Code93))
				return	BarcodeType.Code93;
			if(text.Equals(LocalizedResources.SR_Barcode_DataLogic2of5))
				return	BarcodeType.DataLogic2of5;
			// EAN128 text has no member of its own and is folded into Code128, so parsing the
			// EAN128 name and converting back gives the Code128 name, not the original text.
			if(text.Equals(LocalizedResources.SR_Barcode_EAN128))
				return	BarcodeType.Code128;
			if(text.Equals(LocalizedResources.SR_Barcode_EAN13))
				return	BarcodeType.Ean13;
			if(text.Equals(LocalizedResources.SR_Barcode_EAN8))
				return	BarcodeType.Ean8;
			if(text.Equals(LocalizedResources.SR_Barcode_Iata2of5))
				return	BarcodeType.Iata2of5;
			if(text.Equals(LocalizedResources.SR_Barcode_Industrial2of5))
				return	BarcodeType.Industrial2of5;
			if(text.Equals(LocalizedResources.SR_Barcode_Interleaved2of5))
				return	BarcodeType.Interleaved2of5;
			if(text.Equals(LocalizedResources.SR_Barcode_Inverted2of5))
				return	BarcodeType.Inverted2of5;
			if(text.Equals(LocalizedResources.SR_Barcode_Matrix2of5))
				return	BarcodeType.Matrix2of5;
			if(text.Equals(LocalizedResources.SR_Barcode_UPCA))
				return	BarcodeType.UpcA;
			if(text.Equals(LocalizedResources.SR_Barcode_UPCE))
				return	BarcodeType.UpcE;
			return	BarcodeType.None;
		}

		/// <summary>
		/// Translates a symbology reported by the engine after a scan into the local enum; the
		/// engine's Standard2of5 is surfaced as Industrial2of5, and any engine type without a case
		/// becomes None.
		/// </summary>
		private BarcodeType ConvertBarcode1DReaderTypeToBarcodeType(Barcode1DReaderType type)
		{
			switch(type)
			{
				case Barcode1DReaderType.None:					return	BarcodeType.None;
				case Barcode1DReaderType.Standard2of5:			return	BarcodeType.Industrial2of5;
				case Barcode1DReaderType.Interleaved2of5:		return	BarcodeType.Interleaved2of5;
				case Barcode1DReaderType.Matrix2of5:			return	BarcodeType.Matrix2of5;
				case Barcode1DReaderType.Code39:				return	BarcodeType.Code39;
				case Barcode1DReaderType.Code128:				return	BarcodeType.Code128;
				case Barcode1DReaderType.Codabar:				return	BarcodeType.Codabar;
				case Barcode1DReaderType.Code93:				return	BarcodeType.Code93;
				case Barcode1DReaderType.Ean13:					return	BarcodeType.Ean13;
				case Barcode1DReaderType.UPCA:					return	BarcodeType.UpcA;
				case Barcode1DReaderType.Ean8:					return	BarcodeType.Ean8;
				case Barcode1DReaderType.UPCE:					return	BarcodeType.UpcE;
				case Barcode1DReaderType.Inverted2of5:			return	BarcodeType.Inverted2of5;
				case Barcode1DReaderType.BcdMatrix:				return	BarcodeType.BcdMatrix;
				case Barcode1DReaderType.DataLogic2of5:			return	BarcodeType.DataLogic2of5;
				case Barcode1DReaderType.Iata2of5:				return	BarcodeType.Iata2of5;
				case Barcode1DReaderType.Add5:					return	BarcodeType.Add5;
				case Barcode1DReaderType.Add2:					return	BarcodeType.Add2;
				default:										return	BarcodeType.None;
			}
		}

		/// <summary>
		/// Any value other than BestSpeed yields BestQuality, so a cast such as (ScanMode)7 scans
		/// at best quality rather than failing.
		/// </summary>
		private Barcode1DReaderScanMode ConvertScanModeToBarcode1DReaderScanMode(ScanMode scanMode)
		{
			switch(scanMode)
			{
				case ScanMode.BestSpeed:		return	Barcode1DReaderScanMode.BestSpeed;
				default:						return	Barcode1DReaderScanMode.BestQuality;
			}
		}

		/// <summary>
		/// Used only for log text; an unexpected value is shown with its number, for example
		/// (ScanMode)5 gives "UnknownScanMode5".
		/// </summary>
		private string ConvertScanModeToString(ScanMode scanMode)
		{
			switch(scanMode)
			{
				case ScanMode.BestSpeed:		return	"BestSpeed";
				case ScanMode.BestQuality:		return	"BestQuality";
				default:						return	"UnknownScanMode" + ((int)scanMode).ToString();
			}
		}

		/// <summary>
		/// Builds the focus type passed to the engine scan; Industrial2of5 becomes Standard2of5,
		/// and None, Any and any unlisted or combined value all become Barcode1DReaderType.None.
		/// </summary>
		private Barcode1DReaderType ConvertBarcodeTypeToBarcode1DReaderType(BarcodeType type)
		{
			switch(type)
			{
				case BarcodeType.None:					return	Barcode1DReaderType.None;
				case BarcodeType.Industrial2of5:		return	Barcode1DReaderType.Standard2of5;
				case BarcodeType.Interleaved2of5:		return	Barcode1DReaderType.Interleaved2of5;
				case BarcodeType.Matrix2of5:			return	Barcode1DReaderType.Matrix2of5;
				case BarcodeType.Code39:				return	Barcode1DReaderType.Code39;
				case BarcodeType.Code128:				return	Barcode1DReaderType.Code128;
				case BarcodeType.Codabar:				return	Barcode1DReaderType.Codabar;
				case BarcodeType.Code93:				return	Barcode1DReaderType.Code93;
				case BarcodeType.Ean13:					return	Barcode1DReaderType.Ean13;
				case BarcodeType.UpcA:					return	Barcode1DReaderType.UPCA;
				case BarcodeType.Ean8:					return	Barcode1DReaderType.Ean8;
				case BarcodeType.UpcE:					return	Barcode1DReaderType.UPCE;
				case BarcodeType.Inverted2of5:			return	Barcode1DReaderType.Inverted2of5;
				case BarcodeType.BcdMatrix:				return	Barcode1DReaderType.BcdMatrix;
				case BarcodeType.DataLogic2of5:			return	Barcode1DReaderType.DataLogic2of5;
				case BarcodeType.Iata2of5:				return	Barcode1DReaderType.Iata2of5;
				case BarcodeType.Add5:					return	Barcode1DReaderType.Add5;
				case BarcodeType.Add2:					return	Barcode1DReaderType.Add2;
				default:								return	Barcode1DReaderType.None;
			}
		}

		/// <summary>
		/// Maps engine statuses onto the local enum by name so callers never depend on GdPicture
		/// types; any engine status without a case here, including ones added in later engine
		/// releases, is reported as GenericError rather than passed through numerically.
		/// </summary>
		private static Status ConvertGdPictureStatusToStatus(GdPictureStatus status)
		{
			switch(status)
			{
				case GdPictureStatus.OK:										return	Status.OK;
				case GdPictureStatus.GenericError:								return	Status.GenericError;
				case GdPictureStatus.InvalidParameter:							return	Status.InvalidParameter;
				case GdPictureStatus.OutOfMemory:								return	Status.OutOfMemory;
				case GdPictureStatus.ObjectBusy:								return	Status.ObjectBusy;
				case GdPictureStatus.InsufficientBuffer:						return	Status.InsufficientBuffer;
				case GdPictureStatus.NotImplemented:							return	Status.NotImplemented;
				case GdPictureStatus.Win32Error:								return	Status.Win32Error;
				case GdPictureStatus.WrongState:								return	Status.WrongState;
				case GdPictureStatus.Aborted:									return	Status.Aborted;
				case GdPictureStatus.FileNotFound:								return	Status.FileNotFound;
				case GdPictureStatus.ValueOverflow:								return	Status.ValueOverflow;
				case GdPictureStatus.AccessDenied:								return	Status.AccessDenied;
				case GdPictureStatus.UnknownImageFormat:						return	Status.UnknownImageFormat;
				case GdPictureStatus.FontFamilyNotFound:						return	Status.FontFamilyNotFound;
				case GdPictureStatus.FontStyleNotFound:							return	Status.FontStyleNotFound;
				case GdPictureStatus.NotTrueTypeFont:							return	Status.NotTrueTypeFont;
				case GdPictureStatus.UnsupportedGdiplusVersion:					return	Status.UnsupportedGdiplusVersion;
				case GdPictureStatus.GdiplusNotInitialized:						return	Status.GdiplusNotInitialized;
				case GdPictureStatus.PropertyNotFound:							return	Status.PropertyNotFound;
				case GdPictureStatus.PropertyNotSupported:						return	Status.PropertyNotSupported;
				case GdPictureStatus.ProfileNotFound:							return	Status.ProfileNotFound;
				case GdPictureStatus.UnsupportedImageFormat:					return	Status.UnsupportedImageFormat;
				case GdPictureStatus.TemplateNotFound:							return	Status.TemplateNotFound;
										
				case GdPictureStatus.TwainError:								return	Status.TwainError;
				case GdPictureStatus.WrongGdTwainVersion:						return	Status.WrongGdTwainVersion;
				case GdPictureStatus.BadTwainState:								return	Status.BadTwainState;
				case GdPictureStatus.TwainTransferCanceled:						return	Status.TwainTransferCanceled;
				case GdPictureStatus.TwainTransferError:						return	Status.TwainTransferError;
				case GdPictureStatus.TwainInvalidTransferMode:					return	Status.TwainInvalidTransferMode;
										
				case GdPictureStatus.CanNotCreateFile:							return	Status.CanNotCreateFile;
										
				case GdPictureStatus.InvalidBarCode:							return	Status.InvalidBarCode;
										
				case GdPictureStatus.NotIndexedPixelFormat:						return	Status.NotIndexedPixelFormat;
				case GdPictureStatus.UnsupportedPixelFormat:					return	Status.UnsupportedPixelFormat;
										
				case GdPictureStatus.InvalidPDFHandle:							return	Status.InvalidPDFHandle;
										
				case GdPictureStatus.InternetOpenError:							return	Status.InternetOpenError;
				case GdPictureStatus.InternetConnectError:						return	Status.InternetConnectError;
				case GdPictureStatus.InternetHttpOpenRequestError:				return	Status.InternetHttpOpenRequestError;
				case GdPictureStatus.InternetHttpQueryError:					return	Status.InternetHttpQueryError;
				case GdPictureStatus.InternetHttpSendRequestError:				return	Status.InternetHttpSendRequestError;
				case GdPictureStatus.InternetHttpInvalidFileLength:				return	Status.InternetHttpInvalidFileLength;
				case GdPictureStatus.InternetHttpTransferError:					return	Status.InternetHttpTransferError;
										
				case GdPictureStatus.InternetFtpGetFileError:					return	Status.InternetFtpGetFileError;
				case GdPictureStatus.InternetFtpWriteFileError:					return	Status.InternetFtpWriteFileError;
										
				case GdPictureStatus.PdfErrorAddingImage:						return	Status.PdfErrorAddingImage;
				case GdPictureStatus.PdfDocumentMustBeUnencrypted:				return	Status.PdfDocumentMustBeUnencrypted;
										
				case GdPictureStatus.OCRTesseractDllRequired:					return	Status.OCRTesseractDllRequired;
				case GdPictureStatus.OCRDictionaryNotFound:						return	Status.OCRDictionaryNotFound;
				case GdPictureStatus.OCRUnhandledException:						return	Status.OCRUnhandledException;
										
				case GdPictureStatus.BarcodeInvalidLength:						return	Status.BarcodeInvalidLength;
				case GdPictureStatus.BarcodeInvalidStart:						return	Status.BarcodeInvalidStart;
				case GdPictureStatus.BarcodeInvalidStop:						return	Status.BarcodeInvalidStop;
				case GdPictureStatus.BarcodeLengthMustBe13or14:					return	Status.BarcodeLengthMustBe13or14;
				case GdPictureStatus.BarcodeNotNumeric:							return	Status.BarcodeNotNumeric;
				case GdPictureStatus.BarcodeCanNotDetermineStart:				return	Status.BarcodeCanNotDetermineStart;
				case GdPictureStatus.BarcodeUnknownStartType:					return	Status.BarcodeUnknownStartType;
				case GdPictureStatus.BarcodeNoStartInCurrentCodeSet:			return	Status.BarcodeNoStartInCurrentCodeSet;
				case GdPictureStatus.BarcodeCouldNotInsertStart:				return	Status.BarcodeCouldNotInsertStart;
				case GdPictureStatus.BarcodeNoEncodingValueFound:				return	Status.BarcodeNoEncodingValueFound;
				case GdPictureStatus.BarcodeInvalidData:						return	Status.BarcodeInvalidData;
				case GdPictureStatus.BarcodeInvalidDestinationSize:				return	Status.BarcodeInvalidDestinationSize;
				case GdPictureStatus.BarcodeInvalidManufacturerCode:			return	Status.BarcodeInvalidManufacturerCode;
				case GdPictureStatus.BarcodeLengthMustBe7or8:					return	Status.BarcodeLengthMustBe7or8;
				case GdPictureStatus.BarcodeLengthMustBeMultipleOf2:			return	Status.BarcodeLengthMustBeMultipleOf2;
				case GdPictureStatus.BarcodeMustStartWith978orBadLength:		return	Status.BarcodeMustStartWith978orBadLength;
				case GdPictureStatus.BarcodeMustStartWith49:					return	Status.BarcodeMustStartWith49;
				case GdPictureStatus.BarcodeBarcodeLengthMustBe5or6or9or11:		return	Status.BarcodeBarcodeLengthMustBe5or6or9or11;
				case GdPictureStatus.BarcodeBarcodeLengthMustBe12:				return	Status.BarcodeBarcodeLengthMustBe12;
				case GdPictureStatus.BarcodeBarcodeLengthMustBe8or12:			return	Status.BarcodeBarcodeLengthMustBe8or12;
				case GdPictureStatus.BarcodeBarcodeMustBinaryChar:				return	Status.BarcodeBarcodeMustBinaryChar;
				case GdPictureStatus.BarcodeIllegalUPCA:						return	Status.BarcodeIllegalUPCA;
				case GdPictureStatus.BarcodeBarcodeLengthMustBe2:				return	Status.BarcodeBarcodeLengthMustBe2;
				case GdPictureStatus.BarcodeBarcodeLengthMustBe5:				return	Status.BarcodeBarcodeLengthMustBe5;
				case GdPictureStatus.BarcodeLengthMustBe12or13:					return	Status.BarcodeLengthMustBe12or13;
				case GdPictureStatus.BarcodeLengthMustBe11or12:					return	Status.BarcodeLengthMustBe11or12;
										
				case GdPictureStatus.Barcode1DReaderPluginNotLoaded:			return	Status.Barcode1DReaderPluginNotLoaded;
				case GdPictureStatus.Barcode1DReaderUnknownError:				return	Status.Barcode1DReaderUnknownError;
										
				case GdPictureStatus.BarcodeDataMatrixReaderPluginNotLoaded:	return	Status.BarcodeDataMatrixReaderPluginNotLoaded;
				case GdPictureStatus.BarcodeDataMatrixReaderUnknownError:		return	Status.BarcodeDataMatrixReaderUnknownError;
										
				case GdPictureStatus.EncryptionSchemeNotSupported:				return	Status.EncryptionSchemeNotSupported;
										
				case GdPictureStatus.JBIG2PluginNotLoaded:						return	Status.JBIG2PluginNotLoaded;
										
				case GdPictureStatus.InvalidLicense:							return	Status.InvalidLicense;
										
				case GdPictureStatus.WIAGenericError:							return	Status.WIAGenericError;

				default:														return	Status.GenericError;
			}
		}

		/// <summary>
		/// Gives the member name for logging; a value outside the enum falls out of the switch and
		/// is reported with its number, for example (Status)42 returns "UnknownError=42".
		/// </summary>
		public static string ConvertStatusToString(Status status)
		{
			switch(status)
			{
				case Status.OK:							return	"OK";
				case Status.GenericError:				return	"GenericError";
				case Status.InvalidParameter:			return	"InvalidParameter";
				case Status.OutOfMemory:				return	"OutOfMemory";
				case Status.ObjectBusy:					return	"ObjectBusy";
				case Status.InsufficientBuffer:			return	"InsufficientBuffer";
				case Status.NotImplemented:				return	"NotImplemented";
				case Status.Win32Error:					return	"Win32Error";
				case Status.WrongState:					return	"WrongState";
				case Status.Aborted:					return	"Aborted";
				case Status.FileNotFound:				return	"FileNotFound";
				case Status.ValueOverflow:				return	"ValueOverflow";
				case Status.AccessDenied:				return	"AccessDenied";
				case Status.UnknownImageFormat:			return	"UnknownImageFormat";
				case Status.FontFamilyNotFound:			return	"FontFamilyNotFound";
				case Status.FontStyleNotFound:			return	"FontStyleNotFound";
				case Status.NotTrueTypeFont:			return	"NotTrueTypeFont";
				case Status.UnsupportedGdiplusVersion:	return	"UnsupportedGdiplusVersion";
				case Status.GdiplusNotInitialized:		return	"GdiplusNotInitialized";
				case Status.PropertyNotFound:			return	"PropertyNotFound";
				case Status.PropertyNotSupported:		return	"PropertyNotSupported";
				case Status.ProfileNotFound:			return	"ProfileNotFound";
				case Status.UnsupportedImageFormat:		return	"UnsupportedImageFormat";
				case Status.TemplateNotFound:			return	"TemplateNotFound";
										
				case Status.TwainError:					return	"TwainError";
				case Status.WrongGdTwainVersion:		return	"WrongGdTwainVersion";
				case Status.BadTwainState:				return	"BadTwainState";
				case Status.TwainTransferCanceled:		return	"TwainTransferCanceled";
				case Status.TwainTransferError:			return	"TwainTransferError";
				case Status.TwainInvalidTransferMode:	return	"TwainInvalidTransferMode";
										
				case Status.CanNotCreateFile:			return	"CanNotCreateFile";
										
				case Status.InvalidBarCode:				return	"InvalidBarCode";
										
				case Status.NotIndexedPixelFormat:		return	"NotIndexedPixelFormat";
				case Status.UnsupportedPixelFormat:		return	"UnsupportedPixelFormat";
										
				case Status.InvalidPDFHandle:			return	"InvalidPDFHandle";
										
				case Status.InternetOpenError:					return	"InternetOpenError";
				case Status.InternetConnectError:				return	"InternetConnectError";
				case Status.InternetHttpOpenRequestError:		return	"InternetHttpOpenRequestError";
				case Status.InternetHttpQueryError:				return	"InternetHttpQueryError";
				case Status.InternetHttpSendRequestError:		return	"InternetHttpSendRequestError";
				case Status.InternetHttpInvalidFileLength:		return	"InternetHttpInvalidFileLength";
				case Status.InternetHttpTransferError:			return	"InternetHttpTransferError";
										
				case Status.InternetFtpGetFileError:			return	"InternetFtpGetFileError";
				case Status.InternetFtpWriteFileError:			return	"InternetFtpWriteFileError";
										
				case Status.PdfRasterizerPluginNotLoaded:		return	"PdfRasterizerPluginNotLoaded";
				case Status.PdfRasterizerCanNotBeDecrypted:		return	"PdfRasterizerCanNotBeDecrypted";
				case Status.PdfRasterizerPasswordNeeded:		return	"PdfRasterizerPasswordNeeded";
				case Status.PdfRasterizerBadPassword:			return	"PdfRasterizerBadPassword";
				case Status.PdfRasterizerCanNotOpenFile:		return	"PdfRasterizerCanNotOpenFile";
				case Status.PdfRasterizerRenderingPageError:	return	"PdfRasterizerRenderingPageError";
				case Status.PdfRasterizerGenericError:			return	"PdfRasterizerGenericError";
				case Status.PdfErrorAddingImage:				return	"PdfErrorAddingImage";
				case Status.PdfDocumentMustBeUnencrypted:		return	"PdfDocumentMustBeUnencrypted";
										
				case Status.GdimgplugDllRequired:				return	"GdimgplugDllRequired";
				case Status.WrongGdimgplugVersion:				return	"WrongGdimgplugVersion";
										
				case Status.OCRTesseractDllRequired:			return	"OCRTesseractDllRequired";
				case Status.OCRDictionaryNotFound:				return	"OCRDictionaryNotFound";
				case Status.OCRUnhandledException:				return	"OCRUnhandledException";
										
				case Status.BarcodeInvalidLength:							return	"BarcodeInvalidLength";
				case Status.BarcodeInvalidStart:							return	"BarcodeInvalidStart";
				case Status.BarcodeInvalidStop:								return	"BarcodeInvalidStop";
				case Status.BarcodeLengthMustBe13or14:						return	"BarcodeLengthMustBe13or14";
				case Status.BarcodeNotNumeric:								return	"BarcodeNotNumeric";
				case Status.BarcodeCanNotDetermineStart:					return	"BarcodeCanNotDetermineStart";
				case Status.BarcodeUnknownStartType:						return	"BarcodeUnknownStartType";
				case Status.BarcodeNoStartInCurrentCodeSet:					return	"BarcodeNoStartInCurrentCodeSet";
				case Status.BarcodeCouldNotInsertStart:						return	"BarcodeCouldNotInsertStart";
				case Status.BarcodeNoEncodingValueFound:					return	"BarcodeNoEncodingValueFound";
				case Status.BarcodeInvalidData:								return	"BarcodeInvalidData";
				case Status.BarcodeInvalidDestinationSize:					return	"BarcodeInvalidDestinationSize";
				case Status.BarcodeInvalidManufacturerCode:					return	"BarcodeInvalidManufacturerCode";
				case Status.BarcodeLengthMustBe7or8:						return	"BarcodeLengthMustBe7or8";
				case Status.BarcodeLengthMustBeMultipleOf2:					return	"BarcodeLengthMustBeMultipleOf2";
				case Status.BarcodeMustStartWith978orBadLength:				return	"BarcodeMustStartWith978orBadLength";
				case Status.BarcodeMustStartWith49:							return	"BarcodeMustStartWith49";
				case Status.BarcodeBarcodeLengthMustBe5or6or9or11:			return	"BarcodeBarcodeLengthMustBe5or6or9or11";
				case Status.BarcodeBarcodeLengthMustBe12:					return	"BarcodeBarcodeLengthMustBe12";
				case Status.BarcodeBarcodeLengthMustBe8or12:				return	"BarcodeBarcodeLengthMustBe8or12";
				case Status.BarcodeBarcodeMustBinaryChar:					return	"BarcodeBarcodeMustBinaryChar";
				case Status.BarcodeIllegalUPCA:								return	"BarcodeIllegalUPCA";
				case Status.BarcodeBarcodeLengthMustBe2:					return	"BarcodeBarcodeLengthMustBe2";
				case Status.BarcodeBarcodeLengthMustBe5:					return	"BarcodeBarcodeLengthMustBe5";
				case Status.BarcodeLengthMustBe12or13:						return	"BarcodeLengthMustBe12or13";
				case Status.BarcodeLengthMustBe11or12:						return	"BarcodeLengthMustBe11or12";
										
				case Status.Barcode1DReaderPluginNotLoaded:					return	"Barcode1DReaderPluginNotLoaded";
				case Status.Barcode1DReaderUnknownError:					return	"Barcode1DReaderUnknownError";
										
				case Status.BarcodeDataMatrixReaderPluginNotLoaded:			return	"BarcodeDataMatrixReaderPluginNotLoaded";
				case Status.BarcodeDataMatrixReaderUnknownError:			return	"BarcodeDataMatrixReaderUnknownError";
										
				case Status.EncryptionSchemeNotSupported:					return	"EncryptionSchemeNotSupported";
										
				case Status.JBIG2PluginNotLoaded:							return	"JBIG2PluginNotLoaded";
										
				case Status.InvalidLicense:									return	"InvalidLicense";
										
				case Status.WIAGenericError:								return	"WIAGenericError";
			}
			return	"UnknownError=" + ((int)status).ToString();
		}

		#endregion	Public Static Methods ///////////////////

		#region	Private Data Members ///////////////////

		/// <summary>
		/// The engine every instance method calls; it also holds the shared state that spans calls,
		/// namely the loaded images, the region of interest and the last barcode scan results.
		/// </summary>
		private	GdPictureImaging	gdPictureImaging = null;
		/// <summary>
		/// Created for every GdImage, but a key is registered on it only when the constructor
		/// builds its own engine.
		/// </summary>
		private LicenseManager		licenseManager = new LicenseManager();

		#endregion	Private Data Members ///////////////////


		#region	Public Constructors ///////////////////////////////////////////////

		/// <summary>
		/// With no argument a fresh engine is created and the license key is registered before any
		/// imaging call can be made; passing an existing engine skips registration and shares that
		/// engine's images, ROI and barcode results with whoever else holds it.
		/// </summary>
		public GdImage(GdPictureImaging gdpi = null)
		{
			if(gdpi == null)
			{
				gdPictureImaging = new GdPictureImaging();
				licenseManager.RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");
				LogHelper.Log("GdImage.New()", System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
			else
			{
				gdPictureImaging = gdpi;
				LogHelper.Log("GdImage.New(gdpi)", System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
		}

		#endregion	Public Constructors ///////////////////////////////////////////////


		#region	Public Instance Methods ///////////////////


		/// <summary>
		/// Retries the load for as long as the engine keeps throwing IOException, for example while
		/// another process still holds the file open. The deadline is five seconds after the first
		/// attempt; once it has passed, the next IOException is rethrown with its original stack.
		/// Any other exception type propagates on the first attempt, and there is no pause between
		/// attempts.
		/// </summary>
		public int LoadImage(string filename)
		{
			// Despite its name this holds the start time; the deadline is computed from it on each
			// failure as exitTime plus five seconds.
			DateTime exitTime = DateTime.Now;
			int imageID = 0;
			while(true)
			{
				try
				{
					imageID = gdPictureImaging.CreateGdPictureImageFromFile(filename);
					LogHelper.Log(string.Format("GdImage.LoadImage({0}), imageID = {1}", filename, imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					return	imageID;
				}
				catch(System.IO.IOException)
				{
					if(DateTime.Now > exitTime.AddSeconds(5))
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Same five-second IOException retry as the file overload; each retry hands the same
		/// stream object to the engine again, without resetting its position here.
		/// </summary>
		public int LoadImage(System.IO.Stream stream)
		{
			DateTime exitTime = DateTime.Now;
			int imageID = 0;
			while(true)
			{
				try
				{
					imageID = gdPictureImaging.CreateGdPictureImageFromStream(stream);
					LogHelper.Log(string.Format("GdImage.LoadImage(stream), imageID = {0}", imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					return  imageID;
				}
				catch(System.IO.IOException)
				{
					if(DateTime.Now > exitTime.AddSeconds(5))
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Same five-second IOException retry loop as the other overloads, reading the image from
		/// an in-memory byte array.
		/// </summary>
		public int LoadImage(byte[] array)
		{
			DateTime exitTime = DateTime.Now;
			int imageID = 0;
			while(true)
			{
				try
				{
					imageID = gdPictureImaging.CreateGdPictureImageFromByteArray(array);
					LogHelper.Log(string.Format("GdImage.LoadImage(byte[]), imageID = {0}", imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					return  imageID;
				}
				catch(System.IO.IOException)
				{
					if(DateTime.Now > exitTime.AddSeconds(5))
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Same retry loop as the other overloads, creating an engine image from a System.Drawing
		/// Bitmap; the returned handle is separate from the Bitmap and is released through
		/// ReleaseImage.
		/// </summary>
		public int LoadImage(Bitmap bmp)
		{
			DateTime exitTime = DateTime.Now;
			int imageID = 0;
			while(true)
			{
				try
				{
					imageID = gdPictureImaging.CreateGdPictureImageFromBitmap(bmp);
					LogHelper.Log(string.Format("GdImage.LoadImage(Bitmap), imageID = {0}", imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					return  imageID;
				}
				catch(System.IO.IOException)
				{
					if(DateTime.Now > exitTime.AddSeconds(5))
					{
						throw;
					}
				}
			}
		}


		/// <summary>
		/// Frees the engine image for the handle; any exception is logged at Error level and
		/// swallowed, so callers can call this in cleanup paths without guarding it.
		/// </summary>
		public void ReleaseImage(int imageID)
		{
			try
			{
				gdPictureImaging.ReleaseGdPictureImage(imageID);
			}
			catch(Exception ex)
			{
				LogHelper.Log(ex, System.Diagnostics.TraceEventType.Error, "Imaging");
			}
		}


		/// <summary>
		/// Starts from 1 so single-page formats report one page; only GIF (frame count) and TIFF
		/// (page count) query the engine, and every other format returns 1 without a further engine
		/// call.
		/// </summary>
		public int GetPageCount(int imageID)
		{
			int			pageCount = 1;
			DocumentFormat	format = gdPictureImaging.GetImageFormat(imageID);
			if(format == DocumentFormat.DocumentFormatGIF)
			{
				pageCount = gdPictureImaging.GifGetFrameCount(imageID);
				LogHelper.Log(string.Format("GdImage.GetPageCount(), GifGetFrameCount, imageID = {0}, pageCount = {1}", imageID.ToString(), pageCount.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
			if(format == DocumentFormat.DocumentFormatTIFF)
			{
				pageCount = gdPictureImaging.GetPageCount(imageID);
				LogHelper.Log(string.Format("GdImage.GetPageCount(), TiffGetPageCount, imageID = {0}, pageCount = {1}", imageID.ToString(), pageCount.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
			return	pageCount;
		}


		/// <summary>
		/// Selects the active frame or page of a multipage image; it throws nothing and returns
		/// nothing, so every outcome, including success, engine failure and an unsupported format,
		/// is visible only in the log.
		/// </summary>
		public void SetPage(int imageID, int page)
		{
			DocumentFormat	format = gdPictureImaging.GetImageFormat(imageID);
			if(format == DocumentFormat.DocumentFormatGIF)
			{
				int	pageCount = gdPictureImaging.GifGetFrameCount(imageID);
				// Pages past the count are rejected before calling the engine; for example a
				// three-frame GIF with page 4 logs "past end" and leaves the current frame as it
				// was.
				if(page <= pageCount)
				{
					GdPictureStatus	status = gdPictureImaging.GifSelectFrame(imageID, page);
					if(status == GdPictureStatus.OK)
					{
						LogHelper.Log(string.Format("GdImage.SetPage(), GifSelectFrame, imageID = {0}, page = {1}, pageCount = {2}, status = {3}", imageID.ToString(), page.ToString(), pageCount.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					}
					else
					{
						LogHelper.Log(string.Format("GdImage.SetPage(), GifSelectFrame, imageID = {0}, page = {1}, pageCount = {2}, status = {3}", imageID.ToString(), page.ToString(), pageCount.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Error, "Imaging");
					}
				}
				else
				{
					LogHelper.Log(string.Format("GdImage.SetPage(), GidSelectFrame, imageID = {0}, page = {1}, pageCount = {2}, past end", imageID.ToString(), page.ToString(), pageCount.ToString()), System.Diagnostics.TraceEventType.Error, "Imaging");
				}
			}
			else
			if(format == DocumentFormat.DocumentFormatTIFF)
			{
				// The TIFF path counts pages with TiffGetPageCount before selecting, the same
				// upper-bound check as the GIF branch.
				int	pageCount = gdPictureImaging.TiffGetPageCount(imageID);
				if(page <= pageCount)
				{
					GdPictureStatus	status = gdPictureImaging.TiffSelectPage(imageID, page);
					if(status == GdPictureStatus.OK)
					{
						LogHelper.Log(string.Format("GdImage.SetPage(), TiffSelectPage, imageID = {0}, page = {1}, pageCount = {2}, status = {3}", imageID.ToString(), page.ToString(), pageCount.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
					}
					else
					{
						LogHelper.Log(string.Format("GdImage.SetPage(), TiffSelectPage, imageID = {0}, page = {1}, pageCount = {2}, status = {3}", imageID.ToString(), page.ToString(), pageCount.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Error, "Imaging");
					}
				}
				else
				{
					LogHelper.Log(string.Format("GdImage.SetPage(), TiffSelectPage, imageID = {0}, page = {1}, pageCount = {2}, past end", imageID.ToString(), page.ToString(), pageCount.ToString()), System.Diagnostics.TraceEventType.Error, "Imaging");
				}
			}
			else
			{
				// Formats other than GIF and TIFF are logged as an error and otherwise ignored.
				LogHelper.Log(string.Format("GdImage.SetPage(), imageID = {0}, page = {1}, not multipage", imageID.ToString(), page.ToString()), System.Diagnostics.TraceEventType.Error, "Imaging");
			}
		}


		/// <summary>
		/// Discards the results of the previous scan held by the engine; an engine exception is
		/// logged and swallowed, and the Verbose trace line is written afterwards whether or not
		/// the clear succeeded.
		/// </summary>
		public void Barcode1DReaderClear()
		{
			try
			{
				gdPictureImaging.Barcode1DReaderClear();
			}
			catch(Exception ex)
			{
				LogHelper.Log(ex, System.Diagnostics.TraceEventType.Error, "Imaging");
			}
			LogHelper.Log("GdImage.Barcode1DReaderClear()", System.Diagnostics.TraceEventType.Verbose, "Imaging");
		}


		/// <summary>
		/// This attribute lets the method observe corrupted-state exceptions such as
		/// AccessViolationException from the native engine; the first catch rethrows it unchanged
		/// so it is never treated as a retryable failure.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		public Status Barcode1DReaderDoScan(int imageID, ScanMode scanMode, BarcodeType focusedBarcodeType = BarcodeType.None)
		{
			// Initial value is only seen if no assignment below completes, and every path either
			// assigns or throws.
			GdPictureStatus status = GdPictureStatus.NotImplemented;

			try
			{
				status = gdPictureImaging.Barcode1DReaderDoScan(imageID, ConvertScanModeToBarcode1DReaderScanMode(scanMode), ConvertBarcodeTypeToBarcode1DReaderType(focusedBarcodeType), false, 1);
			}
			catch(AccessViolationException)
			{
				throw;
			}
			catch
			{
				// A non-access-violation exception from the first pass gets exactly one identical
				// repeat; if that also throws, the exception leaves the method.
				status = gdPictureImaging.Barcode1DReaderDoScan(imageID, ConvertScanModeToBarcode1DReaderScanMode(scanMode), ConvertBarcodeTypeToBarcode1DReaderType(focusedBarcodeType), false, 1);
			}

			// The count check reads the engine's stored results, so a first pass that returns OK
			// but finds nothing still triggers the second pass.
			if(status != GdPictureStatus.OK || gdPictureImaging.Barcode1DReaderGetBarcodeCount() == 0)
			{
				// failed to read barcodes, so go in "slow mode" and scan much deeper to find them all
				try
				{
					status = gdPictureImaging.Barcode1DReaderDoScan(imageID, ConvertScanModeToBarcode1DReaderScanMode(scanMode), ConvertBarcodeTypeToBarcode1DReaderType(focusedBarcodeType), true, 1);
				}
				catch
				{
					status = gdPictureImaging.Barcode1DReaderDoScan(imageID, ConvertScanModeToBarcode1DReaderScanMode(scanMode), ConvertBarcodeTypeToBarcode1DReaderType(focusedBarcodeType), true, 1);
				}
			}
			
			// Logged at Verbose even for a failing status; callers must inspect the returned
			// Status to detect failure.
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderDoScan(), imageID = {0}, scanMode = {1}, status = {2}", imageID.ToString(), ConvertScanModeToString(scanMode), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}


		/// <summary>
		/// Converts a rectangle given in inches into pixels using the image's own resolution,
		/// truncating each product toward zero with the int cast. For example at 300 dpi, left 1.5
		/// inches gives 450 pixels, and 0.333 inches at 200 dpi gives 66.6, stored as 66. The ROI
		/// is set on the engine rather than on the image, so it stays in force for later calls
		/// until ResetROI.
		/// </summary>
		public void SetROI(int imageID, decimal inchesLeft, decimal inchesTop, decimal inchesWidth, decimal inchesHeight)
		{
			// Resolutions are converted to decimal so the multiplication is done in decimal rather
			// than float before truncation.
			decimal	horizontalResolution = (decimal)gdPictureImaging.GetHorizontalResolution(imageID);
			decimal	verticalResolution = (decimal)gdPictureImaging.GetVerticalResolution(imageID);
			gdPictureImaging.SetROI((int)(horizontalResolution * inchesLeft), (int)(verticalResolution*inchesTop), (int)(horizontalResolution*inchesWidth), (int)(verticalResolution*inchesHeight));
		}

		/// <summary>
		/// Clears the engine-wide region set by SetROI so later operations see the whole image
		/// again.
		/// </summary>
		public void ResetROI()
		{
			gdPictureImaging.ResetROI();
			LogHelper.Log("GdImage.ResetROI()", System.Diagnostics.TraceEventType.Verbose, "Imaging");
		}


		/// <summary>
		/// Reads the number of barcodes stored by the most recent Barcode1DReaderDoScan on this
		/// engine; it does not take an image handle, so it reflects whichever scan ran last.
		/// </summary>
		public int Barcode1DReaderGetBarcodeCount()
		{
			int	count = gdPictureImaging.Barcode1DReaderGetBarcodeCount();
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeCount(), count = {0}", count.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	count;
		}


		/// <summary>
		/// Reports the symbology of a stored scan result, converted to the local enum; unmapped
		/// engine types come back as None.
		/// </summary>
		public BarcodeType Barcode1DReaderGetBarcodeType(int barcodeNo)
		{
			Barcode1DReaderType	type = gdPictureImaging.Barcode1DReaderGetBarcodeType(barcodeNo);
			return	ConvertBarcode1DReaderTypeToBarcodeType(type);
		}

		/// <summary>
		/// The decoded text of a stored scan result is written to the Verbose log in full.
		/// </summary>
		public string Barcode1DReaderGetBarcodeValue(int barcodeNo)
		{
			string	val = gdPictureImaging.Barcode1DReaderGetBarcodeValue(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeValue(), barcodeNo = {0}, value = {1}", barcodeNo.ToString(), val), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	val;
		}

		/// <summary>
		/// Any exception from the engine, for example an index with no stored result, is swallowed
		/// and reported as false, so false does not distinguish "no checksum" from a failed query.
		/// </summary>
		public bool Barcode1DReaderBarcodeHasChecksum(int barcodeNo)
		{
			try
			{
				return	gdPictureImaging.Barcode1DReaderBarcodeHasChecksum(barcodeNo);
			}
			catch
			{
				return	false;
			}
		}

		/// <summary>
		/// X1 through X4 and Y1 through Y4 each read one stored coordinate of the indexed barcode
		/// from the last scan and log it; none of them take an image handle.
		/// </summary>
		public int Barcode1DReaderGetBarcodeX1(int barcodeNo)
		{
			int	x1 = gdPictureImaging.Barcode1DReaderGetBarcodeX1(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeX1(), barcodeNo = {0}, X1 = {1}", barcodeNo.ToString(), x1.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	x1;
		}

		/// <summary>
		/// Same pattern as X1, reading the second stored X coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeX2(int barcodeNo)
		{
			int	x2 = gdPictureImaging.Barcode1DReaderGetBarcodeX2(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeX2(), barcodeNo = {0}, X2 = {1}", barcodeNo.ToString(), x2.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	x2;
		}

		/// <summary>
		/// Same pattern as X1, reading the third stored X coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeX3(int barcodeNo)
		{
			int	x3 = gdPictureImaging.Barcode1DReaderGetBarcodeX3(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeX3(), barcodeNo = {0}, X3 = {1}", barcodeNo.ToString(), x3.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	x3;
		}

		/// <summary>
		/// Same pattern as X1, reading the fourth stored X coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeX4(int barcodeNo)
		{
			int	x4 = gdPictureImaging.Barcode1DReaderGetBarcodeX4(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeX4(), barcodeNo = {0}, X4 = {1}", barcodeNo.ToString(), x4.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	x4;
		}


		/// <summary>
		/// Same pattern as the X getters, reading the first stored Y coordinate of the indexed
		/// result.
		/// </summary>
		public int Barcode1DReaderGetBarcodeY1(int barcodeNo)
		{
			int	y1 = gdPictureImaging.Barcode1DReaderGetBarcodeY1(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeY1(), barcodeNo = {0}, Y1 = {1}", barcodeNo.ToString(), y1.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	y1;
		}

		/// <summary>
		/// Same pattern, reading the second stored Y coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeY2(int barcodeNo)
		{
			int	y2 = gdPictureImaging.Barcode1DReaderGetBarcodeY2(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeY2(), barcodeNo = {0}, Y2 = {1}", barcodeNo.ToString(), y2.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	y2;
		}

		/// <summary>
		/// Same pattern, reading the third stored Y coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeY3(int barcodeNo)
		{
			int	y3 = gdPictureImaging.Barcode1DReaderGetBarcodeY3(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeY3(), barcodeNo = {0}, Y3 = {1}", barcodeNo.ToString(), y3.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	y3;
		}

		/// <summary>
		/// Same pattern, reading the fourth stored Y coordinate.
		/// </summary>
		public int Barcode1DReaderGetBarcodeY4(int barcodeNo)
		{
			int	y4 = gdPictureImaging.Barcode1DReaderGetBarcodeY4(barcodeNo);
			LogHelper.Log(string.Format("GdImage.Barcode1DReaderGetBarcodeY4(), barcodeNo = {0}, Y4 = {1}", barcodeNo.ToString(), y4.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	y4;
		}


		/// <summary>
		/// Horizontal dots per inch as stored on the image; SetROI and GetWidthInInches read the
		/// same value directly from the engine.
		/// </summary>
		public float GetHorizontalResolution(int imageID)
		{
			float	res = gdPictureImaging.GetHorizontalResolution(imageID);
			LogHelper.Log(string.Format("GdImage.GetHorizontalResolution(), imageID = {0}, Resolution = {1}", imageID.ToString(), res.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	res;
		}

		/// <summary>
		/// The engine status is only logged (Error when not OK, Verbose otherwise); the method
		/// returns nothing, so callers cannot see a failed update.
		/// </summary>
		public void SetHorizontalResolution(int imageID, float horizontalResolution)
		{
			GdPictureStatus	status = gdPictureImaging.SetHorizontalResolution(imageID, horizontalResolution);
			if(status != GdPictureStatus.OK)
			{
				LogHelper.Log(string.Format("GdImage.SetHorizontalResolution(), imageID = {0}, Resolution = {1}, Status = {2}", imageID.ToString(), horizontalResolution.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Error, "Imaging");
			}
			else
			{
				LogHelper.Log(string.Format("GdImage.SetHorizontalResolution(), imageID = {0}, Resolution = {1}, Status = {2}", imageID.ToString(), horizontalResolution.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
		}

		/// <summary>
		/// Vertical dots per inch as stored on the image; used by SetROI and GetHeightInInches for
		/// the vertical conversions.
		/// </summary>
		public float GetVerticalResolution(int imageID)
		{
			float	res = gdPictureImaging.GetVerticalResolution(imageID);
			LogHelper.Log(string.Format("GdImage.GetVerticalResolution(), imageID = {0}, Resolution = {1}", imageID.ToString(), res.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	res;
		}

		/// <summary>
		/// As with the horizontal setter, the status is logged but not returned.
		/// </summary>
		public void SetVerticalResolution(int imageID, float verticalResolution)
		{
			GdPictureStatus	status = gdPictureImaging.SetVerticalResolution(imageID, verticalResolution);
			if(status != GdPictureStatus.OK)
			{
				LogHelper.Log(string.Format("GdImage.SetVerticalResolution(), imageID = {0}, Resolution = {1}, Status = {2}", imageID.ToString(), verticalResolution.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Error, "Imaging");
			}
			else
			{
				LogHelper.Log(string.Format("GdImage.SetVerticalResolution(), imageID = {0}, Resolution = {1}, Status = {2}", imageID.ToString(), verticalResolution.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			}
		}


		/// <summary>
		/// Creates a blank image filled with backColor and returns its handle, which the caller
		/// releases with ReleaseImage; this overload states the depth as a bit count.
		/// </summary>
		public int CreateNewGdPictureImage(int width, int height, short bitDepth, Color backColor)
		{
			int	imageID = gdPictureImaging.CreateNewGdPictureImage(width, height, bitDepth, backColor);
			LogHelper.Log(string.Format("GdImage.CreateNewGdPictureImage(), width = {0}, height = {1}, bitDepth = {2}, backColor = {3}, imageID = {4}", width.ToString(), height.ToString(), bitDepth.ToString(), backColor.ToString(), imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	imageID;
		}

		/// <summary>
		/// Same as the bit-depth overload but takes a System.Drawing PixelFormat to describe the
		/// pixel layout.
		/// </summary>
		public int CreateNewGdPictureImage(int width, int height, PixelFormat pixelFormat, Color backColor)
		{
			int	imageID = gdPictureImaging.CreateNewGdPictureImage(width, height, pixelFormat, backColor);
			LogHelper.Log(string.Format("GdImage.CreateNewGdPictureImage(), width = {0}, height = {1}, pixelFormat = {2}, backColor = {3}, imageID = {4}", width.ToString(), height.ToString(), pixelFormat.ToString(), backColor.ToString(), imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	imageID;
		}


		/// <summary>
		/// Asks the engine for the minimum width needed to write the data as Code128, the same
		/// symbology Barcode1DWrite always uses, so the result can size the width passed to it.
		/// </summary>
		public int GetBarcodeMinWidth(string data)
		{
			int	minWidth = gdPictureImaging.Barcode1DWriteGetMinWidth(Barcode1DWriterType.Code128, data);
			LogHelper.Log(string.Format("GdImage.GetBarcodeMinWidth(), data = {0}, minWidth = {1}", data, minWidth.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	minWidth;
		}

		/// <summary>
		/// Draws the data as a Code128 barcode into the given pixel rectangle of the image, with
		/// BarcodeAlign.Both passed to the engine; the symbology cannot be chosen by the caller.
		/// </summary>
		public Status Barcode1DWrite(int imageID, string data, int left, int top, int width, int height, Color fillColor)
		{
			GdPictureStatus status = gdPictureImaging.Barcode1DWrite(imageID, Barcode1DWriterType.Code128, data, left, top, width, height, fillColor, BarcodeAlign.Both);
			LogHelper.Log(string.Format("GdImage.Barcode1DWrite(), imageID = {0}, data = {1}. left = {2}, top = {3}, width = {4}, height = {5}, fillColor = {6}, status = {7}", imageID.ToString(), data, left.ToString(), top.ToString(), width.ToString(), height.ToString(), fillColor.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}


		/// <summary>
		/// Width in pixels of the image's current page or frame as reported by the engine.
		/// </summary>
		public int GetWidth(int imageID)
		{
			int	width = gdPictureImaging.GetWidth(imageID);
			LogHelper.Log(string.Format("GdImage.GetWidth(), imageID = {0}, width = {1}", imageID.ToString(), width.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	width;
		}

		/// <summary>
		/// Pixels divided by dots per inch as float; for example 2550 pixels at 300 dpi gives 8.5.
		/// A resolution of zero does not throw: float division yields infinity, or NaN when the
		/// width is also zero.
		/// </summary>
		public float GetWidthInInches(int imageID)
		{
			int		width = gdPictureImaging.GetWidth(imageID);
			float	horizontalResolution = gdPictureImaging.GetHorizontalResolution(imageID);
			float	widthInInches = width / horizontalResolution;
			LogHelper.Log(string.Format("GdImage.GetWidthInInches(), imageID = {0}, width = {1}, horizontalResolution = {2}, widthInInches = {3}", imageID.ToString(), width.ToString(), horizontalResolution.ToString(), widthInInches.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	widthInInches;
		}


		/// <summary>
		/// Height in pixels as reported by the engine.
		/// </summary>
		public int GetHeight(int imageID)
		{
			int	height = gdPictureImaging.GetHeight(imageID);
			LogHelper.Log(string.Format("GdImage.GetHeight(), imageID = {0}, height = {1}", imageID.ToString(), height.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	height;
		}

		/// <summary>
		/// Same calculation as the width version using the vertical resolution; 3300 pixels at 300
		/// dpi gives 11.
		/// </summary>
		public float GetHeightInInches(int imageID)
		{
			int		height = gdPictureImaging.GetHeight(imageID);
			float	verticalResolution = gdPictureImaging.GetVerticalResolution(imageID);
			float	heightInInches = height / verticalResolution;
			LogHelper.Log(string.Format("GdImage.GetHeightInInches(), imageID = {0}, height = {1}, verticalResolution = {2}, heightInInches = {3}", imageID.ToString(), height.ToString(), verticalResolution.ToString(), heightInInches.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	heightInInches;
		}


		/// <summary>
		/// Returns a System.Drawing Bitmap built by the engine from the image handle; only the
		/// handle is logged.
		/// </summary>
		public Bitmap GetBitmap(int imageID)
		{
			Bitmap	bitmap = gdPictureImaging.GetBitmapFromGdPictureImage(imageID);
			LogHelper.Log(string.Format("GdImage.GetBitmap(), imageID = {0}", imageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	bitmap;
		}

		/// <summary>
		/// Bits per pixel as reported by the engine, for example 1 after ConvertTo1Bpp.
		/// </summary>
		public int GetBitDepth(int imageID)
		{
			int	bitDepth = gdPictureImaging.GetBitDepth(imageID);
			LogHelper.Log(string.Format("GdImage.GetBitDepth(), imageID = {0}, bitDepth = {1}", imageID.ToString(), bitDepth.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	bitDepth;
		}




		/// <summary>
		/// Writes the image as BMP and returns the translated status; failures are still logged at
		/// Verbose level, so the return value is the only reliable error signal.
		/// </summary>
		public Status SaveAsBMP(int imageID, string filename)
		{
			GdPictureStatus status = gdPictureImaging.SaveAsBMP(imageID, filename);
			LogHelper.Log(string.Format("GdImage.SaveAsBMP(), imageID = {0}, filename = {1}, status = {2}", imageID.ToString(), filename, ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// compressionLevel is forwarded unchanged to the engine's PNG writer along with a fixed
		/// false flag.
		/// </summary>
		public Status SaveAsPNG(int imageID, string filename, int compressionLevel)
		{
			GdPictureStatus status = gdPictureImaging.SaveAsPNG(imageID, filename, compressionLevel, false);
			LogHelper.Log(string.Format("GdImage.SaveAsPNG(), imageID = {0}, filename = {1}, compressionLevel = {2}, status = {3}", imageID.ToString(), filename, compressionLevel.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// quality is forwarded unchanged to the engine's JPEG writer along with a fixed false
		/// flag.
		/// </summary>
		public Status SaveAsJPG(int imageID, string filename, int quality)
		{
			GdPictureStatus status = gdPictureImaging.SaveAsJPEG(imageID, filename, quality, false);
			LogHelper.Log(string.Format("GdImage.SaveAsJPG(), imageID = {0}, filename = {1}, quality = {2}, status = {3}", imageID.ToString(), filename, quality.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// Always writes CCITT Group 4 compression, a bitonal scheme, so the image is normally
		/// converted to 1 bit per pixel first; the quality argument is written to the log and not
		/// passed to the engine.
		/// </summary>
		public Status SaveAsTIFF(int imageID, string filename, int quality)
		{
			GdPictureStatus status = gdPictureImaging.SaveAsTIFF(imageID, filename, TiffCompression.TiffCompressionCCITT4);
			LogHelper.Log(string.Format("GdImage.SaveAsTIFF(), imageID = {0}, filename = {1}, quality = {2}, status = {3}", imageID.ToString(), filename, quality.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}




		/// <summary>
		/// Converts the image in place to 1 bit per pixel through the engine's ConvertTo1BppAT
		/// routine and returns the translated status.
		/// </summary>
		public Status ConvertTo1BppAT(int imageID)
		{
			GdPictureStatus status = gdPictureImaging.ConvertTo1BppAT(imageID);
			LogHelper.Log(string.Format("GdImage.ConvertTo1BppAT(), imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// In-place conversion to 1 bit per pixel; this is also the fallback path of
		/// ConvertImageToBitonalForOcr when advanced preparation is off.
		/// </summary>
		public Status ConvertTo1Bpp(int imageID)
		{
			GdPictureStatus status = gdPictureImaging.ConvertTo1Bpp(imageID);
			LogHelper.Log(string.Format("GdImage.ConvertTo1Bpp(), imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// Passes this instance's engine so the static helper works on the same images and does not
		/// register the license again.
		/// </summary>
		public Status ConvertToBitonalForOcr(int imageID)
		{
			return ConvertImageToBitonalForOcr(gdPictureImaging, imageID);
		}

		/// <summary>
		/// Passing null makes the helper construct a GdImage with a brand-new engine and a fresh
		/// license registration, rather than one that holds the caller's images.
		/// </summary>
		public static Status ConvertImageToBitonalForOcr(int imageID)
		{
			return ConvertImageToBitonalForOcr(null, imageID);
		}

		/// <summary>
		/// Chooses the bitonal conversion from OcrSettings, which is constructed anew on every call
		/// so a changed setting takes effect on the next image. When advanced preparation is
		/// enabled the engine's FxBlackNWhite with NearestColor reduction is applied and logged
		/// here; otherwise ConvertTo1Bpp runs and writes its own log line. Either way the image
		/// identified by imageID is changed in place.
		/// </summary>
		public static Status ConvertImageToBitonalForOcr(GdPictureImaging gdpi, int imageID)
		{
			GdImage gdimage = new GdImage(gdpi);
			Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.OcrSettings settings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.OcrSettings();
			if(settings.AdvancedImagePreparationEnabled)
			{
				// Reaches the private engine field of the temporary GdImage directly because there
				// is no instance wrapper for FxBlackNWhite.
				GdPictureStatus status = gdimage.gdPictureImaging.FxBlackNWhite(imageID, BitonalReduction.NearestColor);
				LogHelper.Log(string.Format("GdImage.ConvertToBitonalForOcr(), advanced image preparation ON -> NearestColor, imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
				return	ConvertGdPictureStatusToStatus(status);
			}
			else
			{
				return	gdimage.ConvertTo1Bpp(imageID);
			}
		}



		/// <summary>
		/// Applies a System.Drawing RotateFlipType, so one call can rotate, flip, or do both, to
		/// the image in place.
		/// </summary>
		public Status RotateImage(int imageID, RotateFlipType rotateFlipType)
		{
			GdPictureStatus status = gdPictureImaging.Rotate(imageID, rotateFlipType);
			LogHelper.Log(string.Format("GdImage.RotateImage(), imageID = {0}, rotateFlipType = {1}, status = {2}", imageID.ToString(), rotateFlipType.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// Copies the rectangle into a new image and returns its handle; the source is left
		/// unchanged, and the new handle is released separately through ReleaseImage.
		/// </summary>
		public int ClipImage(int imageID, int left, int top, int width, int height)
		{
			int	newImageID = gdPictureImaging.CreateClonedGdPictureImageArea(imageID, left, top, width, height);
			LogHelper.Log(string.Format("GdImage.ClipImage(), imageID = {0}, left = {1}, top = {2}, width = {3}, height = {4}, newImageID = {5}", imageID.ToString(), left.ToString(), top.ToString(), width.ToString(), height.ToString(), newImageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	newImageID;
		}

		/// <summary>
		/// Rectangle overload of the same clone; Left and Top are the rectangle's X and Y, so
		/// Rectangle(10, 20, 100, 50) copies 100 by 50 pixels starting at pixel (10, 20).
		/// </summary>
		public int ClipImage(int imageID, Rectangle rect)
		{
			int	newImageID = gdPictureImaging.CreateClonedGdPictureImageArea(imageID, rect.Left, rect.Top, rect.Width, rect.Height);
			LogHelper.Log(string.Format("GdImage.ClipImage(), imageID = {0}, left = {1}, top = {2}, width = {3}, height = {4}, newImageID = {5}", imageID.ToString(), rect.Left.ToString(), rect.Top.ToString(), rect.Width.ToString(), rect.Height.ToString(), newImageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	newImageID;
		}

		/// <summary>
		/// kernelSize is passed straight to the engine's median filter without any range check
		/// here; the image is filtered in place.
		/// </summary>
		public Status FxMedian(int imageID, int kernelSize)
		{
			GdPictureStatus status = gdPictureImaging.FxMedian(imageID, kernelSize);
			LogHelper.Log(string.Format("GdImage.FxMedian(), imageID = {0}, kernelSize = {1}, status = {2}", imageID.ToString(), kernelSize.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}


		/// <summary>
		/// Makes a full copy under a new handle, so filters can be tried on the copy while the
		/// original stays intact; both handles need releasing.
		/// </summary>
		public int CreateClonedGdPictureImage(int imageID)
		{
			int	newImageID = gdPictureImaging.CreateClonedGdPictureImage(imageID);
			LogHelper.Log(string.Format("GdImage.CreateClonedGdPictureImage(), imageID = {0}, newImageID = {1}", imageID.ToString(), newImageID.ToString()), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	newImageID;
		}

		/// <summary>
		/// In-place dilation of a bitonal image through the engine's FxBitonalDilate4; the
		/// translated status is returned.
		/// </summary>
		public Status FxBitonalDilate4(int imageID)
		{
			GdPictureStatus	status = gdPictureImaging.FxBitonalDilate4(imageID);
			LogHelper.Log(string.Format("GdImage.FxBitonalDilate4(), imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// In-place speckle removal through the engine; the translated status is returned and also
		/// logged.
		/// </summary>
		public Status FxDespeckle(int imageID)
		{
			GdPictureStatus	status = gdPictureImaging.FxDespeckle(imageID);
			LogHelper.Log(string.Format("GdImage.FxDespeckle(), imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		/// <summary>
		/// Same as FxDespeckle but calls the engine's FxDespeckleMore routine, still in place with
		/// the translated status returned.
		/// </summary>
		public Status FxDespeckleMore(int imageID)
		{
			GdPictureStatus	status = gdPictureImaging.FxDespeckleMore(imageID);
			LogHelper.Log(string.Format("GdImage.FxDespeckleMore(), imageID = {0}, status = {1}", imageID.ToString(), ConvertStatusToString(ConvertGdPictureStatusToStatus(status))), System.Diagnostics.TraceEventType.Verbose, "Imaging");
			return	ConvertGdPictureStatusToStatus(status);
		}

		#endregion	Public Instance Methods ///////////////////
	}
}
