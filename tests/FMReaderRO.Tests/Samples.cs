/*
 * Builds the byte inputs the tests feed to the program: FM dumps assembled record by record from
 * the program's Dump layouts, and EJ text in which each receipt is followed by its hash lines. Be,
 * Text, Date and Money encode single field values; Record places them in layout order and
 * zero-fills the fields it is not given. Fm lays out a fixed series of records behind 16 zero
 * bytes, with Dump.SymbolsPerRow set to 48 while the layouts are read and put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FMReaderRO;

namespace FMReaderRO.Tests {
    /// <summary>
    /// FM dumps and EJ files for the tests, laid out as the program's Dump layouts say.
    /// </summary>
    static class Samples {
        public static readonly Encoding Enc = Encoding.GetEncoding(1250);

        /// <summary>
        /// Writes value big-endian into length bytes, lowest byte last; for example Be(1900, 2)
        /// gives 0x07 0x6C. Bytes above length are dropped.
        /// </summary>
        public static byte[] Be(ulong value, int length) {
            var b = new byte[length];
            for (int i = length - 1; i >= 0; i--, value >>= 8) {
                b[i] = (byte)value;
            }
            return b;
        }

        /// <summary>
        /// Pads with spaces to length; a longer string is not cut, so its field would come out
        /// wider than the layout.
        /// </summary>
        public static byte[] Text(string s, int length) {
            return Enc.GetBytes(s.PadRight(length));
        }

        public static byte[] Date(int y, int mo, int d, int h, int mi) {
            // Seconds from 1970-01-01 to the given local time, taken as plain DateTime difference
            // with no time zone conversion, in 4 bytes.
            return Be((ulong)(new DateTime(y, mo, d, h, mi, 0) - new DateTime(1970, 1, 1)).TotalSeconds, 4);
        }

        public static byte[] Money(decimal value) {
            // Stored in hundredths in 5 bytes, so 5.45m becomes 545.
            return Be((ulong)(value * 100), 5);
        }

        /// <summary>
        /// One record: its code, then each field of the layout from values, or zeros.
        /// </summary>
        public static byte[] Record(DumpRecord layout, Dictionary<string, byte[]> values) {
            // Given values are appended as they are, with no check against the item's length.
            var bytes = new List<byte>();
            foreach (var item in layout.List) {
                byte[] v;
                if (item.ItemName == Dump.ID) {
                    // The ID item always takes the layout's own Type, whatever values holds.
                    v = new[] { (byte)layout.Type };
                } else if (!values.TryGetValue(item.ItemName, out v)) {
                    v = new byte[item.Lenght];
                }
                bytes.AddRange(v);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// 160 bytes where every fifth byte, from index 0, is 0x80 and the rest are zero.
        /// </summary>
        public static readonly byte[] Logo = Enumerable.Range(0, 160).Select(i => (byte)(i % 5 == 0 ? 0x80 : 0)).ToArray();

        /// <summary>
        /// A dump with headers 48 wide: production (serial number prefix), fiscalization, headers, VAT
        /// rates, logo and two Z reports, then filler. zFlag is the Z reports' decimal point
        /// byte; 'U' stores them without decimals.
        /// </summary>
        public static byte[] Fm(byte zFlag = 0xAA, string prefix = "EL") {
            var dump = new Dump();
            var rates = new Dictionary<string, byte[]> {
                ["VAT rate A"] = Be(1900, 2), ["VAT rate B"] = Be(900, 2), ["VAT rate C"] = Be(500, 2), ["VAT rate D"] = Be(0, 2),
                [Dump.DATE] = Date(2026, 10, 15, 11, 0), [Dump.DP] = new byte[] { 0xAA },
                [Dump.CIF] = Text("RO12345678", 15), [Dump.FM] = Text("4000123456", 12)
            };
            // The layouts read SymbolsPerRow while they are built, so it is set for this dump and
            // restored before returning.
            var old = Dump.SymbolsPerRow;
            Dump.SymbolsPerRow = 48;
            // The records start after 16 zero bytes.
            var bytes = new List<byte>(new byte[16]);
            bytes.AddRange(Record(dump.GetManifList2018(), new Dictionary<string, byte[]> {
                [Dump.DATE] = Date(2026, 10, 1, 10, 0), [Dump.SNPREF] = Text(prefix, 2), [Dump.SN] = Text("00000001", 8)
            }));
            bytes.AddRange(Record(dump.GetFiscList2018(), rates));
            bytes.AddRange(Record(dump.GetFiscHeaders2018(), new Dictionary<string, byte[]> {
                [Dump.DATE] = Date(2026, 10, 15, 11, 0), [Dump.H1] = Text("SC TEST SRL", 48), [Dump.H2] = Text("STR. TEST 1", 48), [Dump.H3] = Text("ORAS", 48)
            }));
            bytes.AddRange(Record(dump.GetVatRatesList2018(), rates));
            bytes.AddRange(Record(dump.GetLogo2018(), new Dictionary<string, byte[]> { [Dump.LOGO] = Logo }));
            for (int z = 1; z <= 2; z++) {
                // Z report z is dated November z+1 and has DT1 = 10.00 × z, so the first holds
                // 10.00 and the second 20.00.
                bytes.AddRange(Record(dump.GetZRepList2018(), new Dictionary<string, byte[]> {
                    [Dump.DATE] = Date(2026, 11, z + 1, 20, 0), [Dump.DP] = new[] { zFlag }, [Dump.ZrepOrEvNumber] = Be((ulong)z, 2),
                    [Dump.DT1] = Money(10.00m * z), [Dump.DT2] = Money(5.45m), [Dump.DT5] = Money(1.50m),
                    [Dump.RC] = Be(2, 2), [Dump.DCRC] = Be(1, 2), [Dump.DCT1] = Money(10.00m),
                    [Dump.SHA] = Enumerable.Range(16 * z, 32).Select(i => (byte)i).ToArray()
                }));
            }
            // 32 bytes of 0xFF follow the last record.
            bytes.AddRange(Enumerable.Repeat((byte)0xFF, 32));
            Dump.SymbolsPerRow = old;
            return bytes.ToArray();
        }

        /// <summary>
        /// An EJ as the device sends it: the start line, then each receipt followed by the two
        /// halves of the SHA-256 of its lines.
        /// </summary>
        public static byte[] Ej(params string[][] receipts) {
            // The start line comes before every receipt.
            var sb = new StringBuilder("JE de la Z rap N 0001\r\n");
            foreach (var r in receipts) {
                var text = string.Concat(r.Select(l => l + "\r\n"));
                // The hash covers the receipt's lines with their CRLF endings and gives 64
                // upper-case hex digits with the hyphens removed.
                var hash = BitConverter.ToString(SHA256.Create().ComputeHash(Enc.GetBytes(text))).Replace("-", "");
                // The first 32 hex digits and the last 32 go on two separate lines after the
                // receipt.
                sb.Append(text).Append(hash.Substring(0, 32)).Append("\r\n").Append(hash.Substring(32)).Append("\r\n");
            }
            return Enc.GetBytes(sb.ToString());
        }

        public static readonly string[] Receipt1 = { "SC TEST SRL", "PAINE 1 x 4.50        4.50 A", "TOTAL                 4.50" };
        public static readonly string[] Receipt2 = { "SC TEST SRL", "LAPTE 2 x 6.00       12.00 B", "TOTAL                12.00" };
    }
}
