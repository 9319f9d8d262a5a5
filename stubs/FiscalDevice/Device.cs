// Stand-in for the fiscal device (the fiscal cash register) that FMReaderRO reads. It is not
// the device: it speaks ../shared/PROTOCOL.md on 127.0.0.1 and computes every answer from the
// fiscal memory image and the electronic journal in its data folder.
//
//   FiscalDevice.exe [--port 8000] [--serial-port 8001] [--password 123456] [--data DIR]
//                    [--factory VF12345678] [--fiscal 4000123456] [--width 48] [--not-fiscalized]
//
// --port is the network link, which asks for the password; --serial-port is the line that the
// serial line stand-in (stubs/serial-line.sh) joins, which asks for none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace FiscalDevice {
  public class Document {
    public char Kind;
    public int Z;
    public DateTime Date;
    public List<string> Lines = new List<string>();
    public bool Fiscal { get { return Kind != 'N'; } }
  }

  public class Device {
    const byte STX = 0x02, ETX = 0x03, ENQ = 0x05, ACK = 0x06, LF = 0x0A, NAK = 0x15, GS = 0x1D;
    static readonly Encoding Enc = Encoding.GetEncoding(1250);

    public int Port = 8000, SerialPort = 8001, Width = 48;
    public string Password = "123456", Factory = "VF12345678", Fiscal = "4000123456";
    public string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
    public bool Fiscalized = true;
    public byte[] Memory;
    public List<Document> Journal = new List<Document>();
    readonly List<TcpListener> listeners = new List<TcpListener>();

    public Device(string[] args) {
      for (int i = 0; i < args.Length; i++) {
        switch (args[i]) {
          case "--port": Port = int.Parse(args[++i]); break;
          case "--serial-port": SerialPort = int.Parse(args[++i]); break;
          case "--password": Password = args[++i]; break;
          case "--data": DataDir = args[++i]; break;
          case "--factory": Factory = args[++i]; break;
          case "--fiscal": Fiscal = args[++i]; break;
          case "--width": Width = int.Parse(args[++i]); break;
          case "--not-fiscalized": Fiscalized = false; break;
          default: throw new ArgumentException("Unknown option " + args[i]);
        }
      }
      Memory = File.ReadAllBytes(Path.Combine(DataDir, "fm.bin"));
      foreach (var line in File.ReadAllLines(Path.Combine(DataDir, "ej.txt"), Enc)) {
        // A document opens with "#<kind> <Z number> <dd.MM.yyyy HH:mm>"; kind F is a fiscal
        // receipt, N a non-fiscal document, Z a Z report.
        if (line.StartsWith("#")) {
          Journal.Add(new Document {
            Kind = line[1],
            Z = int.Parse(line.Substring(3, 4)),
            Date = DateTime.ParseExact(line.Substring(8), "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture)
          });
        } else {
          Journal.Last().Lines.Add(line);
        }
      }
    }

    public static void Main(string[] args) {
      var device = new Device(args);
      device.Start();
      Console.WriteLine("Fiscal device stand-in: network link 127.0.0.1:" + device.Port + ", serial line 127.0.0.1:" + device.SerialPort);
      Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Listens on both links; a port given as 0 gets a free one, set back into Port or SerialPort.
    /// </summary>
    public void Start() {
      Port = Listen(Port, true);
      SerialPort = Listen(SerialPort, false);
    }

    public void Stop() {
      foreach (var l in listeners)
        l.Stop();
    }

    int Listen(int port, bool network) {
      var listener = new TcpListener(IPAddress.Loopback, port);
      listener.Start();
      listeners.Add(listener);
      new Thread(() => {
        try {
          while (true) {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client, network)) { IsBackground = true }.Start();
          }
        } catch (SocketException) { }
      }) { IsBackground = true }.Start();
      return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    void Serve(TcpClient client, bool network) {
      using (client) {
        var s = client.GetStream();
        bool authorized = !network;
        try {
          int b;
          while ((b = s.ReadByte()) >= 0) {
            if (b == ENQ) {
              s.WriteByte(ACK);
            } else if (b == GS) {
              // The only GS command is I: the printer row width.
              if (s.ReadByte() == 'I')
                Write(s, Enc.GetBytes("I" + Width + "\n"));
            } else if (b == STX) {
              int len = s.ReadByte(), seq = s.ReadByte();
              var data = ReadExactly(s, len);
              int cs = s.ReadByte(), etx = s.ReadByte();
              if (etx != ETX || cs != (data.Aggregate(len ^ seq, (a, x) => a ^ x) & 0xFF)) {
                Error(s, seq, 0x01);
                continue;
              }
              var command = Enc.GetString(data);
              if (!authorized && !command.StartsWith("P;")) {
                Error(s, seq, 0xFF);
              } else if (command.StartsWith("P;")) {
                if (command.Substring(2) != Password) {
                  Error(s, seq, 0xFF);
                  return;
                }
                authorized = true;
                Answer(s, seq, "P");
              } else {
                Execute(s, seq, command);
              }
            }
          }
        } catch (IOException) {
        } catch (ObjectDisposedException) { }
      }
    }

    void Execute(Stream s, int seq, string command) {
      var f = command.Split(';');
      switch (f[0]) {
        case "S":
          Answer(s, seq, "S;" + (Fiscalized ? "1" : "0"));
          break;
        case "N":
          Answer(s, seq, "N;" + Factory + ";" + Fiscal);
          break;
        case "UF":
          Answer(s, seq, "UF");
          SendMemory(s);
          break;
        case "Z1": {
            var day = Day(f[1]);
            var z = ZReports().Where(d => d.Date.Date >= day).Select(d => d.Z).DefaultIfEmpty(ZReports().Select(d => d.Z).DefaultIfEmpty(0).Max() + 1).Min();
            Answer(s, seq, "Z1;" + z.ToString("0000"));
            break;
          }
        case "Z2": {
            var day = Day(f[1]);
            var z = ZReports().Where(d => d.Date.Date <= day).Select(d => d.Z).DefaultIfEmpty(0).Max();
            Answer(s, seq, "Z2;" + z.ToString("0000"));
            break;
          }
        case "|JY":
        case "|Jy": {
            int first = int.Parse(f[2]), last = f[0] == "|JY" ? first : int.Parse(f[3]);
            var reports = ZReports().Where(d => d.Z >= first && d.Z <= last).ToList();
            if (reports.Count == 0) {
              Error(s, seq, 0x04);
              break;
            }
            var xml = f[0] == "|JY" ? ToXml(reports[0]) : new XElement("RapoarteZ", new XAttribute("De", f[2]), new XAttribute("PanaLa", f[3]), reports.Select(ToXml));
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + xml);
            var hash = SHA256.Create().ComputeHash(bytes);
            Answer(s, seq, f[0] + ";" + f[2] + ";" + (bytes.Length + hash.Length));
            Write(s, bytes.Concat(hash).ToArray());
            break;
          }
        case "|JE":
          SendJournal(s, seq, f);
          break;
        default:
          Error(s, seq, 0x01);
          break;
      }
    }

    IEnumerable<Document> ZReports() {
      return Journal.Where(d => d.Kind == 'Z');
    }

    static DateTime Day(string ddMMyy) {
      return DateTime.ParseExact(ddMMyy, "ddMMyy", CultureInfo.InvariantCulture);
    }

    XElement ToXml(Document z) {
      return new XElement("RaportZ",
        new XAttribute("NrZ", z.Z.ToString("0000")),
        new XAttribute("Data", z.Date.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture)),
        new XAttribute("SerieAMEF", Factory),
        new XAttribute("NrFiscal", Fiscal),
        z.Lines.Select(l => new XElement("Linie", l)));
    }

    /// <summary>
    /// The fiscal memory: the line "total;total", then blocks of at most 512 bytes with their
    /// length and CRC-16/ARC, low byte first; each one waits for OK.
    /// </summary>
    void SendMemory(Stream s) {
      Write(s, Enc.GetBytes(Memory.Length + ";" + Memory.Length + "\n"));
      WaitOk(s);
      for (int pos = 0; pos < Memory.Length; pos += 512) {
        var block = Memory.Skip(pos).Take(512).ToArray();
        var crc = Crc16(block);
        var frame = new List<byte> { (byte)block.Length, (byte)(block.Length >> 8) };
        frame.AddRange(block);
        frame.Add((byte)crc);
        frame.Add((byte)(crc >> 8));
        Write(s, frame.ToArray());
        WaitOk(s);
      }
    }

    static void WaitOk(Stream s) {
      int b;
      while ((b = s.ReadByte()) != LF) {
        if (b < 0)
          throw new IOException("closed");
      }
    }

    public static int Crc16(byte[] data) {
      int crc = 0;
      foreach (byte b in data) {
        crc ^= b;
        for (int i = 0; i < 8; i++)
          crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
      }
      return crc;
    }

    /// <summary>
    /// |JE;T;K;FROM;TO: T is F, N or A (fiscal, non-fiscal, both); K is D (dates ddMMyy), Z
    /// (report numbers) or * (all).
    /// </summary>
    void SendJournal(Stream s, int seq, string[] f) {
      IEnumerable<Document> docs = Journal.Where(d => f[1] == "A" || (f[1] == "F") == d.Fiscal);
      if (f[2] == "D")
        docs = docs.Where(d => d.Date.Date >= Day(f[3]) && d.Date.Date <= Day(f[4]));
      else if (f[2] == "Z")
        docs = docs.Where(d => d.Z >= int.Parse(f[3]) && d.Z <= int.Parse(f[4]));
      var selected = docs.ToList();
      if (selected.Count == 0) {
        Error(s, seq, 0x04);
        return;
      }
      var lines = new List<string> { "JE de la Z rap N " + selected[0].Z.ToString("0000") };
      foreach (var doc in selected) {
        // A line is never empty on the link: an empty one goes as a space.
        var sent = doc.Lines.Select(l => l.Length == 0 ? " " : l).ToList();
        lines.AddRange(sent);
        if (doc.Fiscal) {
          var hash = SHA256.Create().ComputeHash(Enc.GetBytes(string.Concat(sent.Select(l => l + "\r\n"))));
          var hex = BitConverter.ToString(hash).Replace("-", "");
          lines.Add(hex.Substring(0, 32));
          lines.Add(hex.Substring(32));
        }
      }
      Answer(s, seq, "|JE");
      Answer(s, seq, "|JE;" + lines.Count);
      foreach (var line in lines)
        Answer(s, seq, "|" + line);
      Answer(s, seq, "|@");
    }

    static byte[] ReadExactly(Stream s, int count) {
      var data = new byte[count];
      for (int read = 0, n; read < count; read += n) {
        if ((n = s.Read(data, read, count - read)) <= 0)
          throw new IOException("closed");
      }
      return data;
    }

    static void Answer(Stream s, int seq, string text) {
      Answer(s, seq, Enc.GetBytes(text));
    }

    static void Error(Stream s, int seq, int code) {
      Answer(s, seq, new byte[] { NAK }.Concat(Encoding.ASCII.GetBytes(code.ToString("X2"))).ToArray());
    }

    static void Answer(Stream s, int seq, byte[] data) {
      var frame = new List<byte> { STX, (byte)data.Length, (byte)seq };
      frame.AddRange(data);
      frame.Add((byte)data.Aggregate(data.Length ^ seq, (a, x) => a ^ x));
      frame.Add(ETX);
      Write(s, frame.ToArray());
    }

    static void Write(Stream s, byte[] bytes) {
      s.Write(bytes, 0, bytes.Length);
      s.Flush();
    }
  }
}
