/*
 * Pins how DumpItem.ConvertToObject turns bytes into values for each ContType, the 40 × 32 logo
 * bitmap, the printer logo bytes made from a monochrome BMP, and how a dump's serial number prefix
 * chooses the register model. Field cases go through Convert, which sizes the item from the bytes
 * it is given. The prefix theory loads a dump through the main form and then reads the static
 * Ro.ECR.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using FMReaderRO;
using Xunit;

namespace FMReaderRO.Tests {
    /// <summary>
    /// The decoding rules that the structure view and the FM report rest on.
    /// </summary>
    public class DecodingTests {
        /// <summary>
        /// Only Type and Lenght are set, Lenght from the byte count, so each case decodes exactly
        /// the bytes passed and every other property keeps its default.
        /// </summary>
        static object Convert(ContType type, params byte[] bytes) {
            return new DumpItem { Type = type, Lenght = bytes.Length }.ConvertToObject(bytes);
        }

        [Fact]
        public void Fields_DecodeByType() {
            Assert.Equal(new DateTime(2026, 11, 2, 20, 0, 0), Convert(ContType.DATE, Samples.Date(2026, 11, 2, 20, 0)));
            // Multi-byte integers read big-endian: 0x01 0x02 gives 1 × 256 + 2 = 258.
            Assert.Equal(258UL, Convert(ContType.INT, 0x01, 0x02));
            Assert.Equal(3UL, Convert(ContType.ZReportOrEventNumber, 0x00, 0x03));
            // Money is an integer read with two decimals: 0x000004D2 is 1234, shown as 12.34. With
            // NoDecimalPoint, the next line keeps 1234 whole.
            Assert.Equal(12.34m, Convert(ContType.MoneyHEX, 0x00, 0x00, 0x00, 0x04, 0xD2));
            Assert.Equal(1234m, new DumpItem { Type = ContType.MoneyHEX, NoDecimalPoint = true }.ConvertToObject(new byte[] { 0x00, 0x00, 0x00, 0x04, 0xD2 }));
            // 0x076C is 1900, read with two decimals as 19.0. The result is a double, not a
            // decimal.
            Assert.Equal(19.0, Convert(ContType.TaxPerc, 0x07, 0x6C));
            // 0x0007993C is 497980, which the rate reads with five decimals as 4.9798.
            Assert.Equal(4.9798m, Convert(ContType.CurrencyRate, 0x00, 0x07, 0x99, 0x3C));
            Assert.Equal(2, Convert(ContType.DecimalPoint, 0xAA));
            Assert.Equal(0, Convert(ContType.DecimalPoint, 0x55));
            Assert.Equal(true, Convert(ContType.BOOL, 0x01));
            Assert.Equal("RO Ş", Convert(ContType.ASCII, 0x52, 0x4F, 0x20, 0xAA));
            Assert.Equal("AB01", Convert(ContType.HEX, 0xAB, 0x01));
            // A NULL field decodes to an empty string whatever its bytes.
            Assert.Equal("", Convert(ContType.NULL, 0xAB));
        }

        [Fact]
        public void Logo_Is40x32_HighBitLeftmost_SetBitBlack() {
            // 160 bytes are 40 × 32 pixels at one bit each, so each row takes five bytes.
            var bytes = new byte[160];
            bytes[0] = 0x80;
            // Byte 9 is the last byte of row 1, and its low bit is the rightmost pixel: column 4 ×
            // 8 + 7 = 39.
            bytes[5 + 4] = 0x01;
            var bmp = (Bitmap)Convert(ContType.ImageBytes, bytes);
            Assert.Equal(new Size(40, 32), bmp.Size);
            Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(39, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(39, 0).ToArgb());
        }

        [Fact]
        public void PrinterLogo_LeftoverPixelsDropped_NarrowLinesStayWhite() {
            using (var odd = new Bitmap(100, 3)) {
                // 100 pixels do not fill whole bytes, and this length fixes how the leftover
                // pixels of the three rows are treated.
                Assert.Equal(62 + 37, odd.ToMonochromeByteArray().Length);
            }
            var file = Path.Combine(Ui.TempDir(), "logo.bmp");
            // 96 pixels make 12 bytes per line, far narrower than the 72-byte printer line checked
            // below.
            using (var bmp = new Bitmap(96, 3)) {
                using (var g = Graphics.FromImage(bmp)) {
                    g.Clear(Color.White);
                }
                bmp.SetPixel(0, 0, Color.Black);
                File.WriteAllBytes(file, bmp.ToMonochromeByteArray());
            }
            var printer = BitmapExtensions.ToPossifyByteArr(file);
            // Each of the 3 lines comes out as 72 bytes after 2 leading bytes, so the 12 bytes of
            // image data on each line are followed by zeros.
            Assert.Equal(2 + 72 * 3, printer.Length);
            // The single black pixel at (0, 0) is the high bit of the first data byte, and every
            // other byte, padding included, must be zero.
            Assert.Equal(0x80, printer[2]);
            Assert.All(printer.Skip(3), b => Assert.Equal(0, b));
        }

        [Theory]
        [InlineData("VF", Ro.EcrType.VALMED)]
        [InlineData("AC", Ro.EcrType.GIPTRONIC)]
        [InlineData("DP", Ro.EcrType.ADPOS)]
        [InlineData("EC", Ro.EcrType.EXCEL)]
        [InlineData("EL", Ro.EcrType.ELCOM)]
        public void SerialNumberPrefix_ChoosesTheRegisterModel(string prefix, Ro.EcrType model) {
            var bin = Path.Combine(Ui.TempDir(), "dump.bin");
            File.WriteAllBytes(bin, Samples.Fm(prefix: prefix));
            // Ro.ECR is static. It is set to a model other than the expected one, so the final
            // check only passes if LoadFile set it.
            Ro.ECR = model == Ro.EcrType.VALMED ? Ro.EcrType.ELCOM : Ro.EcrType.VALMED;
            using (var form = Ui.Start()) {
                Ui.Call(form, "LoadFile", bin, null);
            }
            Assert.Equal(model, Ro.ECR);
        }
    }
}
