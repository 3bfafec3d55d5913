// Stand-in for GdPicture.NET 14: OCR orientation detection, handed on to Tesseract's orientation and script detection.
using System;
using System.IO;
using Tesseract;

namespace GdPicture14
{
    public class GdPictureOCR : IDisposable
    {
        // OCRLanguage.LanguageOSD is Tesseract's orientation and script model.
        private const string OsdModel = "osd";
        private string _osdFolder;
        private int _imageId;
        private GdPictureStatus _status = GdPictureStatus.OK;

        /// <summary>Folder searched first for the language data (Tesseract .traineddata files).</summary>
        public string ResourceFolder { get; set; }

        public GdPictureStatus GetStat()
        {
            return _status;
        }

        public GdPictureStatus AddLanguage(OCRLanguage language)
        {
            _osdFolder = FindModelFolder(OsdModel);
            return _status = _osdFolder == null ? GdPictureStatus.OCRDictionaryNotFound : GdPictureStatus.OK;
        }

        public GdPictureStatus SetImage(int imageId)
        {
            if (ImageStore.Get(imageId) == null)
            {
                return _status = GdPictureStatus.InvalidParameter;
            }
            _imageId = imageId;
            return _status = GdPictureStatus.OK;
        }

        /// <summary>Clockwise degrees (0, 90, 180 or 270) the text of the set image is turned by.</summary>
        public int GetOrientation()
        {
            var image = ImageStore.Get(_imageId);
            if (image == null)
            {
                _status = GdPictureStatus.InvalidParameter;
                return 0;
            }
            if (_osdFolder == null)
            {
                _status = GdPictureStatus.OCRDictionaryNotFound;
                return 0;
            }

            try
            {
                using (var engine = new TesseractEngine(_osdFolder, OsdModel, EngineMode.Default))
                using (var bitmap = image.Current.ToBitmap())
                using (var pix = PixConverter.ToPix(bitmap))
                using (var page = engine.Process(pix, PageSegMode.OsdOnly))
                {
                    page.DetectBestOrientation(out int degrees, out float _);
                    _status = GdPictureStatus.OK;
                    return degrees;
                }
            }
            catch (Exception ex) when (ex is TesseractException || ex is InvalidOperationException)
            {
                _status = GdPictureStatus.OCRUnhandledException;
                return 0;
            }
        }

        /// <summary>The resource folder when it holds the data, else TESSDATA_PREFIX or Debian's tesseract-ocr data folder.</summary>
        private string FindModelFolder(string model)
        {
            string file = model + ".traineddata";
            foreach (var dir in new[] { ResourceFolder, Environment.GetEnvironmentVariable("TESSDATA_PREFIX"), "/usr/share/tesseract-ocr/5/tessdata", "/usr/share/tesseract-ocr/4.00/tessdata" })
            {
                if (!string.IsNullOrEmpty(dir) && File.Exists(Path.Combine(dir, file)))
                {
                    return dir;
                }
            }
            return null;
        }

        public void Dispose()
        {
            _osdFolder = null;
            _imageId = 0;
        }
    }
}
