/*
 * Holds one decoded barcode: its text, its type, a checksum flag and its pixel bounding box, which
 * zone selection compares against inch positions.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding
{
    public class BarcodeInfo
    {
        public string Value = string.Empty;
        public Utility.GdImage.BarcodeType Type = Utility.GdImage.BarcodeType.Any;
        public bool HasChecksum = false;
        public short Left;
        public short Top;
        public short Right;
        public short Bottom;
        /// <summary>
        /// When set, zone matching skips this barcode by distance, but still returns it if it is
        /// the page's only barcode.
        /// </summary>
        public bool IsUnlocalized = false;
    }
}
