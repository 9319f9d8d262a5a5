using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Normevio {
  /// <summary>
  /// What the device answers to S.
  /// </summary>
  public class FPStatus {
    public bool Fiscalized { get; set; }
  }

  /// <summary>
  /// The program's end of the link to the fiscal device: framed commands, their answers and the
  /// GS commands, over an FPPort.
  /// </summary>
  public class FP : IDisposable {
    const byte STX = 0x02, ETX = 0x03, ENQ = 0x05, ACK = 0x06, NAK = 0x15, GS = 0x1D;

    public static Encoding TextEncoding = Encoding.ASCII;

    public FPPort port;

    byte seq = 0x1F;

    string country;
    public string Country {
      get { return country; }
      set {
        country = value;
        if (value == "ro")
          TextEncoding = Encoding.GetEncoding(1250);
      }
    }

    /// <summary>
    /// The byte that ends a GS answer, or -1 to read until nothing more comes.
    /// </summary>
    public int GSEndByte { get; set; } = -1;

    /// <summary>
    /// Opens the port, pings the device and, on a network link, gives the password.
    /// </summary>
    public void OpenPort(FPPort port, int retries) {
      this.port = port;
      port.Open();
      if (!Ping(retries))
        throw new FPException(FPLibError.NO_PRINTER);
      if (!port.IsWorkingOnSerial) {
        try {
          SendCommand(true, "P;" + port.ZfpPassword);
        } catch (FPException ex) {
          if (ex.ErrorCode == 0xFF)
            throw new FPException(FPLibError.WRONG_ZFP_PASS);
          throw;
        }
      }
    }

    bool Ping(int retries) {
      int readTimeout = port.ReadTimeout;
      port.ReadTimeout = port.PingTimeout;
      try {
        for (int i = 0; i < retries; i++) {
          port.DiscardInBuffer();
          port.Write(new byte[] { ENQ }, 0, 1);
          try {
            while (port.ReadByte() != ACK) { }
            return true;
          } catch (TimeoutException) { }
        }
        return false;
      } finally {
        port.ReadTimeout = readTimeout;
      }
    }

    public void ClosePort() {
      if (port != null && port.IsOpen)
        port.Close();
    }

    public void Dispose() {
      ClosePort();
    }

    /// <summary>
    /// Sends STX LEN SEQ DATA CS ETX and, with getReply, returns the DATA of the answer.
    /// </summary>
    public byte[] SendCommand(bool getReply, string command) {
      byte[] data = TextEncoding.GetBytes(command);
      if (data.Length < 1 || data.Length > 255)
        throw new FPException(FPLibError.BAD_INPUT_DATA);
      seq = (byte)(seq >= 0x7F ? 0x20 : seq + 1);
      var frame = new byte[data.Length + 5];
      frame[0] = STX;
      frame[1] = (byte)data.Length;
      frame[2] = seq;
      Array.Copy(data, 0, frame, 3, data.Length);
      frame[frame.Length - 2] = Checksum(frame, 1, data.Length + 2);
      frame[frame.Length - 1] = ETX;
      port.DiscardInBuffer();
      port.Write(frame, 0, frame.Length);
      return getReply ? GetResponse(frame) : null;
    }

    static byte Checksum(byte[] bytes, int offset, int count) {
      byte cs = 0;
      for (int i = offset; i < offset + count; i++)
        cs ^= bytes[i];
      return cs;
    }

    /// <summary>
    /// Reads one answer frame and returns its DATA. When cmd is not null, the answer's SEQ must
    /// be the SEQ of cmd.
    /// </summary>
    public byte[] GetResponse(byte[] cmd) {
      var head = Read(3);
      if (head[0] != STX)
        throw new FPException(FPLibError.BAD_RESPONSE);
      var rest = Read(head[1] + 2);
      if (rest[rest.Length - 1] != ETX)
        throw new FPException(FPLibError.BAD_RESPONSE);
      var data = new byte[head[1]];
      Array.Copy(rest, data, data.Length);
      if ((Checksum(head, 1, 2) ^ Checksum(data, 0, data.Length)) != rest[data.Length])
        throw new FPException(FPLibError.CRC);
      if (cmd != null && cmd[2] != head[2])
        throw new FPException(FPLibError.NBL_NOT_SAME);
      if (data.Length == 3 && data[0] == NAK)
        throw new FPException(Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 2), 16));
      return data;
    }

    byte[] Read(int count) {
      var bytes = new byte[count];
      try {
        for (int i = 0; i < count; i++) {
          int b = port.ReadByte();
          if (b < 0)
            throw new FPException(FPLibError.BAD_RESPONSE);
          bytes[i] = (byte)b;
        }
      } catch (TimeoutException) {
        throw new FPException(FPLibError.TIMEOUT);
      } catch (IOException) {
        throw new FPException(FPLibError.TIMEOUT);
      }
      return bytes;
    }

    /// <summary>
    /// The answer's DATA as text, split at ';'.
    /// </summary>
    public string[] SendCommandGetArray(string command) {
      return TextEncoding.GetString(SendCommand(true, command)).Split(';');
    }

    /// <summary>
    /// Sends GS and the command; reads until GSEndByte, or until no byte has come for
    /// port.GsTimeout ms.
    /// </summary>
    public string GSSendCommandGetString(string command) {
      var cmd = new List<byte> { GS };
      cmd.AddRange(TextEncoding.GetBytes(command));
      port.DiscardInBuffer();
      port.Write(cmd.ToArray(), 0, cmd.Count);
      var answer = new List<byte>();
      int readTimeout = port.ReadTimeout;
      port.ReadTimeout = port.GsTimeout;
      try {
        int b;
        while ((b = port.ReadByte()) >= 0 && b != GSEndByte)
          answer.Add((byte)b);
      } catch (TimeoutException) {
      } finally {
        port.ReadTimeout = readTimeout;
      }
      return TextEncoding.GetString(answer.ToArray());
    }

    public FPStatus GetStatus() {
      return new FPStatus { Fiscalized = SendCommandGetArray("S")[1] == "1" };
    }

    public string GetFactoryNumber() {
      return SendCommandGetArray("N")[1];
    }

    public string GetFiscalNumber() {
      return SendCommandGetArray("N")[2];
    }
  }
}
