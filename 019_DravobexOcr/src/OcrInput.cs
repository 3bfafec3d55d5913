using System;

namespace Dravobex.Ocr
{
    /// <summary>
    /// The image(s) of one OCR request: files on disk, or the bytes of one image file. Serializable, because requests
    /// cross to the worker process; the worker turns it into the engine's own input.
    /// </summary>
    [Serializable]
    public class OcrInput
    {
        public readonly string[] FilePaths;

        /// <summary>When set, the image is read from these bytes and FilePaths is not used.</summary>
        public readonly byte[] Bytes;

        public OcrInput(string[] filePaths, byte[] bytes = null)
        {
            FilePaths = filePaths;
            Bytes = bytes;
        }

        public static explicit operator IronOcr.OcrInput(OcrInput ocrInput)
        {
            return ocrInput.Bytes != null
                ? new IronOcr.OcrInput(ocrInput.Bytes)
                : new IronOcr.OcrInput(ocrInput.FilePaths);
        }
    }
}
