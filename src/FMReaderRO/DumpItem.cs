using System;
using System.Drawing;

namespace FMReaderRO {
    /// <summary>
    /// One field of a fiscal memory record: its place in the layout, its raw bytes and their
    /// decoded value. Multi-byte numbers are stored big-endian and unsigned.
    /// </summary>
    public class DumpItem {
        public string StructureName { get; set; }
        public string ItemName { get; set; }
        public int Lenght { get; set; }
        public ContType Type { get; set; }
        public bool HasFloatLenght { get; set; }
        public bool NoDecimalPoint { get; set; }
        public int Address { get; set; }
        public byte[] Value { get; set; }
        public object ConvertedValue { get; set; }

        public string ValueToHexString {
            get { return Value == null ? "" : BitConverter.ToString(Value).Replace("-", ""); }
        }

        static ulong ToNumber(byte[] bytez) {
            ulong n = 0;
            foreach (var b in bytez) {
                n = (n << 8) + b;
            }
            return n;
        }

        public object ConvertToObject(byte[] bytez) {
            switch (Type) {
                case ContType.DATE:
                    // Seconds since 1970-01-01 00:00:00, taken as they are.
                    return new DateTime(1970, 1, 1).AddSeconds(ToNumber(bytez));
                case ContType.INT:
                case ContType.ZReportOrEventNumber:
                    return ToNumber(bytez);
                case ContType.MoneyHEX:
                    return NoDecimalPoint ? (decimal)ToNumber(bytez) : ToNumber(bytez) * 0.01m;
                case ContType.TaxPerc:
                    return ToNumber(bytez) / 100.0;
                case ContType.CurrencyRate:
                    return ToNumber(bytez) * 0.00001m;
                case ContType.DecimalPoint:
                    return bytez[0] == 0xAA ? 2 : 0;
                case ContType.BOOL:
                    return bytez[0] != 0;
                case ContType.ASCII:
                    return Program.Enc.GetString(bytez);
                case ContType.NULL:
                    return "";
                case ContType.ImageBytes:
                    return ConvertToBitmap(bytez);
                default:
                    return BitConverter.ToString(bytez).Replace("-", "");
            }
        }

        /// <summary>
        /// The logo: 32 rows of 5 bytes, top row first, 40 x 32 pixels. The high bit is the
        /// leftmost pixel and a set bit is black.
        /// </summary>
        public static Bitmap ConvertToBitmap(byte[] bytez) {
            const int width = 40, height = 32;
            var bmp = new Bitmap(width, height);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    var set = (bytez[y * width / 8 + x / 8] & (0x80 >> (x % 8))) != 0;
                    bmp.SetPixel(x, y, set ? Color.Black : Color.White);
                }
            }
            return bmp;
        }
    }
}
