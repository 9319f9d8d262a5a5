/*
 * Static extension methods turn Bitmap objects into black-and-white forms: a 32bpp copy of an
 * indexed image, grayscale-thresholded 32bpp images, a packed 1bpp Bitmap, a resized copy and an
 * in-memory 1bpp BMP file. ToPossifyByteArr instead takes a path to a 1bpp BMP file and builds a
 * printer command buffer from it. The methods share only the two constants used by that printer
 * encoder, and the image methods can be chained, for example Resize then ToMonochrome. Both byte
 * encoders pack pixels most significant bit first; the BMP output keeps rows bottom-up, while the
 * printer buffer is turned top-down. Resize and ToNonIndexed may return their input unchanged, so
 * callers must not dispose it as if it were a copy.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Collections;
using System.IO;

namespace FMReaderRO
{
    public static class BitmapExtensions
    {
        // Converts bitmap to 32BPP
        public static Bitmap ToNonIndexed(this Bitmap src)
        {
            // The check matches on the enum's name, so Format1bppIndexed, Format4bppIndexed and
            // Format8bppIndexed all qualify; a new surface is needed because Graphics.FromImage
            // throws for indexed formats.
            if (src.PixelFormat.ToString().ToLower().Contains("indexed")) // do this only for indexed pixel formats: 1bpp, 4bpp and 8bpp
            {
                // Format32bppRgb has no alpha channel, so the copy keeps colours but not
                // transparency.
                Bitmap dest = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppRgb);
                using (Graphics gfx = Graphics.FromImage(dest))
                {
                    gfx.DrawImage(src, 0, 0);
                    gfx.Dispose();
                }
                // Only this branch returns a new Bitmap that the caller must dispose; for any
                // other format the source itself is returned.
                return dest;
            }
            else return src;
        }

        /// <summary>
        /// Returns a new 32bpp ARGB bitmap the size of the source; the source is left unchanged.
        /// </summary>
        public static Bitmap ToMonochrome(this Bitmap bmp)
        {
            Bitmap newBmp = new Bitmap(bmp.Width, bmp.Height);

            using (Graphics gfx = Graphics.FromImage(newBmp))
            {
                // Each output channel gets the same weighted sum 0.299R + 0.587G + 0.114B, so
                // every pixel turns gray; the fourth row copies alpha unchanged.
                ColorMatrix colorMatrix = new ColorMatrix(new float[][]
                {
                new float[] {.299f, .299f, .299f, 0, 0},
                new float[] {.587f, .587f, .587f, 0, 0},
                new float[] {.114f, .114f, .114f, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1}
                });
                // create some image attributes
                using (ImageAttributes attributes = new ImageAttributes())
                {

                    attributes.SetColorMatrix(colorMatrix);
                    // SetThreshold pushes each channel above the cut-off to full intensity and the
                    // rest to zero, so pure white stays white while pure green (0.587) turns
                    // black.
                    attributes.SetThreshold(0.8f); // Change this threshold as needed
                    gfx.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, attributes);
                    gfx.Dispose();

                }
            }

            return newBmp;
        }

        /// <summary>
        /// Same steps as the parameterless overload, but with the caller's cut-off on the 0 to 1
        /// channel scale; 0.5 turns gray of half brightness or darker to black.
        /// </summary>
        public static Bitmap ToMonochrome(this Bitmap bmp, float Threshold)
        {
            Bitmap newBmp = new Bitmap(bmp.Width, bmp.Height);

            using (Graphics gfx = Graphics.FromImage(newBmp))
            {
                ColorMatrix colorMatrix = new ColorMatrix(new float[][]
                {
                new float[] {.299f, .299f, .299f, 0, 0},
                new float[] {.587f, .587f, .587f, 0, 0},
                new float[] {.114f, .114f, .114f, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1}
                });
                // create some image attributes
                using (ImageAttributes attributes = new ImageAttributes())
                {

                    attributes.SetColorMatrix(colorMatrix);
                    attributes.SetThreshold(Threshold);
                    gfx.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, attributes);
                    gfx.Dispose();

                }
            }

            return newBmp;
        }

        /// <summary>
        /// Reads every pixel with GetPixel; a pixel with HSL brightness of 0.5 or more sets its
        /// bit, which the default 1bpp palette shows as white.
        /// </summary>
        public static Bitmap To1Bpp(this Bitmap img)
        {
            int w = img.Width;
            int h = img.Height;
            // Convert Image to 1bpp
            Bitmap bmp1bpp = new Bitmap(w, h, PixelFormat.Format1bppIndexed);
            BitmapData data = bmp1bpp.LockBits(new Rectangle(0, 0, w, h),
                ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            for (int y = 0; y < h; y++)
            {
                // Each row takes (w + 7) / 8 bytes, so w = 10 gives 2; bits fill from the top, so
                // x = 10 goes to byte 1 with mask 0x80 >> 2 = 0x20.
                byte[] scanline = new byte[(w + 7) / 8];
                for (int x = 0; x < w; x++)
                {
                    if (x % 8 == 0)
                        scanline[x / 8] = 0;
                    if (img.GetPixel(x, y).GetBrightness() >= 0.5)
                        scanline[x / 8] |= (byte)(0x80 >> (x % 8));
                }
                // Rows are placed at Scan0 + Stride * y because Stride pads each row to a multiple
                // of 4 bytes and can exceed the scanline length; the long cast keeps the address
                // arithmetic 64-bit.
                Marshal.Copy(scanline, 0, (IntPtr)((long)data.Scan0 + data.Stride * y), scanline.Length);
            }
            // The written rows only become part of the bitmap once it is unlocked, so this must
            // come before returning.
            bmp1bpp.UnlockBits(data);
            return bmp1bpp;
        }

        public static Bitmap Resize(this Bitmap bmp, int width, int height)
        {
            // Equal size returns the same instance, so disposing the result also disposes the
            // input.
            if (bmp.Width == width && bmp.Height == height) return bmp;

            Bitmap newBmp = new Bitmap(width, height);
            using (Graphics gfx = Graphics.FromImage(newBmp))
            {
                gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gfx.SmoothingMode = SmoothingMode.HighQuality;
                gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
                gfx.CompositingQuality = CompositingQuality.HighQuality;
                gfx.DrawImage(bmp, 0, 0, width, height);
                gfx.Dispose();
            }
            return newBmp;
        }
        /// <summary>
        /// Builds a whole 1bpp BMP file in memory: a 14-byte file header, a 40-byte info header and
        /// two 4-byte palette entries give the 62-byte (0x3E) offset where pixel data begins.
        /// </summary>
        public static byte[] ToMonochromeByteArray(this Bitmap bitmap)
        {
            List<byte> bytes = new List<byte>();

            byte[] head = new byte[2] { 0x42, 0x4D };
            bytes.AddRange(head); //file header

            // Pixel data is counted as width * height / 8, rounded down: a 10 x 3 image gives 30 /
            // 8 = 3 bytes and a file size of 65.
            byte[] size = BitConverter.GetBytes(((62 + (bitmap.Width * bitmap.Height) / 8))); // size of file (file_header_size + palette_data_size + bitmap_data)

            bytes.AddRange(size);

            byte[] reserved1 = new byte[2] { 0x00, 0x00 };
            bytes.AddRange(reserved1); // reseved

            byte[] reserved2 = new byte[2] { 0x00, 0x00 };
            bytes.AddRange(reserved2); // reserved

            byte[] bitmapDataOffset = new byte[4] { 0x3E, 0x00, 0x00, 0x00 };
            bytes.AddRange(bitmapDataOffset); // start position of image data in bytes

            byte[] headerSize = new byte[4] { 0x28, 0x00, 0x00, 0x00 };
            bytes.AddRange(headerSize); // header size in bytes

            byte[] width = BitConverter.GetBytes(bitmap.Width);
            bytes.AddRange(width);
            // Height is written as a positive value, which in BMP means the bottom row comes
            // first, matching the loop below.
            byte[] height = BitConverter.GetBytes(bitmap.Height);
            bytes.AddRange(height);

            byte[] colorsUsed = new byte[2] { 0x01, 0x00 };
            bytes.AddRange(colorsUsed); // number of color planes

            byte[] bitsPerPixel = new byte[2] { 0x01, 0x00 };
            bytes.AddRange(bitsPerPixel); // 1 bit per pixel

            byte[] BI_RGB = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
            bytes.AddRange(BI_RGB); // BI_ RGB no compression used

            byte[] bmpByteSize = BitConverter.GetBytes(((bitmap.Width * bitmap.Height) / 8));
            bytes.AddRange(bmpByteSize); // size of bitmap in bytes (4bytes)

            byte[] hResolution = new byte[4] { 0xc4, 0x0e, 0x00, 0x00 };
            bytes.AddRange(hResolution);
            byte[] vResolution = new byte[4] { 0xc4, 0x0e, 0x00, 0x00 };
            bytes.AddRange(vResolution); // horizonal and vertical Resolution

            byte[] usedColorsInColorTable = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
            bytes.AddRange(usedColorsInColorTable); // number of colormap entries that are actually used by the bitmap (clrused - field)
            byte[] colorsImportant = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
            bytes.AddRange(colorsImportant); // number of significant colors

            // Entries are blue, green, red and a reserved byte: index 0 is black and index 1
            // white, so a set bit shows as white.
            byte[] paletteData = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0xff, 0xff, 0xff, 0x00 };
            bytes.AddRange(paletteData); // array of colors used by the bitmap

            int threshold = 127;
            int pixelCount = bitmap.Height * bitmap.Width;
            int pixelPosition = 0;
            // Whole bytes only, as the size fields above.
            BitArray bits = new BitArray(pixelCount / 8 * 8);

            // Rows are walked bottom to top and pixelPosition keeps counting across rows, so each
            // row's bits follow the previous row's with no per-row padding.
            for (int h = bitmap.Height - 1; h >= 0; h--)
            {
                for (int w = 0; w < bitmap.Width; w++)
                {
                    Color myPixel = bitmap.GetPixel(w, h);
                    // Weighted brightness is truncated to int, and only a value above 127 sets the
                    // bit: (200,200,200) becomes white, (100,100,100) black.
                    int avg = (int)((myPixel.R * .3) + (myPixel.G * .59) + (myPixel.B * .11));
                    // BitArray.CopyTo puts bit 0 in a byte's lowest bit, so the position inside
                    // each group of 8 is flipped: pixel 9 gives 8 - 1 + 8 - 1 = 14, bit 6 of byte
                    // 1 (mask 0x40), putting each byte's first pixel in its top bit.
                    int bitIndex = 8 - (pixelPosition % 8) + (pixelPosition - (pixelPosition % 8)) - 1;
                    // The leftover pixels of a last partial byte map past the end and are dropped.
                    if (bitIndex < bits.Length)
                        bits[bitIndex] = avg > threshold;
                    pixelPosition++;
                }
            }
            byte[] ret = new byte[pixelCount / 8];
            bits.CopyTo(ret, 0);

            bytes.AddRange(ret);

            return bytes.ToArray();
        }

        /// <summary>
        /// 576 pixels make 72 bytes per printer line; every output line has this length whatever
        /// the image width.
        /// </summary>
        const int PIXELS_IN_LINE = 576; // Count of pixels in line.
        /// <summary>
        /// Written as the first byte of the buffer, followed by the line count.
        /// </summary>
        const byte PRINT_IMAGE = 0x4D;


        /// <summary>
        /// Reads the file twice: once as a Bitmap for its height, then as raw BMP bytes whose
        /// header fields at fixed offsets give bit depth, pixel data start, image size and width.
        /// </summary>
        public static byte[] ToPossifyByteArr(string file)
        {
            byte[] arr = null;
            int lines;

            using (Image img = new Bitmap(file))
            {
                // 72 bytes per image row plus 2 header bytes: a 40-row image gives 72 * 40 + 2 =
                // 2882 bytes.
                arr = new byte[(PIXELS_IN_LINE / 8) * img.Height + 2];
                arr[0] = PRINT_IMAGE;
                lines = img.Height;
                arr[1] = (byte)lines;
            }

            // The limit of 80 also keeps the byte cast of the line count from wrapping; the Bitmap
            // is already disposed when this throws.
            if (lines > 80)
                throw new Exception("Invalid bitmap height (max 80 px).");

            using (FileStream f_stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] bitmapData = new byte[f_stream.Length];
                f_stream.Read(bitmapData, 0, bitmapData.Length);

                // Offset 28 is the info header's bits-per-pixel field; only 1bpp files pass.
                if (BitConverter.ToUInt16(bitmapData, 28) != 1)
                    throw new Exception("Invalid bitmap format.");
                // Offset 10 holds the pixel data start and offset 34 the image byte size, so
                // row_size is the padded row length: a 100 px wide, 40-row file stores 640 bytes,
                // 640 / 40 = 16 per row.
                int pix_i = BitConverter.ToInt32(bitmapData, 10);
                int pix_size = BitConverter.ToInt32(bitmapData, 34);
                int row_size = pix_size / lines;
                int out_ci = PIXELS_IN_LINE / 8;
                // A row shorter than 72 bytes copies only its own bytes and leaves the rest of the
                // printer line zero.
                if (out_ci > row_size) out_ci = row_size;

                for (int i = 0; i < lines; i++)
                {
                    Array.Copy(bitmapData, pix_i + (i * row_size), arr,
                        (lines - i - 1) * (PIXELS_IN_LINE / 8) + 2, out_ci);
                }

                // Inverts the image's own bits of each line so a palette-0 (black) pixel becomes a
                // set bit. The 2-byte header, the row padding and the unfilled rest of a line stay
                // clear (white).
                int width = BitConverter.ToInt32(bitmapData, 18);
                for (int i = 2; i < arr.Length; ++i)
                {
                    // x is the first pixel column this byte covers; for width 20 the byte at x =
                    // 16 keeps only its top 4 bits, since 0xFF << (16 + 8 - 20) leaves 0xF0 in the
                    // low byte.
                    int x = (i - 2) % (PIXELS_IN_LINE / 8) * 8;
                    if (x < width)
                        arr[i] = (byte)((~arr[i]) & (0xFF << Math.Max(0, x + 8 - width)));
                }
            }
            return arr;
        }

    }
}
