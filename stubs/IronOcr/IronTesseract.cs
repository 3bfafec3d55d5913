// Stand-in for IronOcr: the OCR engine, handed on to Tesseract (eng) for text, layout, orientation, hOCR and searchable PDF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tesseract;

namespace IronOcr
{
    public class IronTesseract
    {
        /// <summary>
        /// Recognition is fixed to English here, whereas IronOcr's IronTesseract lets a caller
        /// choose the language through its Language property.
        /// </summary>
        private const string Language = "eng";

        /// <summary>
        /// IronOcr's IronTesseract can also be built with no arguments; this stub has only this
        /// constructor, and it turns a null configuration into a default one.
        /// </summary>
        public IronTesseract(TesseractConfiguration configuration)
        {
            Configuration = configuration ?? new TesseractConfiguration();
        }

        public TesseractConfiguration Configuration { get; set; }

        /// <summary>Pages are read one after another in this stand-in whatever this says.</summary>
        public bool MultiThreaded { get; set; }

        public OcrResult Read(OcrInput input)
        {
            var config = Configuration;
            // IronOcr ships its own English language data. This stub instead needs eng.traineddata
            // installed on the machine, and FindTessdata throws FileNotFoundException when no
            // folder holds it.
            string tessdata = Installation.FindTessdata(Language);
            var mode = (PageSegMode)(int)config.PageSegmentationMode;
            bool detectOrientation = mode == PageSegMode.OsdOnly || mode == PageSegMode.AutoOsd || mode == PageSegMode.SparseTextOsd;

            var pages = new List<OcrResult.Page>();
            var hocr = config.RenderHocr ? new StringBuilder() : null;
            string pdfBase = config.RenderSearchablePdf ? Path.Combine(Path.GetTempPath(), "ocr-" + Guid.NewGuid().ToString("N")) : null;
            IResultRenderer pdfRenderer = null;
            IDisposable pdfDocument = null;
            // Tesseract detects orientation only with its "osd" model loaded on an engine of its own.
            var osdEngine = detectOrientation ? new TesseractEngine(Installation.FindTessdata("osd"), "osd", EngineMode.Default) : null;
            try
            {
                using (var engine = new TesseractEngine(tessdata, Language, EngineMode.Default))
                {
                    Configure(engine, config);
                    if (pdfBase != null)
                    {
                        pdfRenderer = ResultRenderer.CreatePdfRenderer(pdfBase, tessdata, false);
                        pdfDocument = pdfRenderer.BeginDocument("OCR");
                    }

                    int pageNumber = 0;
                    foreach (var inputPage in input.GetPages())
                    {
                        pageNumber++;
                        using (var page = engine.Process(inputPage.Image, mode))
                        {
                            var resultPage = new OcrResult.Page
                            {
                                Width = inputPage.Image.Width,
                                Height = inputPage.Image.Height,
                            };
                            if (osdEngine != null)
                            {
                                using (var osdPage = osdEngine.Process(inputPage.Image, PageSegMode.OsdOnly))
                                {
                                    try
                                    {
                                        osdPage.DetectBestOrientation(out int degrees, out float _);
                                        resultPage.Rotation = degrees;
                                    }
                                    catch (TesseractException)
                                    {
                                        // Too little text to tell: the page is taken as upright.
                                    }
                                }
                            }
                            if (mode != PageSegMode.OsdOnly)
                            {
                                resultPage.Blocks = ReadLayout(page);
                            }
                            hocr?.Append(page.GetHOCRText(pageNumber - 1, true));
                            pdfRenderer?.AddPage(page);
                            if (config.ReadBarCodes)
                            {
                                using (var bitmap = PixConverter.ToBitmap(inputPage.Image))
                                {
                                    resultPage.Barcodes = BarcodeScanner.Read(bitmap);
                                }
                            }
                            pages.Add(resultPage);
                        }
                    }
                }

                byte[] pdf = null;
                if (pdfRenderer != null)
                {
                    pdfDocument.Dispose();
                    pdfDocument = null;
                    pdfRenderer.Dispose();
                    pdfRenderer = null;
                    pdf = File.ReadAllBytes(pdfBase + ".pdf");
                }

                Installation.Log("Read " + pages.Count + " page(s).");
                return new OcrResult(pages.ToArray(), pdf, hocr == null ? null : HocrDocument(hocr.ToString()));
            }
            finally
            {
                osdEngine?.Dispose();
                pdfDocument?.Dispose();
                pdfRenderer?.Dispose();
                if (pdfBase != null && File.Exists(pdfBase + ".pdf"))
                {
                    File.Delete(pdfBase + ".pdf");
                }
            }
        }

