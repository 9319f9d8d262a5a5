/*
 * Drives the main form's device jobs end to end against a FiscalDevice Device on free local ports,
 * over TCP or over a serial link made by stubs/serial-line.sh, and runs the built executable for
 * the silent command-line export. xUnit builds a new instance for each test, so each test gets its
 * own device, temp folder and form. Open must run before any form call, and Dispose tears down the
 * form, then the device, then the serial-line process. Jobs start through private form methods and
 * toolbar buttons, with dialogs answered in advance through Ui.Answer, and results are checked in
 * saved files, tab text and the status line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FiscalDevice;
using FMReaderRO;
using FMReaderRO.Properties;
using Xunit;

namespace FMReaderRO.Tests {
    /// <summary>
    /// The device jobs, against the fiscal device stand-in on free ports of 127.0.0.1, and over
    /// the serial line stand-in for the serial link.
    /// </summary>
    public class DeviceJobsTests : IDisposable {
        /// <summary>
        /// This is the folder of the test assembly. The device data, the built FMReaderRO.exe and
        /// the search for the repository root all start from it.
        /// </summary>
        static readonly string bin = Path.GetDirectoryName(typeof(DeviceJobsTests).Assembly.Location);
        readonly Device device = NewDevice();
        readonly string dir = Ui.TempDir();
        FormMain form;
        Process serialLine;

        public DeviceJobsTests() {
            device.Start();
        }

        public void Dispose() {
            form?.Dispose();
            device.Stop();
            // The serial-line process exists only when a test opened a serial link. If it is still
            // running it is killed and awaited, so it has ended before the next test starts.
            if (serialLine != null && !serialLine.HasExited) {
                serialLine.Kill();
                serialLine.WaitForExit();
            }
        }

        static Device NewDevice(params string[] options) {
            // Both ports are given as 0, and the device reports the ones it took through Port and
            // SerialPort. Extra options, such as --not-fiscalized, are appended after these
            // defaults.
            return new Device(new[] { "--port", "0", "--serial-port", "0", "--data", Path.Combine(bin, "data") }.Concat(options).ToArray());
        }

        static string Repo(string path) {
            var d = new DirectoryInfo(bin);
            // Walks up from bin to the first ancestor holding a stubs folder, so the test output
            // must sit somewhere below such a folder.
            while (!Directory.Exists(Path.Combine(d.FullName, "stubs"))) {
                d = d.Parent;
            }
            return Path.Combine(d.FullName, path);
        }

        /// <summary>
        /// Starts stubs/serial-line.sh on a link of its own to this device's serial line port.
        /// </summary>
        string SerialLine() {
            // The link name carries the device's serial port, so each device gets a link path of
            // its own.
            var link = "/dev/ttyFMT" + device.SerialPort;
            serialLine = Process.Start(new ProcessStartInfo("bash", Repo("stubs/serial-line.sh") + " " + link + " " + device.SerialPort) { UseShellExecute = false, RedirectStandardOutput = true });
            // Pumps the UI until the script has created the link file, with 10000 as the limit, so
            // the caller receives a path that already exists.
            Ui.Pump(() => File.Exists(link), 10000);
            return link;
        }

        void Open(bool serial, string pass = "123456") {
            // The link mode is stored before the form starts. For a serial link, the link exists
            // before the port list is filled.
            Settings.Default.isWorkingOnSerial = serial;
            var link = serial ? SerialLine() : null;
            form = Ui.Start();
            if (serial) {
                var port = Ui.Get<ToolStripComboBox>(form, "cbPort");
                // The port list holds only the new link, so index 0 selects it.
                port.Items.Clear();
                port.Items.Add(link);
                port.SelectedIndex = 0;
            } else {
                Ui.Get<ToolStripTextBox>(form, "tbIp").Text = "127.0.0.1";
                Ui.Get<ToolStripTextBox>(form, "tbTcpPort").Text = device.Port.ToString();
                // The password defaults to 123456. Mistakes passes 000000 to provoke the
                // wrong-password error.
                Ui.Get<ToolStripTextBox>(form, "tbZfpPass").Text = pass;
            }
        }

        TabPage Tab(string name) {
            return Ui.Get<TabPage>(form, name);
        }

        [Fact]
        public void Search_FindsTheDeviceOnTheSerialLine() {
            Open(true);
            // FindFU returns true when it finds the device, and the search shows exactly one
            // message box.
            Assert.True((bool)Ui.Call(form, "FindFU"));
            Assert.Equal("Fiscal device found:  VF12345678", Ui.Status(form));
            Assert.Equal(1, Ui.MessageBoxes);

            // Opening the same port again proves the search released it. The check after Dispose
            // proves Dispose closes it.
            var port = new Normevio.FPPort(Ui.Get<ToolStripComboBox>(form, "cbPort").Text, 115200);
            port.Open();
            port.Dispose();
            Assert.False(port.IsOpen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadFM_SavesTheBinAndTheReport(bool serial) {
            Open(serial);
            var mf = Path.Combine(dir, "4000123456.MF");
            // The save dialog is answered with the .MF path. The raw .bin goes to form.path under
            // the serial number and must match the device memory byte for byte.
            Ui.Answer(Ui.FileName(mf));
            Ui.Call(form, "ReadFM");
            Assert.Equal(device.Memory, File.ReadAllBytes(Path.Combine(form.path, "4000123456.bin")));
            var report = File.ReadAllText(mf, Samples.Enc);
            // Report lines are 48 characters wide: the 11-character label plus the number padded
            // to 37 gives 48.
            Assert.Contains("Rap. Fiscal" + "0003".PadLeft(37), report);
            Assert.Contains("TL A" + "46.90".PadLeft(44, '_'), report);
            Assert.Contains("RL 4000123456", report);
            Assert.Contains("SC EXEMPLU COMERT SRL", Ui.View(Tab("tp2")));

            // An empty fiscal memory: the progress window takes a total of 0 and still closes.
            device.Memory = new byte[0];
            Ui.Answer(Ui.FileName(Path.Combine(dir, "empty.MF")));
            Ui.Call(form, "ReadFM");
            // Pumps for up to 5000 so the progress window has time to close before the check.
            Ui.Pump(() => !Application.OpenForms.OfType<ProgressForm>().Any(), 5000);
            Assert.Empty(Application.OpenForms.OfType<ProgressForm>());
        }

        [Fact]
        public void ReadEJ_FiscalByZ_PassesTheHashCheck() {
            Open(false);
            var je = Path.Combine(dir, "ej.JE");
            // The first answer fills the EJ window to read by Z up to report 3, and the second
            // answers the save dialog.
            Ui.Answer(Ui.On<FormEJ>(f => {
                Ui.Find<RadioButton>(f, "rbZ").Checked = true;
                Ui.Find<NumericUpDown>(f, "nudTo").Value = 3;
            }), Ui.FileName(je));
            Ui.Call(form, "ReadEJ");
            // The status counts the receipts read for reports 1 to 3 whose hash checked out.
            Assert.Equal("Successful check. Number of successful processed receipts: 9.", Ui.Status(form));
            Assert.StartsWith("JE de la Z rap N 0001", File.ReadAllText(je));
            Assert.Contains("BON FISCAL 0006", Ui.View(Tab("tpEJ_F")));
        }

        [Fact]
        public void ReadEJ_ServiceMode_NonFiscalAndBoth_SavedAsTxt() {
            Open(false);
            // SwitchMode(false) enters service mode, where the non-fiscal tab tpEJ_NF exists.
            Ui.Call(form, "SwitchMode", false);
            var both = Path.Combine(dir, "both.txt");
            Ui.Answer(Ui.On<FormEJ>(f => {
                Ui.Find<DateTimePicker>(f, "dtFrom").Value = new DateTime(2026, 11, 3);
                Ui.Find<DateTimePicker>(f, "dtTo").Value = new DateTime(2026, 11, 3);
                // Type index 2 reads fiscal and non-fiscal receipts together. The 3 November range
                // starts at Z report 2, so receipt 4 appears and receipt 2 does not.
                Ui.Find<ComboBox>(f, "cbType").SelectedIndex = 2;
            }), Ui.FileName(both));
            Ui.Call(form, "ReadEJ");
            var text = Ui.View(Tab("tpEJ_NF"));
            Assert.StartsWith("JE de la Z rap N 0002", text);
            Assert.Contains("BON NEFISCAL", text);
            Assert.Contains("BON FISCAL 0004", text);
            Assert.DoesNotContain("BON FISCAL 0002", text);

            var nonFiscal = Path.Combine(dir, "nonfiscal.txt");
            Ui.Answer(Ui.On<FormEJ>(f => {
                // The full range with type index 1 keeps only the non-fiscal receipts, of which
                // the device journal has three.
                Ui.Find<RadioButton>(f, "rbFull").Checked = true;
                Ui.Find<ComboBox>(f, "cbType").SelectedIndex = 1;
            }), Ui.FileName(nonFiscal));
            Ui.Call(form, "ReadEJ");
            var lines = File.ReadAllLines(nonFiscal);
            Assert.Equal(3, lines.Count(l => l.Trim() == "BON NEFISCAL"));
            Assert.DoesNotContain(lines, l => l.StartsWith("BON FISCAL") || l.Length == 32);
        }

        [Fact]
        public void ReadXml_ForAMonth_WritesEachZReportAndThePeriod() {
            Open(false);
            Ui.Call(form, "SwitchMode", false);
            // The XML job writes into Settings.Default.folder, and the folder dialog is accepted
            // with Ui.FolderOk.
            Settings.Default.folder = dir;
            Ui.Answer(Ui.On<FormXML>(f => {
                Ui.Find<NumericUpDown>(f, "nudYear").Value = 2026;
                Ui.Find<NumericUpDown>(f, "nudMonth").Value = 11;
            }), Ui.FolderOk);
            Ui.Get<ToolStripButton>(form, "butReadXML").PerformClick();
            // A month with Z reports 1 to 3 gives one A4203 file per report plus one A4200 file
            // named by the first and last report numbers.
            Assert.Equal(new[] { "A4200_4000123456_0001_0003.p7b", "A4203_4000123456_0001.p7b", "A4203_4000123456_0002.p7b", "A4203_4000123456_0003.p7b" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("NrZ=\"0002\"", File.ReadAllText(Path.Combine(dir, "A4203_4000123456_0002.p7b")));
            Assert.Equal("XML Files loaded successful.", Ui.Status(form));

            // A missing report in the middle is skipped; the period file still starts at the first.
            device.Journal.RemoveAll(d => d.Kind == 'Z' && d.Z == 2);
            // A fresh folder keeps the first run's files out of the count.
            Settings.Default.folder = Ui.TempDir();
            Ui.Answer(Ui.On<FormXML>(f => {
                Ui.Find<NumericUpDown>(f, "nudYear").Value = 2026;
                Ui.Find<NumericUpDown>(f, "nudMonth").Value = 11;
            }), Ui.FolderOk);
            Ui.Get<ToolStripButton>(form, "butReadXML").PerformClick();
            Assert.Equal(new[] { "A4200_4000123456_0001_0003.p7b", "A4203_4000123456_0001.p7b", "A4203_4000123456_0003.p7b" },
                Directory.GetFiles(Settings.Default.folder).Select(Path.GetFileName).OrderBy(n => n));
        }

        /// <summary>
        /// Runs the built FMReaderRO.exe as users start it, with HOME at home, killing it when it
        /// has not ended in a minute (an error shows a message box); returns its exit code.
        /// </summary>
        static int Run(string args, string home) {
            // mono runs the built exe from the test output folder. HOME decides where settings are
            // kept, so runs sharing a home share saved settings.
            var start = new ProcessStartInfo("mono", "FMReaderRO.exe " + args) {
                UseShellExecute = false, WorkingDirectory = bin, RedirectStandardError = true
            };
            start.EnvironmentVariables["HOME"] = home;
            using (var p = Process.Start(start)) {
                // Standard error is drained without waiting, so a full pipe cannot stall the
                // process.
                p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(60000)) {
                    p.Kill();
                    p.WaitForExit();
                }
                // After a kill, the exit code is the killed process's code, which fails the
                // callers' check for 0.
                return p.ExitCode;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SilentExport_WritesTheFilesAndExits(bool serial) {
            // The link comes from command-line options alone: either a serial link with a baud
            // rate, or an IP, port and password.
            var link = serial ? "-com=" + SerialLine() + " -baud=1234" : "-ip=127.0.0.1 -port=" + device.Port + " -pass=123456";
            // The run must exit with 0 and write the four month files seen in ReadXml.
            Assert.Equal(0, Run(link + " -month=11.2026 -folder=" + dir, Ui.TempDir()));
            Assert.Equal(4, Directory.GetFiles(dir, "A420*_4000123456_*.p7b").Length);
        }

        [Fact]
        public void LinkSettings_ComeBackAtTheNextStart() {
            var home = Ui.TempDir();
            // The first run, with the full link, saves its link settings under home, and its files
            // go to a throwaway folder.
            Run("-ip=127.0.0.1 -port=" + device.Port + " -pass=123456 -month=11.2026 -folder=" + Ui.TempDir(), home);
            // The second run omits port and password, so it only succeeds if they come back from
            // the first run's saved settings.
            Assert.Equal(0, Run("-ip=127.0.0.1 -month=11.2026 -folder=" + dir, home));
            Assert.Equal(4, Directory.GetFiles(dir, "A420*_4000123456_*.p7b").Length);
        }

        [Fact]
        public void Mistakes_WrongPassword_EmptyMonth_NotFiscalized() {
            // The whole of November, from its first second to its last.
            var november = new[] { new DateTime(2026, 11, 1), new DateTime(2026, 11, 30, 23, 59, 59) };
            Open(false, "000000");
            Ui.Call(form, "StartReadXml", (object)november);
            Assert.Contains("WRONG_ZFP_PASS", Ui.Status(form));
            form.Dispose();

            Open(false);
            Settings.Default.folder = dir;
            // An empty month is refused with a status message instead of producing files.
            Ui.Call(form, "StartReadXml", (object)new[] { new DateTime(2026, 1, 1), new DateTime(2026, 1, 31, 23, 59, 59) });
            Assert.Equal("Invalid range", Ui.Status(form));
            form.Dispose();

            // A second device, not fiscalized, runs on ports of its own. The form is pointed at it
            // by changing only the TCP port.
            var blank = NewDevice("--not-fiscalized");
            blank.Start();
            try {
                Open(false);
                Ui.Get<ToolStripTextBox>(form, "tbTcpPort").Text = blank.Port.ToString();
                Ui.Call(form, "StartReadXml", (object)november);
                Assert.Equal("The device is not fiscalized!", Ui.Status(form));
            } finally {
                // The device is stopped in finally so that a failed check does not leave it
                // running.
                blank.Stop();
            }
            // The last two runs wrote to dir, and none of the failures produced a file there.
            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
