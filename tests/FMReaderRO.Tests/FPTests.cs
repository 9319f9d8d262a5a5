/*
 * Checks Normevio's FP framing and error reporting against a hand-written peer on a loopback
 * TcpListener. Frame builds reply frames, optionally with a wrong checksum. Peer serves one
 * connection on a background thread, answering the ping byte and the password command itself and
 * handing every other command to the test's answer function. Open connects an FP to the listener
 * with a short read timeout. Each test starts Peer before Open, because the Peer thread accepts
 * Open's connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Normevio;
using Xunit;

namespace FMReaderRO.Tests {
    /// <summary>
    /// FP's error paths, against a peer on 127.0.0.1 that answers each command as it is told.
    /// </summary>
    public class FPTests : IDisposable {
        /// <summary>
        /// Port 0 lets the system pick a free port, and Open reads the chosen one back from
        /// LocalEndpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public FPTests() {
            listener.Start();
        }

        public void Dispose() {
            listener.Stop();
        }

        /// <summary>
        /// A frame is 0x02, length, sequence, data, checksum, 0x03. The checksum is the XOR of
        /// length, sequence and every data byte, then XORed with csDelta. For example, data 'P'
        /// (0x50) with seq 1 gives 1 ^ 1 ^ 0x50 = 0x50, and csDelta 1 turns it into 0x51.
        /// </summary>
        static byte[] Frame(int seq, byte[] data, int csDelta = 0) {
            var f = new List<byte> { 0x02, (byte)data.Length, (byte)seq };
            f.AddRange(data);
            f.Add((byte)(data.Aggregate(data.Length ^ seq, (a, b) => a ^ b) ^ csDelta));
            f.Add(0x03);
            return f.ToArray();
        }

        /// <summary>
        /// Acknowledges the ping and the password, then answers the next command with answer(seq).
        /// </summary>
        void Peer(Func<int, byte[]> answer) {
            // The thread is a background thread, so a peer still blocked in ReadByte does not keep
            // the test run alive.
            new Thread(() => {
                using (var client = listener.AcceptTcpClient()) {
                    var s = client.GetStream();
                    int b;
                    // ReadByte returns -1 when the client closes the connection, which ends the
                    // loop and the thread.
                    while ((b = s.ReadByte()) >= 0) {
                        if (b == 0x05) {
                            s.WriteByte(0x06);
                        } else if (b == 0x02) {
                            // After length and sequence it reads length + 2 bytes: the data plus
                            // the checksum and end byte, which are read but not checked.
                            int len = s.ReadByte(), seq = s.ReadByte();
                            var data = new byte[len + 2];
                            for (int i = 0; i < data.Length; i++) {
                                data[i] = (byte)s.ReadByte();
                            }
                            // Commands starting with 'P' get a 'P' frame with the same sequence
                            // number, and every other command goes to answer.
                            var reply = data[0] == 'P' ? Frame(seq, new[] { (byte)'P' }) : answer(seq);
                            s.Write(reply, 0, reply.Length);
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        FP Open() {
            var fp = new FP { Country = "ro" };
            fp.OpenPort(new FPPort(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, "123456"), 1);
            // The short read timeout makes the mute case fail with TIMEOUT quickly.
            fp.port.ReadTimeout = 500;
            return fp;
        }

        [Fact]
        public void Crc16_IsArc() {
            // 0xBB3D is the CRC-16/ARC check value for the digits 1 to 9, and ComputeHash returns
            // the low byte first.
            Assert.Equal(new byte[] { 0x3D, 0xBB }, new Crc16().ComputeHash(Encoding.ASCII.GetBytes("123456789")));
        }

        [Theory]
        [InlineData("crc", FPLibError.CRC)]
        [InlineData("seq", FPLibError.NBL_NOT_SAME)]
        [InlineData("mute", FPLibError.TIMEOUT)]
        [InlineData("junk", FPLibError.BAD_RESPONSE)]
        public void BadAnswers_ThrowTheirErrors(string kind, FPLibError error) {
            // crc shifts the checksum by 1, seq replies with the next sequence number, junk sends
            // unframed text, and mute sends nothing.
            Peer(seq => kind == "crc" ? Frame(seq, Encoding.ASCII.GetBytes("S;1"), 1)
                : kind == "seq" ? Frame(seq + 1, Encoding.ASCII.GetBytes("S;1"))
                : kind == "junk" ? Encoding.ASCII.GetBytes("S;1\n") : new byte[0]);
            using (var fp = Open()) {
                var ex = Assert.Throws<FPException>(() => fp.GetStatus());
                Assert.Equal((int)error, ex.ErrorCode);
                Assert.Contains(error.ToString(), ex.Message);
            }
        }

        [Fact]
        public void DeviceErrorCode_IsTheExceptionsErrorCode() {
            // A reply whose data is 0x15 followed by two digits is read as a device error carrying
            // that number.
            Peer(seq => Frame(seq, new byte[] { 0x15, (byte)'0', (byte)'4' }));
            using (var fp = Open()) {
                var ex = Assert.Throws<FPException>(() => fp.SendCommandGetArray("|JY;Z;0009"));
                Assert.Equal(4, ex.ErrorCode);
                Assert.Contains("04", ex.Message);
            }
        }
    }
}
