using System.Collections.Generic;

namespace FMReaderRO {
    /// <summary>
    /// The bytes of a dump as rows of 16, for the hex map view.
    /// </summary>
    public class HexMap {
        public List<HexRow> List { get; } = new List<HexRow>();

        public void Fill(byte[] bytez) {
            List.Clear();
            for (int i = 0; i < bytez.Length; i += 16) {
                List.Add(new HexRow(bytez, i));
            }
        }
    }

    /// <summary>
    /// One row of the hex map: its address and bytes 00 to 0F. Past the end of the dump a byte
    /// is null.
    /// </summary>
    public class HexRow {
        readonly byte[] bytez;
        readonly int start;

        public HexRow(byte[] bytez, int start) {
            this.bytez = bytez;
            this.start = start;
        }

        public string Address { get { return "0x" + start.ToString("X6"); } }

        string B(int i) {
            return start + i < bytez.Length ? bytez[start + i].ToString("X2") : null;
        }

        public string B_00 { get { return B(0x0); } }
        public string B_01 { get { return B(0x1); } }
        public string B_02 { get { return B(0x2); } }
        public string B_03 { get { return B(0x3); } }
        public string B_04 { get { return B(0x4); } }
        public string B_05 { get { return B(0x5); } }
        public string B_06 { get { return B(0x6); } }
        public string B_07 { get { return B(0x7); } }
        public string B_08 { get { return B(0x8); } }
        public string B_09 { get { return B(0x9); } }
        public string B_0A { get { return B(0xA); } }
        public string B_0B { get { return B(0xB); } }
        public string B_0C { get { return B(0xC); } }
        public string B_0D { get { return B(0xD); } }
        public string B_0E { get { return B(0xE); } }
        public string B_0F { get { return B(0xF); } }
    }
}
