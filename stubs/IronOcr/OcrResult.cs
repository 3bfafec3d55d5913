// Stand-in for IronOcr: the result of a Read (pages, blocks, paragraphs, lines, words, characters, barcodes), its JSON form and its renderings.
using System;
using System.Collections.Generic;
using System.Linq;
using IronSoftware.Drawing;
using Newtonsoft.Json;

namespace IronOcr
{
    /// <summary>
    /// IronOcr's OcrResult also gives the whole text and an overall confidence directly. This stub
    /// gives text only through the elements of Pages.
    /// </summary>
    public class OcrResult
    {
        // The searchable PDF and the hOCR rendered by the Read that made this result (null when not rendered).
        // Callers that rebuild a result from JSON put them back by these names.
        private byte[] dhhphr;
        private string dhhphs;

        [JsonConstructor]
        private OcrResult()
        {
        }

        internal OcrResult(Page[] pages, byte[] searchablePdf, string hocr)
        {
            Pages = pages;
            dhhphr = searchablePdf;
            dhhphs = hocr;
        }

        [JsonProperty]
        public Page[] Pages { get; private set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static OcrResult FromJson(string json)
        {
            return JsonConvert.DeserializeObject<OcrResult>(json);
        }

        public string SaveAsHocrString()
        {
            return dhhphs ?? throw new InvalidOperationException("No hOCR was rendered for this result; set TesseractConfiguration.RenderHocr before reading.");
        }

        public byte[] SaveAsSearchablePdfBytes()
        {
            return dhhphr ?? throw new InvalidOperationException("No searchable PDF was rendered for this result; set TesseractConfiguration.RenderSearchablePdf before reading.");
        }

        public enum BarcodeEncoding
        {
            NoBarcode = 0,
            Code39,
            Interleaved2of5,
            EAN13,
            Code128,
            EAN8,
            PDF417,
            Codabar,
            UPCA,
            UPCE,
            Code93,
            PostNet,
            Aztec,
            DataMatrix,
            QRCode,
        }

        /// <summary>Something found on a page, with its box in page pixels.</summary>
        public abstract class OcrResultElement
        {
            [JsonProperty]
            public int X { get; internal set; }

            [JsonProperty]
            public int Y { get; internal set; }

            [JsonProperty]
            public int Width { get; internal set; }

            [JsonProperty]
            public int Height { get; internal set; }

            [JsonIgnore]
            public Rectangle Location => new Rectangle(X, Y, Width, Height);

            [JsonIgnore]
            public abstract string Text { get; }

            internal void SetBox(Tesseract.Rect box)
            {
                X = box.X1;
                Y = box.Y1;
                Width = box.Width;
                Height = box.Height;
            }
        }

        /// <summary>
        /// IronOcr's result page also has a Text of its own. Here a page's text can only be reached
        /// through its Blocks, Paragraphs or Lines.
        /// </summary>
        public class Page
        {
            [JsonProperty]
            public int Width { get; internal set; }

            [JsonProperty]
            public int Height { get; internal set; }

            /// <summary>Clockwise degrees the page content is turned by, as orientation detection found it (0 when not detected).</summary>
            [JsonProperty]
            public double Rotation { get; internal set; }

            [JsonProperty]
            public Block[] Blocks { get; internal set; } = new Block[0];

            [JsonProperty]
            public Barcode[] Barcodes { get; internal set; } = new Barcode[0];

            [JsonIgnore]
            public Paragraph[] Paragraphs => Blocks.SelectMany(b => b.Paragraphs).ToArray();

            [JsonIgnore]
            public Line[] Lines => Paragraphs.SelectMany(p => p.Lines).ToArray();
        }

        public class Block : OcrResultElement
        {
            /// <summary>Tesseract's name for the kind of block (FlowingText, HeadingText, ...).</summary>
            [JsonProperty]
            public string BlockType { get; internal set; }

            [JsonProperty]
            public Paragraph[] Paragraphs { get; internal set; } = new Paragraph[0];

            public override string Text => string.Join(Environment.NewLine + Environment.NewLine, Paragraphs.Select(p => p.Text));
        }

        public class Paragraph : OcrResultElement
        {
            [JsonProperty]
            public Line[] Lines { get; internal set; } = new Line[0];

            [JsonIgnore]
            public Character[] Characters => Lines.SelectMany(l => l.Words).SelectMany(w => w.Characters).ToArray();

            public override string Text => string.Join(Environment.NewLine, Lines.Select(l => l.Text));
        }

        public class Line : OcrResultElement
        {
            [JsonProperty]
            public Word[] Words { get; internal set; } = new Word[0];

            public override string Text => string.Join(" ", Words.Select(w => w.Text));
        }

        public class Word : OcrResultElement
        {
            [JsonProperty]
            public Character[] Characters { get; internal set; } = new Character[0];

            public override string Text => string.Concat(Characters.Select(c => c.Text));
        }

        public class Character : OcrResultElement
        {
            [JsonProperty("Text")]
            private string _text;

            [JsonConstructor]
            private Character()
            {
            }

            internal Character(string text)
            {
                _text = text;
            }

            /// <summary>Recognition confidence, 0 to 100.</summary>
            [JsonProperty]
            public double Confidence { get; internal set; }

            public override string Text => _text;
        }

        public class Barcode : OcrResultElement
        {
            [JsonProperty("Value")]
            private string _value;

            [JsonConstructor]
            private Barcode()
            {
            }

            internal Barcode(string value, BarcodeEncoding format)
            {
                _value = value;
                Format = format;
            }

            [JsonProperty]
            public BarcodeEncoding Format { get; internal set; }

            public override string Text => _value;
        }
    }
}
