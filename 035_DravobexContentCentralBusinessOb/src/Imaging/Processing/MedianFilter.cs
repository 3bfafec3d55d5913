using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Processing {
    /// <summary>
    /// This class smooths an image by using a median filter.
    /// </summary>
    public class MedianFilter {
        /// <summary>
        /// This method is used to smooth a bitmap with 24bpp of color depth.
        /// </summary>
        /// <param name="bmp">This is a Bitmap object representing the image to be smoothed.</param>
        /// <returns>Returns bool</returns>
        public unsafe bool Filter24bpp(Bitmap bmp) {
            // Pixels are read from the clone and written to bmp, so every output uses only
            // unfiltered neighbours. Filtering in place would let already-smoothed values feed the
            // pixels after them.
            Bitmap bmpClone = (Bitmap)bmp.Clone();
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            BitmapData bmpCloneData = bmpClone.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            int stride = bmpData.Stride;

            IntPtr Scan = bmpData.Scan0;
            IntPtr Scan1 = bmpCloneData.Scan0;

            int[] pixels = new int[9];

            unsafe {
                byte* p = (byte*)(void*)Scan;
                byte* p1 = (byte*)(void*)Scan1;

                // offset is the padding at the end of each row. For example, a width of 101 gives
                // 303 data bytes; with a stride of 304, offset is 1.
                int offset = stride - (bmp.Width * 3);
                int pixelsSize = (bmp.Width * 3);

                // Row 0 and the last row are skipped because they lack a full 3x3 neighbourhood,
                // so they keep their original bytes.
                p += stride;
                p1 += stride;

                for (int y = 1; y < bmp.Height - 1; ++y) {
                    // Skips the first pixel (3 bytes) of the row for the same reason.
                    p += 3;
                    p1 += 3;

                    // x counts bytes, not pixels. Each colour channel is therefore filtered on its
                    // own against the same channel of its neighbours, which sit 3 bytes away. The
                    // last pixel of the row is skipped.
                    for (int x = 3; x < pixelsSize - 3; ++x) {
                        //Fill the middle left cell.
                        pixels[0] = *(p1 - 3);

                        //Fill the middle middle cell.
                        pixels[1] = *(p1);

                        //Fill the middle right cell.
                        pixels[2] = *(p1 + 3);

                        //Fill the topmost left cell.
                        pixels[3] = *(p1 - stride - 3);

                        //Fill the topmost middle cell.
                        pixels[4] = *(p1 - stride);

                        //Fill the topmost right cell.
                        pixels[5] = *(p1 - stride + 3);

                        //Fill the bottom left cell.
                        pixels[6] = *(p1 + stride - 3);

                        //Fill the bottom middle cell.
                        pixels[7] = *(p1 + stride);

                        //Fill the bottom right cell.
                        pixels[8] = *(p1 + stride + 3);

                        //Sort the cells.
                        Array.Sort(pixels);

                        //Replace the middle cell with the median cell.
                        *p = (byte)pixels[4];

                        ++p;
                        ++p1;
                    }

                    // After the inner loop the pointers are pixelsSize - 3 bytes into the row.
                    // Adding offset + 3 reaches the next row: 303 - 3 + 1 + 3 = 304 = stride.
                    p += offset + 3;
                    p1 += offset + 3;
                }
            }

            bmp.UnlockBits(bmpData);
            bmpClone.UnlockBits(bmpCloneData);

            bmpClone.Dispose();

            // Always returns true; failures surface only as exceptions.
            return true;
        }

        /// <summary>
        /// This method is used to smooth a 1bpp b&amp;w bitmap while viewing it as a 24bpp bitmap.
        /// </summary>
        /// <param name="bmp">This is a Bitmap object representing the image to be smoothed.</param>
        /// <returns>Returns bool</returns>
        public unsafe bool Filter24bppAs1bpp(Bitmap bmp) {
            Bitmap bmpClone = (Bitmap)bmp.Clone();

            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            // Both buffers are read as 24bpp, so a 1bpp source is seen through GDI+ conversion
            // with one byte per channel.
            BitmapData bmpCloneData = bmpClone.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            int stride = bmpData.Stride;
            int offset = stride - (bmp.Width * 3);
            int pixelsSize = (bmp.Width * 3);

            IntPtr Scan = bmpData.Scan0;
            IntPtr Scan1 = bmpCloneData.Scan0;

            unsafe {
                byte* p = (byte*)(void*)Scan;
                byte* p1 = (byte*)(void*)Scan1;

                p += stride;
                p1 += stride;

                //Begin the loop.
                for (int y = 1; y < bmp.Height - 1; ++y) {
                    p += 3;
                    p1 += 3;

                    // Only a byte that is exactly 0 counts as black, and anything else counts as
                    // white. The output byte is always 0 or 0xFF.
                    for (int x = 3; x < pixelsSize - 3; ++x) {
                        //Buffer.
                        int smooth = 0;

                        //Count all the black cells.
                        smooth += *(p1) == 0x0 ? 0x1 : 0x0;
                        // Together with the centre this is a 3x3 vote, so five or more black cells
                        // out of nine make the centre black.
                        smooth += *(p1 - 3) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 + 3) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 - stride) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 - stride + 3) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 - stride - 3) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 + stride) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 + stride + 3) == 0x0 ? 0x1 : 0x0;
                        smooth += *(p1 + stride - 3) == 0x0 ? 0x1 : 0x0;

                        //If there were greater number of black cells than white cells,
                        //change the center cell to black, otherwise white.
                        *p = smooth > 0x4 ? (byte)0x0 : (byte)0xFF;

                        ++p;
                        ++p1;
                    }

                    // Same row step as in Filter24bpp: the pointers land on the next row's first
                    // byte.
                    p += offset + 3;
                    p1 += offset + 3;
                }
            }

            bmp.UnlockBits(bmpData);
            bmpClone.UnlockBits(bmpCloneData);

            bmpClone.Dispose();

            return true;
        }

        /// <summary>
        /// This method is used to smooth a 1bpp b&amp;w bitmap while viewing it as a 1bpp bitmap.
        /// </summary>
        /// <param name="bmp">This is a Bitmap object representing the image to be smoothed.</param>
        /// <returns>Returns bool</returns>
        public bool Filter1bpp(Bitmap bmp) {
            Bitmap bmpClone = (Bitmap)bmp.Clone();
            // Reads come only from the clone's bits; writes go to bmp, so decisions never see
            // already-changed pixels.
            BitmapData bmpCloneData = bmpClone.LockBits(new Rectangle(0, 0, bmpClone.Width, bmpClone.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

            // Find and set the 1's and 0's
            for (int y = 1; y < bmpCloneData.Height - 1; ++y) {
                // The outer one-pixel border is never written.
                for (int x = 1; x < bmpCloneData.Width - 1; ++x) {
                    //Buffer.
                    int smooth = 0;

                    //Count all the set cells.
                    smooth += GetPixel1bpp(x - 1, y - 1, bmpCloneData) == true ? 1 : 0;
                    smooth += GetPixel1bpp(x, y - 1, bmpCloneData) == true ? 1 : 0;
                    smooth += GetPixel1bpp(x + 1, y - 1, bmpCloneData) == true ? 1 : 0;
                    smooth += GetPixel1bpp(x - 1, y, bmpCloneData) == true ? 1 : 0;
                    smooth += GetPixel1bpp(x, y, bmpCloneData) == true ? 1 : 0;

                    // This is a 3x3 majority vote with early exits. After five cells, 0 set means
                    // at most 4 of 9 can be set, so the pixel is cleared. 5 set is already a
                    // majority.
                    if (smooth == 0) {
                        //The majority of cells cannot be set, clear the pixel.
                        SetPixel1bpp(x, y, bmpData, false);

                        continue;
                    } else if (smooth == 5) {
                        //The majority of cells are set, set the pixel.
                        SetPixel1bpp(x, y, bmpData, true);
                        
                        continue;
                    } else {
                        // Each further cell raises the clear threshold by one. After n cells, n -
                        // 5 set means the total can reach at most 4.
                        smooth += GetPixel1bpp(x + 1, y, bmpCloneData) == true ? 1 : 0;
                        
                        if (smooth == 1) {
                            //The majority of cells cannot be set, clear the pixel.
                            SetPixel1bpp(x, y, bmpData, false);

                            continue;
                        }
                        else if (smooth == 5) {
                            //The majority of cells are set, set the pixel.
                            SetPixel1bpp(x, y, bmpData, true);

                            continue;
                        }
                        
                        else {
                            smooth += GetPixel1bpp(x - 1, y + 1, bmpCloneData) == true ? 1 : 0;
                            
                            if (smooth == 2) {
                                //The majority of cells cannot be set, clear the pixel.
                                SetPixel1bpp(x, y, bmpData, false);

                                continue;
                            }
                            else if (smooth == 5) {
                                //The majority of cells are set, set the pixel.
                                SetPixel1bpp(x, y, bmpData, true);

                                continue;
                            }
                            
                            else {
                                smooth += GetPixel1bpp(x, y + 1, bmpCloneData) == true ? 1 : 0;
                                
                                if (smooth == 3) {
                                    //The majority of cells cannot be set, clear the pixel.
                                    SetPixel1bpp(x, y, bmpData, false);

                                    continue;
                                }
                                else if (smooth == 5) {
                                    //The majority of cells are set, set the pixel.
                                    SetPixel1bpp(x, y, bmpData, true);

                                    continue;
                                }
                                
                                else {
                                    smooth += GetPixel1bpp(x + 1, y + 1, bmpCloneData) == true ? 1 : 0;
                                    
                                    // After all nine cells the count here can only be 4 or 5.
                                    if (smooth == 4) {
                                        //The majority of cells are clear, clear the pixel.
                                        SetPixel1bpp(x, y, bmpData, false);

                                        continue;
                                    }
                                    else if (smooth == 5) {
                                        //The majority of cells are set, set the pixel.
                                        SetPixel1bpp(x, y, bmpData, true);

                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            bmpClone.UnlockBits(bmpCloneData);
            bmp.UnlockBits(bmpData);

            bmpClone.Dispose();

            return true;
        }

        /// <summary>
        /// This method gets the pixel at a specified position in a specified 1bpp bitmap.
        /// </summary>
        /// <param name="x">X Coordinate of the pixel.</param>
        /// <param name="y">Y Coordinate of the pixel.</param>
        /// <param name="bmpData">BitmapData which contains the bitmap pixel data.</param>
        /// <returns>Boolean which determines whether the specified pixel is a 0 or 1.</returns>
        private unsafe bool GetPixel1bpp(int x, int y, BitmapData bmpData) {
            byte* Scan = (byte*)bmpData.Scan0.ToPointer();

            // Rows start every Stride bytes, and each byte holds eight pixels with the leftmost in
            // the most significant bit. For example, x = 10 gives byte 1 and mask 0x80 >> 2 =
            // 0x20. Callers must keep x and y inside the locked area; nothing here checks.
            int index = y * bmpData.Stride + (x >> 3);

            byte b = (byte)(0x80 >> (x & 0x7));

            return (Scan[index] & b) > 0;
        }

        /// <summary>
        /// This method sets a pixel in a specified 1bpp bitmap to the specified value.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        /// <param name="bmpData">BitmapData which contains the bitmap pixel data.</param>
        /// <param name="pixel">Boolean which will determine whether the pixel is a 0 or 1.</param>
        private unsafe void SetPixel1bpp(int x, int y, BitmapData bmpData, bool pixel) {
            byte* Scan = (byte*)bmpData.Scan0.ToPointer();

            int index = y * bmpData.Stride + (x >> 3);

            byte b = (byte)(0x80 >> (x & 0x7));

            // Setting ORs the mask in, and clearing ANDs with its inverse. Either way the other
            // seven pixels in the byte are left unchanged.
            if (pixel == true)
                Scan[index] |= b;
            else
                Scan[index] &= (byte)(~b);
        }
    }
}
