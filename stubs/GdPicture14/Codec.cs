// Stand-in for GdPicture.NET 14: reading and writing image files; TIFF through LibTiff.NET (every page, 1-bit CCITT), the rest through System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;

namespace GdPicture14
{
    internal static class Codec
    {
        public static DocumentFormat Detect(byte[] b)
        {
            if (b.Length >= 4 && ((b[0] == 'I' && b[1] == 'I' && b[2] == 42 && b[3] == 0) || (b[0] == 'M' && b[1] == 'M' && b[2] == 0 && b[3] == 42)))
                return DocumentFormat.DocumentFormatTIFF;
            if (b.Length >= 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return DocumentFormat.DocumentFormatPNG;
            if (b.Length >= 3 && b[0] == 0xFF && b[1] == 0xD8 && b[2] == 0xFF)
                return DocumentFormat.DocumentFormatJPEG;
            if (b.Length >= 4 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F' && b[3] == '8')
                return DocumentFormat.DocumentFormatGIF;
            if (b.Length >= 2 && b[0] == 'B' && b[1] == 'M')
                return DocumentFormat.DocumentFormatBMP;
            // Anything but TIFF, PNG, JPEG, GIF and BMP comes out unknown in this stub, and Load
            // then gives null for it. GdPicture.NET itself recognises many more formats, PDF among
            // them.
            return DocumentFormat.DocumentFormatUNKNOWN;
        }

        /// <summary>Null when the bytes are no image this stand-in reads.</summary>
        public static StoredImage Load(byte[] bytes)
        {
            var format = Detect(bytes);
            switch (format)
            {
                case DocumentFormat.DocumentFormatTIFF:
                    return new StoredImage(LoadTiff(bytes), format);
                case DocumentFormat.DocumentFormatPNG:
                case DocumentFormat.DocumentFormatJPEG:
                case DocumentFormat.DocumentFormatGIF:
                case DocumentFormat.DocumentFormatBMP:
                    using (var stream = new MemoryStream(bytes))
                    using (var image = Image.FromStream(stream))
                    {
                        var frames = new List<Frame>();
                        int count = format == DocumentFormat.DocumentFormatGIF ? image.GetFrameCount(FrameDimension.Time) : 1;
                        for (int i = 0; i < count; i++)
                        {
                            if (count > 1)
                            {
                                image.SelectActiveFrame(FrameDimension.Time, i);
                            }
                            frames.Add(Frame.FromImage(image));
                        }
                        return new StoredImage(frames, format);
                    }
                default:
                    return null;
            }
        }

        private static List<Frame> LoadTiff(byte[] bytes)
        {
            var frames = new List<Frame>();
            using (var tiff = Tiff.ClientOpen("image", "r", new MemoryStream(bytes), new TiffStream()))
            {
                short pages = tiff.NumberOfDirectories();
                for (short page = 0; page < pages; page++)
                {
                    tiff.SetDirectory(page);
                    int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                    int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                    int bits = tiff.GetField(TiffTag.BITSPERSAMPLE)?[0].ToInt() ?? 1;
                    int samples = tiff.GetField(TiffTag.SAMPLESPERPIXEL)?[0].ToInt() ?? 1;
                    float xDpi = tiff.GetField(TiffTag.XRESOLUTION)?[0].ToFloat() ?? 96f;
                    float yDpi = tiff.GetField(TiffTag.YRESOLUTION)?[0].ToFloat() ?? xDpi;

                    var raster = new int[width * height];
                    if (!tiff.ReadRGBAImageOriented(width, height, raster, Orientation.TOPLEFT))
                    {
                        throw new InvalidDataException("TIFF page " + (page + 1) + " could not be decoded.");
                    }

                    var pixels = new byte[width * height * 4];
                    for (int i = 0; i < raster.Length; i++)
                    {
                        pixels[i * 4] = (byte)Tiff.GetB(raster[i]);
                        pixels[i * 4 + 1] = (byte)Tiff.GetG(raster[i]);
                        pixels[i * 4 + 2] = (byte)Tiff.GetR(raster[i]);
                        pixels[i * 4 + 3] = 255;
                    }
                    frames.Add(new Frame(width, height, pixels, bits * samples, xDpi, yDpi));
                }
            }
            return frames;
        }

        /// <summary>
        /// Writes the frames in the given format; the parameter is the TIFF compression, the JPEG quality or, for PNG and
        /// GIF, a compression level System.Drawing has no use for.
        /// </summary>
        public static GdPictureStatus Save(IList<Frame> frames, Stream output, DocumentFormat format, int parameter)
        {
            switch (format)
            {
                case DocumentFormat.DocumentFormatTIFF:
                    return SaveTiff(frames, output, (TiffCompression)parameter);
                case DocumentFormat.DocumentFormatJPEG:
                    using (var bitmap = frames[0].ToBitmap())
                    {
                        var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                        var parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Max(1, Math.Min(100, parameter)));
                        bitmap.Save(output, codec, parameters);
                    }
                    return GdPictureStatus.OK;
                case DocumentFormat.DocumentFormatPNG:
                    return SaveDrawing(frames[0], output, ImageFormat.Png);
                case DocumentFormat.DocumentFormatBMP:
                    return SaveDrawing(frames[0], output, ImageFormat.Bmp);
                case DocumentFormat.DocumentFormatGIF:
                    return SaveDrawing(frames[0], output, ImageFormat.Gif);
                default:
                    return GdPictureStatus.UnsupportedImageFormat;
            }
        }

        private static GdPictureStatus SaveDrawing(Frame frame, Stream output, ImageFormat format)
        {
            using (var bitmap = frame.ToBitmap())
            {
                bitmap.Save(output, format);
            }
            return GdPictureStatus.OK;
        }

        private static GdPictureStatus SaveTiff(IList<Frame> frames, Stream output, TiffCompression compression)
        {
            var buffer = new MemoryStream();
            using (var tiff = Tiff.ClientOpen("image", "w", buffer, new TiffStream()))
            {
                foreach (var frame in frames)
                {
                    // CCITT pages are 1-bit: a deeper page is cut at mid grey.
                    bool bitonal = frame.BitDepth == 1 || compression == TiffCompression.TiffCompressionCCITT4;
                    bool gray = frame.BitDepth == 8;
                    Compression scheme;
                    switch (compression)
                    {
                        case TiffCompression.TiffCompressionNONE: scheme = Compression.NONE; break;
                        case TiffCompression.TiffCompressionCCITT4: scheme = Compression.CCITTFAX4; break;
                        // This stub writes TIFF only uncompressed or as CCITT Group 4. Any other
                        // scheme, such as LZW or CCITT Group 3, gives InvalidParameter here,
                        // though GdPicture.NET offers those compressions for TIFF.
                        default: return GdPictureStatus.InvalidParameter;
                    }

                    tiff.SetField(TiffTag.IMAGEWIDTH, frame.Width);
                    tiff.SetField(TiffTag.IMAGELENGTH, frame.Height);
                    tiff.SetField(TiffTag.COMPRESSION, scheme);
                    tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                    tiff.SetField(TiffTag.ROWSPERSTRIP, frame.Height);
                    tiff.SetField(TiffTag.XRESOLUTION, frame.XDpi);
                    tiff.SetField(TiffTag.YRESOLUTION, frame.YDpi);
                    tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                    if (frames.Count > 1)
                    {
                        tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    }

                    byte[] row;
                    if (bitonal)
                    {
                        tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                        tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                        tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                        tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                        row = new byte[(frame.Width + 7) / 8];
                    }
                    else
                    {
                        tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                        tiff.SetField(TiffTag.SAMPLESPERPIXEL, gray ? 1 : 3);
                        tiff.SetField(TiffTag.PHOTOMETRIC, gray ? Photometric.MINISBLACK : Photometric.RGB);
                        row = new byte[frame.Width * (gray ? 1 : 3)];
                    }

                    for (int y = 0; y < frame.Height; y++)
                    {
                        Array.Clear(row, 0, row.Length);
                        for (int x = 0; x < frame.Width; x++)
                        {
                            int index = y * frame.Width + x;
                            if (bitonal)
                            {
                                if (frame.Luma(index) < 128)
                                {
                                    row[x >> 3] |= (byte)(0x80 >> (x & 7));
                                }
                            }
                            else if (gray)
                            {
                                row[x] = (byte)frame.Luma(index);
                            }
                            else
                            {
                                row[x * 3] = frame.Pixels[index * 4 + 2];
                                row[x * 3 + 1] = frame.Pixels[index * 4 + 1];
                                row[x * 3 + 2] = frame.Pixels[index * 4];
                            }
                        }
                        tiff.WriteScanline(row, y);
                    }
                    tiff.WriteDirectory();
                }
            }

            var bytes = buffer.ToArray();
            output.Write(bytes, 0, bytes.Length);
            return GdPictureStatus.OK;
        }
    }
}
