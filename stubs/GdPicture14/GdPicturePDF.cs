// Stand-in for GdPicture.NET 14: PDF documents, pages rendered to images through PDFium (Docnet.Core).
using System;
using System.IO;
using Docnet.Core;
using Docnet.Core.Exceptions;
using Docnet.Core.Models;

namespace GdPicture14
{
    public class GdPicturePDF : IDisposable
    {
        private byte[] _document;
        private int _pageCount;
        private int _selectedPage;

        public GdPictureStatus LoadFromFile(string filePath)
        {
            return LoadFromFile(filePath, false);
        }

        /// <param name="loadInMemory">Accepted; this stand-in always keeps the whole document in memory.</param>
        public GdPictureStatus LoadFromFile(string filePath, bool loadInMemory)
        {
            CloseDocument();
            if (!File.Exists(filePath))
            {
                return GdPictureStatus.FileNotFound;
            }
            return Load(File.ReadAllBytes(filePath));
        }

        /// <param name="loadInMemory">Accepted; this stand-in always keeps the whole document in memory.</param>
        public GdPictureStatus LoadFromStream(Stream stream, bool loadInMemory)
        {
            CloseDocument();
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return Load(copy.ToArray());
            }
        }

        private GdPictureStatus Load(byte[] bytes)
        {
            try
            {
                using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(1d)))
                {
                    _pageCount = reader.GetPageCount();
                }
            }
            catch (DocnetLoadDocumentException)
            {
                return GdPictureStatus.InvalidPDFHandle;
            }
            _document = bytes;
            _selectedPage = 1;
            return GdPictureStatus.OK;
        }

        public int GetPageCount()
        {
            return _pageCount;
        }

        /// <param name="page">1 for the first page.</param>
        public GdPictureStatus SelectPage(int page)
        {
            if (_document == null)
            {
                return GdPictureStatus.InvalidPDFHandle;
            }
            if (page < 1 || page > _pageCount)
            {
                return GdPictureStatus.InvalidParameter;
            }
            _selectedPage = page;
            return GdPictureStatus.OK;
        }

        public int RenderPageToGdPictureImage(float dpi, bool renderFormFields)
        {
            return RenderPageToGdPictureImage(dpi, renderFormFields, 0);
        }

        /// <summary>
        /// Renders the selected page over white, without anti-aliasing so black stays black, into a new image
        /// (0 on failure).
        /// </summary>
        /// <param name="rotation">Clockwise quarter turns given in degrees: 0, 90, 180 or 270.</param>
        public int RenderPageToGdPictureImage(float dpi, bool renderFormFields, int rotation)
        {
            if (_document == null || dpi <= 0 || rotation % 90 != 0)
            {
                return 0;
            }

            var flags = RenderFlags.DisableTextAntialiasing | RenderFlags.DisableImageAntialiasing | RenderFlags.DisablePathAntialiasing;
            if (renderFormFields)
            {
                flags |= RenderFlags.RenderAnnotations;
            }

            Frame frame;
            using (var reader = DocLib.Instance.GetDocReader(_document, new PageDimensions(dpi / 72d)))
            using (var page = reader.GetPageReader(_selectedPage - 1))
            {
                int width = page.GetPageWidth(), height = page.GetPageHeight();
                var pixels = page.GetImage(flags);
                // PDFium leaves unpainted parts transparent: lay every pixel over white.
                for (int i = 0; i < pixels.Length; i += 4)
                {
                    int alpha = pixels[i + 3];
                    for (int c = 0; c < 3; c++)
                    {
                        pixels[i + c] = (byte)((pixels[i + c] * alpha + 255 * (255 - alpha)) / 255);
                    }
                    pixels[i + 3] = 255;
                }
                frame = new Frame(width, height, pixels, 24, dpi, dpi);
            }

            int imageId = ImageStore.Add(frame, DocumentFormat.DocumentFormatUNKNOWN);
            int turns = ((rotation / 90) % 4 + 4) % 4;
            if (turns != 0)
            {
                using (var imaging = new GdPictureImaging())
                {
                    imaging.Rotate(imageId, (System.Drawing.RotateFlipType)turns);
                }
            }
            return imageId;
        }

        public GdPictureStatus CloseDocument()
        {
            _document = null;
            _pageCount = 0;
            _selectedPage = 0;
            return GdPictureStatus.OK;
        }

        public void Dispose()
        {
            CloseDocument();
        }
    }
}
