/*
 * Flag enumeration of barcode symbologies in which each member except BT_UnknownType holds one
 * distinct bit, so several can be combined; for example BT_Code39 | BT_Check_Code39 gives 0x6.
 */
using System;

namespace Dravobex.Ocr.Imaging.Recognition
{
    /* BarcodeTypeAgnosticType */
    [Flags]
    public enum BarcodeTypeAgnosticType
    {
        /// <summary>
        /// Because this member is zero, HasFlag reports it as present in every value, so test for
        /// it with equality instead.
        /// </summary>
        BT_UnknownType = 0x00000000,
        BT_Autodetect = 0x00000001,
        BT_Code39 = 0x00000002,
        BT_Check_Code39 = 0x00000004,
        BT_Interleaved25 = 0x00000008,
        BT_Check_Interleaved25 = 0x00000010,
        BT_EAN13 = 0x00000020,
        BT_Code128 = 0x00000040,
        BT_EAN8 = 0x00000080,
        BT_PDF417 = 0x00000100,
        BT_Codabar = 0x00000200,
        BT_Check_Codabar = 0x00000400,
        BT_UPCA = 0x00000800,
        BT_UPCE = 0x00001000,
        BT_Industrial25 = 0x00002000,
        BT_IATA25 = 0x00004000,
        BT_Matrix25 = 0x00008000,
        BT_Code93 = 0x00010000,
        BT_PostNet = 0x00020000,
        BT_UCC128 = 0x00040000,
        BT_Patch = 0x00080000,
        BT_Code39_without_Asterisk = 0x00100000,
        /// <summary>
        /// No member uses bit 0x00200000, so the values continue here at 0x00400000.
        /// </summary>
        BT_Aztec = 0x00400000,
        BT_DataMatrix = 0x00800000,
        BT_QRCode = 0x01000000,
        BT_Inverted25 = 0x02000000,
    };
}