        private static void Configure(TesseractEngine engine, TesseractConfiguration config)
        {
            if (!string.IsNullOrEmpty(config.WhiteListCharacters))
            {
                engine.SetVariable("tessedit_char_whitelist", config.WhiteListCharacters);
            }
            if (!string.IsNullOrEmpty(config.BlackListCharacters))
            {
                engine.SetVariable("tessedit_char_blacklist", config.BlackListCharacters);
            }
            if (config.TesseractVariables != null)
            {
                foreach (var variable in config.TesseractVariables)
                {
                    switch (variable.Value)
                    {
                        case bool b: engine.SetVariable(variable.Key, b); break;
                        case int i: engine.SetVariable(variable.Key, i); break;
                        case double d: engine.SetVariable(variable.Key, d); break;
                        default: engine.SetVariable(variable.Key, Convert.ToString(variable.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
                    }
                }
            }
        }

        /// <summary>Walks the page symbol by symbol, opening a block, paragraph, line or word where Tesseract begins one.</summary>
        private static OcrResult.Block[] ReadLayout(Page page)
        {
            var blocks = new List<OcrResult.Block>();
            List<OcrResult.Paragraph> paragraphs = null;
            List<OcrResult.Line> lines = null;
            List<OcrResult.Word> words = null;
            List<OcrResult.Character> characters = null;
            using (var iterator = page.GetIterator())
            {
                iterator.Begin();
                if (!iterator.TryGetBoundingBox(PageIteratorLevel.Symbol, out _))
                {
                    return blocks.ToArray();
                }

                do
                {
                    if (iterator.IsAtBeginningOf(PageIteratorLevel.Block))
                    {
                        var block = new OcrResult.Block { BlockType = iterator.BlockType.ToString() };
                        SetBox(block, iterator, PageIteratorLevel.Block);
                        blocks.Add(block);
                        paragraphs = new List<OcrResult.Paragraph>();
                    }
                    if (iterator.IsAtBeginningOf(PageIteratorLevel.Para))
                    {
                        var paragraph = new OcrResult.Paragraph();
                        SetBox(paragraph, iterator, PageIteratorLevel.Para);
                        paragraphs.Add(paragraph);
                        blocks[blocks.Count - 1].Paragraphs = paragraphs.ToArray();
                        lines = new List<OcrResult.Line>();
                    }
                    if (iterator.IsAtBeginningOf(PageIteratorLevel.TextLine))
                    {
                        var line = new OcrResult.Line();
                        SetBox(line, iterator, PageIteratorLevel.TextLine);
                        lines.Add(line);
                        paragraphs[paragraphs.Count - 1].Lines = lines.ToArray();
                        words = new List<OcrResult.Word>();
                    }
                    if (iterator.IsAtBeginningOf(PageIteratorLevel.Word))
                    {
                        var word = new OcrResult.Word();
                        SetBox(word, iterator, PageIteratorLevel.Word);
                        words.Add(word);
                        lines[lines.Count - 1].Words = words.ToArray();
                        characters = new List<OcrResult.Character>();
                    }

                    var character = new OcrResult.Character(iterator.GetText(PageIteratorLevel.Symbol))
                    {
                        Confidence = iterator.GetConfidence(PageIteratorLevel.Symbol),
                    };
                    SetBox(character, iterator, PageIteratorLevel.Symbol);
                    characters.Add(character);
                    words[words.Count - 1].Characters = characters.ToArray();
                }
                while (iterator.Next(PageIteratorLevel.Symbol));
            }
            return blocks.ToArray();
        }

        private static void SetBox(OcrResult.OcrResultElement element, ResultIterator iterator, PageIteratorLevel level)
        {
            if (iterator.TryGetBoundingBox(level, out Rect box))
            {
                element.SetBox(box);
            }
        }

        private static string HocrDocument(string pages)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                + "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\n"
                + "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\" lang=\"en\">\n<head>\n<title></title>\n"
                + "<meta http-equiv=\"Content-Type\" content=\"text/html;charset=utf-8\"/>\n"
                + "<meta name=\"ocr-system\" content=\"tesseract\"/>\n"
                + "<meta name=\"ocr-capabilities\" content=\"ocr_page ocr_carea ocr_par ocr_line ocrx_word\"/>\n"
                + "</head>\n<body>\n" + pages + "</body>\n</html>\n";
        }
    }
}
