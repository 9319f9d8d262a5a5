/*
 * Gives callers one byte-stream interface over either a serial port or a TCP connection. Which one
 * is used is fixed by the constructor that runs and is recorded in IsWorkingOnSerial. The read,
 * write, timeout and buffer members branch on that flag and forward to the SerialPort or to the
 * Socket and its NetworkStream. On the TCP path, Open must run before reads, writes, ReadTimeout
 * or WriteTimeout, because the NetworkStream is created only there. Open also sets default
 * timeouts for each transport, and Close or Dispose release the underlying handle.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Normevio {
  public class FPPort : IDisposable {
    private Socket clientSock;
    private SerialPort serialPort;
    private NetworkStream ns;

    public int PingTimeout {
      get;
      set;
    }

    public int GsTimeout {
      get;
      set;
    }

    public int ReadTimeout {
      get {
        if (!IsWorkingOnSerial)
          return ns.ReadTimeout;
        else
          return serialPort.ReadTimeout;
      }
      set {
        if (IsWorkingOnSerial)
          serialPort.ReadTimeout = value;
        else
          ns.ReadTimeout = value;
      }
    }

    public int WriteTimeout {
      get {
        if (!IsWorkingOnSerial)
          return ns.WriteTimeout;
        else
          return serialPort.WriteTimeout;
      }
      set {
        if (IsWorkingOnSerial)
          serialPort.WriteTimeout = value;
        else
          ns.WriteTimeout = value;
      }
    }

    public bool IsWorkingOnSerial {
      get; private set;
    }

    IPAddress IP {
      get; set;
    }
    int TcpPort {
      get; set;
    }

    public string ZfpPassword {
      get; set;
    }

    /// <summary>
    /// Creates the SerialPort without opening it; Open opens it later.
    /// </summary>
    public FPPort(string port_name, int baud_rate) {
      IsWorkingOnSerial = true;
      if (clientSock != null && clientSock.Connected) {
        clientSock.Disconnect(false);
      }
      clientSock = null;
      serialPort = new SerialPort(port_name, baud_rate);
    }

		/// <summary>
		/// Only creates an unconnected IPv4 stream socket and stores the endpoint and password; the
		/// connection itself is made in Open.
		/// </summary>
		public FPPort(IPAddress ip, int port, string zfpPassword) {
      IsWorkingOnSerial = false;
      if (serialPort != null && serialPort.IsOpen) {
        serialPort.Close();
      }
      serialPort = null;
      this.IP = ip;
      this.TcpPort = port;
      this.ZfpPassword = zfpPassword;
      this.clientSock = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    }

    /// <summary>
    /// Serial gets a 5000 ms read timeout and 1000 ms for PingTimeout and GsTimeout, while TCP gets
    /// 30000 ms for all three. On TCP, ReadTimeout is assigned after ns exists because its setter
    /// writes to the stream.
    /// </summary>
    public void Open() {
      if (IsWorkingOnSerial) {
        serialPort.Open();
        ReadTimeout = 5000;
				PingTimeout = 1000;
				GsTimeout = 1000;
			} else {
        clientSock.Connect(IP, TcpPort);
        ns = new NetworkStream(clientSock);
        clientSock.Blocking = true;
        clientSock.NoDelay = true;
				ReadTimeout = 30000;
				PingTimeout = 30000;
				GsTimeout = 30000;
      }
    }
    public int Available {
      get {
        if (!IsWorkingOnSerial)
          return clientSock.Available;
        else
          return serialPort.BytesToRead;
      }
    }

    /// <summary>
    /// On TCP this is true whatever the socket state; only the serial path actually queries the
    /// port.
    /// </summary>
    public bool IsOpen {
      get {
        if (!IsWorkingOnSerial)
          return true;
        else
          return serialPort.IsOpen;
      }
    }

    public void Close() {
      if (IsWorkingOnSerial)
        serialPort.Close();
      else {
        // Each release step has its own empty catch, so a failure in one still lets the later ones
        // run.
        try {
          ns.Close();
        } catch { }
        try {
          clientSock.Close();
        } catch { }
        try {
          clientSock.Disconnect(false);
        } catch { }
      }
    }

    /// <summary>
    /// Scratch buffer reused by DiscardInBuffer; the bytes received into it are dropped.
    /// </summary>
    byte[] buf = new byte[1024];
    public void DiscardInBuffer() {
      if (IsWorkingOnSerial) {
        serialPort.DiscardInBuffer();
      } else {
        // Reads what is pending in 1024-byte chunks until nothing is left.
        while (clientSock.Available > 0) {
          clientSock.Receive(buf);
        }
      }
    }

    public void Write(byte[] data, int offset, int len) {
      if (IsWorkingOnSerial) {
        serialPort.Write(data, offset, len);
      } else {
        ns.Write(data, offset, len);
      }
    }

    public string NewLine {
      get {
        return serialPort.NewLine;
      }
    }

    public void Write(string text) {
      byte[] data = FP.TextEncoding.GetBytes(text);
      if (IsWorkingOnSerial) {
        serialPort.Write(data, 0, data.Length);
      } else {
        ns.Write(data, 0, data.Length);
      }
    }

    public int Read(byte[] data, int offset, int len) {
      if (IsWorkingOnSerial) {
        return serialPort.Read(data, offset, len);
      } else {
        return ns.Read(data, offset, len);
      }
    }

    /// <summary>
    /// On TCP this polls Available every 50 ms against the wall clock instead of blocking. With the
    /// 30000 ms default it checks about 600 times before throwing TimeoutException, and a byte
    /// already pending is returned at once through ns.ReadByte.
    /// </summary>
    public int ReadByte() {
      if (IsWorkingOnSerial) {
        return serialPort.ReadByte();
      } else {
        var t0 = DateTime.Now;
        while ((DateTime.Now - t0).TotalMilliseconds < ReadTimeout) {
          if (clientSock.Available > 0) {
            return ns.ReadByte();
          }
          Thread.Sleep(50);
        }
        throw new TimeoutException();
      }
    }

    /// <summary>
    /// Releases the socket or the serial port.
    /// </summary>
    public void Dispose() {
      // Closes whichever of the two handles this instance created, using the null checks to tell
      // which transport is in use.
      if (clientSock != null)
        clientSock.Close();
      if (serialPort != null)
        serialPort.Close();
    }
  }
}
