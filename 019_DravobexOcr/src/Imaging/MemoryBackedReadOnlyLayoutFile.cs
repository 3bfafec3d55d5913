using static Dravobex.Ocr.Imaging.Recognition.DocumentRecognition;

using System;
using System.IO;
using System.IO.Compression;

namespace Dravobex.Ocr.Imaging
{
    // This isn't finished, because the capability isn't currently used.
    //
    // The motivation for this class is to support transporting layout files in a format
    // that isn't just a file system file/folder since OcrResult's are binary and not
    // text or JSON strings.
    internal class MemoryBackedReadOnlyLayoutFile : LayoutFileBase
    {
        private readonly MemoryStream _zipArchiveMemoryStream;

        public MemoryBackedReadOnlyLayoutFile(string hOcr, string pageLayoutJson, byte[] pdf, Document parsedDocument)
        {
            _zipArchiveMemoryStream = new MemoryStream();
            _zipArchive = new ZipArchive(_zipArchiveMemoryStream, ZipArchiveMode.Create, true);

            WriteTextFileToArchive(_zipArchive, FileNameMetadata, GetDefaultMetadata());
            WriteTextFileToArchive(_zipArchive, FileNameHOcr, hOcr);
            WriteTextFileToArchive(_zipArchive, FileNamePageLayoutJson, pageLayoutJson);
            WriteRawFileToArchive(_zipArchive, FileNamePdf, pdf);
            WriteObjectFileToArchive(_zipArchive, FileNameParsedDocument, parsedDocument);
        }

        public void Save(string filePath)
        {
            // Close MemoryStream-backed ZipArchive to flush and write to memory stream
            _zipArchive.Dispose();

            // Write to file
            using (var fs = new FileStream(filePath, FileMode.Create))
            {
                _zipArchiveMemoryStream.Seek(0, SeekOrigin.Begin);
                _zipArchiveMemoryStream.CopyTo(fs);
            }

            // Open ZipArchive to memory stream again
            _zipArchive = new ZipArchive(_zipArchiveMemoryStream, ZipArchiveMode.Read, true);
        }

        private protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                base.Dispose(disposing);

                if (disposing)
                {
                    _zipArchiveMemoryStream?.Dispose();
                }
            }
        }
    }
}
