// Stand-in for IronOcr: the images one Read works on, loaded as Leptonica pages (every page of a TIFF).
using System;
using System.Collections.Generic;
using System.IO;
using IronSoftware.Drawing;
using Tesseract;

namespace IronOcr
{
    /// <summary>
    /// IronOcr's OcrInput can also load PDF documents. This stub hands every file or byte array to
    /// Leptonica, so it accepts only the image formats Leptonica reads.
    /// </summary>
    public class OcrInput : IDisposable
    {
        private readonly List<OcrInputPage> _pages = new List<OcrInputPage>();

        public OcrInput(params string[] imagePaths)
        {
            foreach (var path in imagePaths)
            {
                AddFile(path);
            }
        }

        public OcrInput(byte[] imageBytes)
        {
            if (IsTiff(imageBytes))
            {
                // Leptonica reads every page of a TIFF only from a file.
                var tempPath = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(tempPath, imageBytes);
                    AddFile(tempPath);
                }
                finally
                {
                    File.Delete(tempPath);
                }
            }
            else
            {
                _pages.Add(new OcrInputPage(Pix.LoadFromMemory(imageBytes)));
            }
        }

        public IEnumerable<OcrInputPage> GetPages()
        {
            return _pages;
        }

        private void AddFile(string path)
        {
            byte[] head = new byte[4];
            using (var stream = File.OpenRead(path))
            {
                stream.Read(head, 0, head.Length);
            }

            if (IsTiff(head))
            {
                using (var pages = PixArray.LoadMultiPageTiffFromFile(path))
                {
                    for (int i = 0; i < pages.Count; i++)
                    {
                        _pages.Add(new OcrInputPage(pages.GetPix(i, PixArrayAccessType.Clone)));
                    }
                }
            }
            else
            {
                _pages.Add(new OcrInputPage(Pix.LoadFromFile(path)));
            }
        }

        private static bool IsTiff(byte[] b)
        {
            return b.Length >= 4 && ((b[0] == 'I' && b[1] == 'I' && b[2] == 42 && b[3] == 0) || (b[0] == 'M' && b[1] == 'M' && b[2] == 0 && b[3] == 42));
        }

        public void Dispose()
        {
            foreach (var page in _pages)
            {
                page.Image.Dispose();
            }
            _pages.Clear();
        }
    }

    public class OcrInputPage
    {
        internal OcrInputPage(Pix image)
        {
            Image = image;
        }

        internal Pix Image { get; }

        /// <summary>The part of the page read; this stand-in always reads whole pages, so it is null.</summary>
        public Rectangle ContentArea => null;
    }
}
