namespace Normevio {
  /// <summary>
  /// CRC-16/ARC: polynomial 0x8005 reflected (0xA001), initial value 0, no final XOR.
  /// </summary>
  public class Crc16 {
    /// <summary>
    /// Returns the CRC of data as { low byte, high byte }.
    /// </summary>
    public byte[] ComputeHash(byte[] data) {
      int crc = 0;
      foreach (byte b in data) {
        crc ^= b;
        for (int i = 0; i < 8; i++) {
          crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
        }
      }
      return new byte[] { (byte)crc, (byte)(crc >> 8) };
    }
  }
}
