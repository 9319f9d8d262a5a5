/*
 * Drives the main window of a fiscal device reader: it connects over serial or TCP, downloads
 * fiscal memory, EJ text or signed XML reports, and opens saved files for display. Downloaded
 * fiscal memory is saved as a .bin file, parsed by LoadFM into DumpRecord lists using layouts from
 * Dump, and rendered by SaveFMText into a fixed-width report whose width is the shared
 * Dump.SymbolsPerRow. EJ files are shown as text, and checkEJ verifies them against the SHA-256
 * hashes they contain. Long operations set the static loading flag through StartLoading, and the
 * device and check loops stop once it is false. Every status method calls EndLoading first, so
 * posting a result also clears that flag.
 */
using FMReaderRO.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Normevio;
using System.Linq;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Reflection;

namespace FMReaderRO {
    public partial class FormMain : Form {
        public const string ReceiptLabel = "RL";
        const char SP = ' ';
        const char DASH = '_';
        /// <summary>
        /// True hides service features. SwitchMode keeps the tab pages, the XML button and this
        /// flag in step, and OpenFile uses it to choose the file filters.
        /// </summary>
        bool userMode = true;
        /// <summary>
        /// Set by the -month or -folder arguments. The constructor then runs the XML download at
        /// once, and FormMain_Load exits the application before any dialog is shown.
        /// </summary>
        bool silentMode = false;
        /// <summary>
        /// Number of decimals Vat rounds to. It keeps its default of 0 until the first Z-report in
        /// SaveFMText calls setDoubleFormat, while doubleFormat starts at two decimals.
        /// </summary>
        int decimals;
        /// <summary>
        /// Sets the rounding digits and the display format as one pair, so d2s and Vat agree.
        /// SaveFMText calls it per Z-report with (0, "#0") or (2, "#0.00").
        /// </summary>
        void setDoubleFormat(int desc, string frmt) {
            decimals = desc;
            doubleFormat = frmt;
        }

        /// <summary>
        /// Folder of the entry executable. ReadXML falls back to it when no folder is saved, and
        /// ReadFM writes its raw .bin download here.
        /// </summary>
        public string path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        string doubleFormat = "#0.00";
        string nl = Environment.NewLine;
        /// <summary>
        /// Shared progress flag. StartLoading sets it and EndLoading clears it. The EJ, XML, fiscal
        /// memory and checkEJ loops test it on each pass and stop early when it is false.
        /// </summary>
        public static volatile bool loading = false;
        /// <summary>
        /// Only one of these two is used on a given run: progressThread off Mono, progressForm
        /// under Mono.
        /// </summary>
        Thread progressThread;
        ProgressForm progressForm;
        /// <summary>
        /// Type.GetType finds Mono.Runtime only when running on Mono, so this is a one-time
        /// platform check.
        /// </summary>
        static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        /// <summary>
        /// Lines that start with one of these texts, ignoring case, mark where a hashed region of
        /// an EJ file begins in checkEJ.
        /// </summary>
        List<string> patterns = new List<string> { "JE de la Z rap N", "JE Z RAP NR." };
        /// <summary>
        /// One hash object serves both the XML signature checks and the EJ checks. Both run on the
        /// UI thread.
        /// </summary>
        SHA256Managed Sha = new SHA256Managed();

        /// <summary>
        /// Command-line arguments override the saved settings before the controls are filled from
        /// those settings. With -month or -folder, the XML download runs here, before the window
        /// appears.
        /// </summary>
        public FormMain(string[] args) {
            InitializeComponent();

            tsVer.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            State = WindowState;

            cbPort.Items.AddRange(SerialPort.GetPortNames());
            string[] baudRatesArr = new string[] { "9600", "19200", "38400", "57600", "115200" };
            cbBaud.Items.AddRange(baudRatesArr);
            DateTime[] dates = new DateTime[2];
            if (args.Length > 0) {
                try {
                    // Any argument at all turns translation on.
                    Settings.Default.Translate = true;
                    for (int i = 0; i < args.Length; i++) {
                        try {
                            // Splits only at the first '=', so "-com=COM3" gives "-com" and
                            // "COM3". An argument without '=' has no second part; vals[1] throws
                            // and the inner catch skips it, as it does any bad number.
                            var vals = args[i].Split(new char[] { '=' }, 2);
                            string par = vals[0], val = vals[1];
                            switch (par) {
                                case "-com":
                                    Settings.Default.port = val;
                                    Settings.Default.isWorkingOnSerial = true;
                                    break;
                                case "-baud":
                                    Settings.Default.baudIdx = Array.IndexOf(baudRatesArr, val);
                                    Settings.Default.isWorkingOnSerial = true;
                                    break;
                                case "-ip":
                                    Settings.Default.ip = val;
                                    Settings.Default.isWorkingOnSerial = false;
                                    break;
                                case "-port":
                                    Settings.Default.tcpport = val;
                                    Settings.Default.isWorkingOnSerial = false;
                                    break;
                                case "-pass":
                                    Settings.Default.zfppass = val;
                                    break;
                                case "-month":
                                    silentMode = true;
                                    // The value is month.year. For month M of year Y, dates[0] is
                                    // day 1 of M at 00:00:00, and dates[1] is one second before
                                    // the next month starts, which is the last second of M.
                                    var dt = val.Split(new char[] { '.' });
                                    var mnth = int.Parse(dt[0]);
                                    var year = int.Parse(dt[1]);
                                    dates[0] = new DateTime(year, mnth, 1, 0, 0, 0);
                                    dates[1] = dates[0].AddMonths(1).AddSeconds(-1);
                                    break;
                                case "-folder":
                                    silentMode = true;
                                    Settings.Default.folder = val.Trim(new char[] { '\"' });
                                    break;
                                case "-timeout":
                                    // Clamped to 60..300 seconds. For example, -timeout=30 becomes
                                    // 60. StartReadXml multiplies it by 1000 to get the port read
                                    // timeout.
                                    Settings.Default.timeout = int.Parse(val);
                                    if (Settings.Default.timeout < 60) Settings.Default.timeout = 60;
                                    if (Settings.Default.timeout > 300) Settings.Default.timeout = 300;
                                    break;
                            }
                        } catch { }
                    }
                } catch (Exception ex) {
                    var msg = Translator.TranslateText(ex.Message.Replace(Program.NL, "  "));
                    Error(msg);
                }
            }
            try {
                cbPort.Text = Settings.Default.port;
            } catch { }
            try {
                // A saved index outside the list, such as the -1 of an unknown -baud rate, throws
                // and falls back to 4, which is "115200" in the list above.
                cbBaud.SelectedItem = baudRatesArr[Settings.Default.baudIdx];
            } catch {
                cbBaud.SelectedIndex = 4;
            }
            tbIp.Text = Settings.Default.ip;
            tbTcpPort.Text = Settings.Default.tcpport;
            tbZfpPass.Text = Settings.Default.zfppass;

            // userMode is still true here, so SwitchMode only sets texts and comm controls. The
            // service-only tabs are removed directly below. tp3 is removed for good, because
            // SwitchMode never inserts it back.
            SwitchMode(userMode);
            tab.TabPages.Remove(tp1);
            tab.TabPages.Remove(tp3);
            tab.TabPages.Remove(tpEJ_NF);

            // If only -folder was given, both dates keep their default value.
            if (silentMode) {
                try {
                    StartReadXml(dates);
                } catch { }
            }
        }
        public FormWindowState State { get; set; }

        void ClearInfo() {
            tsInfo.Text = string.Empty;
            tsInfo.BackColor = Color.Transparent;
            ssBot.Invalidate();
            ssBot.Refresh();
        }

        /// <summary>
        /// The status bar gets one line of at most 140 characters: a 200-character message shows
        /// its first 140 plus "...". The message box gets the whole text with line breaks turned
        /// into spaces.
        /// </summary>
        void Error(string message) {
            EndLoading();
            var msg = message.Replace("\r", " ").Replace("\n", " ");
            if (msg.Length > 140) {
                msg = msg.Substring(0, 140) + "...";
            }
            tsInfo.Text = msg;
            tsInfo.BackColor = Color.Pink;
            ssBot.Invalidate();
            ssBot.Refresh();
            MessageBox.Show(message.Replace("\r", " ").Replace("\n", " "), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Info, Success, SuccessNotImportant and SuccessHalf differ only in background colour:
        /// white, light green, light blue and orange. Each flattens line breaks to spaces and
        /// repaints the strip at once, so the text shows during blocking work.
        /// </summary>
        void Info(string message) {
            EndLoading();
            tsInfo.Text = message.Replace("\r", " ").Replace("\n", " ");
            tsInfo.BackColor = Color.White;
            ssBot.Invalidate();
            ssBot.Refresh();
        }
        void Success(string message) {
            EndLoading();
            tsInfo.Text = message.Replace("\r", " ").Replace("\n", " ");
            tsInfo.BackColor = Color.LightGreen;
            ssBot.Invalidate();
            ssBot.Refresh();
        }
        void SuccessNotImportant(string message) {
            EndLoading();
            tsInfo.Text = message.Replace("\r", " ").Replace("\n", " ");
            tsInfo.BackColor = Color.LightBlue;
            ssBot.Invalidate();
            ssBot.Refresh();
        }
        void SuccessHalf(string message) {
            EndLoading();
            tsInfo.Text = message.Replace("\r", " ").Replace("\n", " ");
            tsInfo.BackColor = Color.Orange;
            ssBot.Invalidate();
            ssBot.Refresh();
        }
        /// <summary>
        /// The only status method that shows a box and leaves the status bar untouched.
        /// </summary>
        void Warn(string message) {
            EndLoading();
            MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// A maximum of -1 is passed on to the progress window when there is no known total.
        /// </summary>
        public void StartLoading(string msg) {
            StartLoading(msg, "", -1);
        }
        public void StartLoading(string msg, string msg2) {
            StartLoading(msg, msg2, -1);
        }
        /// <summary>
        /// Records the current window state in State before a progress window opens.
        /// </summary>
        public void StartLoading(string msg, string msg2, int pfmaximum) {
            State = WindowState;
            if (IsMono) {
                // Under Mono the windows of two threads share one X connection and can lock each
                // other up, so there the progress window runs on this thread, without blocking it.
                if (progressForm != null) {
                    progressForm.Close();
                }
                loading = true;
                progressForm = new ProgressForm();
                progressForm.ShowModeless(msg, msg2, pfmaximum);
                return;
            }
            // Off Mono, each progress window runs on its own thread. Any earlier live thread is
            // aborted first, so at most one exists. Errors inside the thread or while starting it
            // are swallowed, so the operation continues without a progress display.
            loading = true;
            try {
                if (progressThread != null && progressThread.IsAlive) {
                    progressThread.Abort();
                }
                progressThread = new Thread(() => {
                    try {
                        ProgressForm pf = new ProgressForm();
                        pf.ShowF(msg, msg2, pfmaximum);
                    } catch { }
                });
                progressThread.Start();
            } catch { }
        }
        /// <summary>
        /// Clears the shared flag that the progress display and loops watch, then pauses the
        /// calling thread for 100 ms.
        /// </summary>
        public void EndLoading() {
            loading = false;
            Thread.Sleep(100);
        }

        /// <summary>
        /// Only a row whose field is "Logo Bytes" reacts: its raw bytes are turned into a bitmap
        /// and shown in a dialog. Any failure, such as a non-DumpItem source, is ignored.
        /// </summary>
        private void dgv1_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            try {
                var currentItem = (DumpItem)(((DataGridView)sender).DataSource as BindingSource).Current;
                if (currentItem.ItemName == "Logo Bytes") {
                    var bmp = DumpItem.ConvertToBitmap(currentItem.Value);
                    var frmBmp = new FormBmp();
                    frmBmp.SetBmp(bmp);
                    frmBmp.ShowDialog();
                }
            } catch { }
        }

        /// <summary>
        /// Parses a raw fiscal memory image into DumpRecords, one per record identifier byte, using
        /// the layout Dump gives for that code. The tp parameters shadow the fields of the same
        /// names. A null page skips that view; when both views are built, tp1 ends up selected.
        /// Errors are rethrown with a translated message, which lets LoadFile retry with another
        /// row width.
        /// </summary>
        List<DumpRecord> LoadFM(TabPage tp1, TabPage tp2, TabPage tp3, byte[] bytez) {
            var dgv1 = default(DataGridView);
            var dgvHex = default(DataGridView);

            if (tp3 != null) {
                tp3.Controls.Clear();
                dgvHex = BuildHexDGV(tp3);
                tab.SelectedTab = tp3;
            }

            if (tp1 != null) {
                tp1.Controls.Clear();
                dgv1 = BuildDGV(tp1);
                tab.SelectedTab = tp1;
            }

            // Parsing starts at offset 16. Bytes before that are never read as records.
            int ptr = 16/*skip the first 16 bytes*/;
            Dump fm = new Dump();
            List<DumpRecord> dumpRecords = new List<DumpRecord>();
            bool badFile = false;
            try {
                while (ptr < bytez.Length && !badFile) {
                    DumpRecord dr = null;
                    bool noDecimalPointForZRep = false;
                    ulong reportNumber = 0;
                    byte id = bytez[ptr];
                    FMrecordCode code = (FMrecordCode)id;
                    switch (code) {
                        case FMrecordCode.Production: dr = fm.GetManifList2018(); break;
                        case FMrecordCode.Fiscalization: dr = fm.GetFiscList2018(); break;
                        case FMrecordCode.FiscalizationHeader: dr = fm.GetFiscHeaders2018(); break;
                        case FMrecordCode.Zreport: dr = fm.GetZRepList2018(); break;
                        case FMrecordCode.VatRates: dr = fm.GetVatRatesList2018(); break;
                        case FMrecordCode.OwnerVatNumberChange: dr = fm.GetOwnerVatNumberChange2018(); break;
                        case FMrecordCode.SDChange: dr = fm.GetSDChangeEventList2018(); break;
                        case FMrecordCode.SDInit: dr = fm.GetSDInitEventList2018(); break;
                        case FMrecordCode.DecimalPointChange: dr = fm.GetDecimalChangeEventList2018(); break;
                        case FMrecordCode.RamReset: dr = fm.GetRamResetList2018(); break;
                        case FMrecordCode.BatteryReset: dr = fm.GetBatteryResetList2018(); break;
                        case FMrecordCode.SoftwareReset: dr = fm.GetSoftResetList2018(); break;
                        case FMrecordCode.HeaderChange: dr = fm.GetHeaderChange2018(); break;
                        case FMrecordCode.Logo: dr = fm.GetLogo2018(); break;
                        // Filler bytes are skipped one at a time, so any run of them between
                        // records is allowed.
                        case FMrecordCode.EMPTY: ptr++; continue;
                        default: throw new Exception(Translator.TranslateText("Invalid identificator code on possition ") + ptr + ": 0x" + bytez[ptr].ToString("X2"));
                    }
                    if (!badFile) {
                        // Reads the byte five past the identifier only when it exists; otherwise
                        // the flag stays 0. A Z-report whose byte there is 'U' gets NoDecimalPoint
                        // set on every one of its fields.
                        var flg = (byte)0;
                        if (ptr + 4 + 1 < bytez.Length) {
                            flg = bytez[ptr + 5];
                        }
                        if (code == FMrecordCode.Zreport && flg == 'U') {
                            noDecimalPointForZRep = true;
                        }
                        // The first field is copied from ptr itself, so each layout's first field
                        // covers the identifier byte. ptr then advances by each field's length,
                        // and after the last field it points at the next identifier. A field that
                        // runs past the end of the array makes Array.Copy throw, which becomes
                        // "File is not complete!".
                        for (int i = 0; i < dr.List.Count; i++) {
                            int lenght = dr.List[i].Lenght;
                            byte[] val = new byte[lenght];
                            try {
                                Array.Copy(bytez, ptr, val, 0, lenght);
                            } catch (Exception) {
                                throw new Exception(Translator.TranslateText("File is not complete!"));
                            }
                            dr.List[i].NoDecimalPoint = noDecimalPointForZRep;
                            dr.List[i].Address = ptr;
                            dr.List[i].Value = val;
                            dr.List[i].ConvertedValue = dr.List[i].ConvertToObject(val);

                            // If a layout has several date or number fields, the last one read
                            // wins.
                            if (dr.List[i].Type == ContType.DATE || dr.List[i].Type == ContType.DATE2 || dr.List[i].Type == ContType.DATE3) {
                                dr.Date = (DateTime)dr.List[i].ConvertedValue;
                            } else if (dr.List[i].Type == ContType.ZReportOrEventNumber) {
                                reportNumber = (ulong)dr.List[i].ConvertedValue;
                            }
                            ptr += lenght;
                        }
                        // Records without a number field keep 0, which matters for the ZNumber
                        // ordering in LoadFile.
                        dr.ZNumber = reportNumber;
                        dumpRecords.Add(dr);
                    }

                    ProgressForm.Step++;
                }
                Success(Translator.TranslateText("File loaded successful."));
            } catch (Exception ex) {
                var msg = Translator.TranslateText(ex.Message);
                throw new Exception(msg);
            } finally {
                if (dgv1 != null) {
                    var all = new List<DumpItem>();
                    foreach (var dr in dumpRecords) {
                        all.AddRange(dr.List);
                    }
                    var bs = new BindingSource();
                    bs.DataSource = all;
                    dgv1.DataSource = bs;
                }
                if (dgvHex != null) {
                    var hm = new HexMap();
                    hm.Fill(bytez);
                    var bs = new BindingSource();
                    bs.DataSource = hm.List;
                    dgvHex.DataSource = bs;
                }
            }
            return dumpRecords;
        }

        /// <summary>
        /// Renders records, which must be sorted by date, as a fixed-width fiscal report in tp2. If
        /// fileName is set, the text is also written there. Every line comes from add and so is
        /// exactly Dump.SymbolsPerRow characters. Totals build up across Z-reports and are printed
        /// and reset at each decimal point change, then printed once more at the end.
        /// </summary>
        void SaveFMText(string fileName, List<DumpRecord> list) {
            RichTextBox rtb = null;
            if (tp2 != null) {
                tp2.Controls.Clear();
                rtb = BuildRTB(tp2);
                tab.SelectedTab = tp2;
            }
            if (rtb != null) {
                const string dtf = "dd-MM-yyyy";
                const string tmf = "HH:mm";
                StringBuilder sb = new StringBuilder();
                // The most recent header and fiscal identity records supply the top lines. With
                // none in the list, the GetFirst calls below throw, and LoadFile reports that as a
                // load error.
                var h = list
                    .Where(d => d.Type == FMrecordCode.HeaderChange || d.Type == FMrecordCode.FiscalizationHeader)
                    .LastOrDefault();
                var fi = list
                    .Where(d => d.Type == FMrecordCode.Fiscalization || d.Type == FMrecordCode.OwnerVatNumberChange)
                    .LastOrDefault();

                add(sb, h.GetFirst("Header 1").ConvertedValue.ToString());
                add(sb, h.GetFirst("Header 2").ConvertedValue.ToString());
                add(sb, h.GetFirst("Header 3").ConvertedValue.ToString());
                add(sb, " CIF " + fi.GetFirst("Owner VAT Number (CIF)").ConvertedValue.ToString().PadLeft(30));
                add(sb, center("RAPORT FISCAL"));
                add(sb, center("DETALIAT"));
                // The period shown is the date of the first and last record, which relies on the
                // list being sorted by date. The logo record has no date and is passed over.
                addLR(sb, "DE LA", list.FirstOrDefault(d => d.Date != DateTime.MinValue).Date.ToString(dtf));
                addLR(sb, "PANA LA", list.LastOrDefault().Date.ToString(dtf));

                // Period totals per group A–F for turnover, VAT and customer receipts. They are
                // cleared after each decimal point change block.
                double totalA = 0;
                double totalB = 0;
                double totalC = 0;
                double totalD = 0;
                double totalE = 0;
                double totalF = 0;

                double totalVatA = 0;
                double totalVatB = 0;
                double totalVatC = 0;
                double totalVatD = 0;
                double totalVatE = 0;
                double totalVatF = 0;
                double totalBonsA = 0;
                double totalBonsB = 0;
                double totalBonsC = 0;
                double totalBonsD = 0;
                double totalBonsE = 0;
                double totalBonsF = 0;
                double totalBonsVATA = 0;

                ulong totalRecs = 0;
                ulong totalInvoices = 0;

                // Rates from the latest Fiscalization or VatRates record met so far. Each
                // Z-report's VAT uses the rates in force when it is reached in date order.
                var vatRateA = 0.00;
                var vatRateB = 0.00;
                var vatRateC = 0.00;
                var vatRateD = 0.00;

                string rlNumber = "";

                var logo = default(Bitmap);
                for (int i = 0; i < list.Count; i++) {
                    var rec = list[i];
                    switch (rec.Type) {
                        case FMrecordCode.Production: {
                                // Sets the shared Ro.ECR according to the serial number prefix. An
                                // unmatched prefix leaves the previous value.
                                switch (rec.GetFirst("Serial number prefix").ConvertedValue.ToString()) {
                                    case "VF":
                                        Ro.ECR = Ro.EcrType.VALMED;
                                        break;
                                    case "AC":
                                        Ro.ECR = Ro.EcrType.GIPTRONIC;
                                        break;
                                    case "DP":
                                        Ro.ECR = Ro.EcrType.ADPOS;
                                        break;
                                    case "EC":
                                        Ro.ECR = Ro.EcrType.EXCEL;
                                        break;
                                    case "EL":
                                        Ro.ECR = Ro.EcrType.ELCOM;
                                        break;
                                }
                            }
                            break;
                        case FMrecordCode.HeaderChange:
                            add(sb, "Antet schimbat:");
                            addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));
                            break;
                        case FMrecordCode.RamReset:
                        case FMrecordCode.SoftwareReset:
                            // RAM and software resets print the same caption, and the event number
                            // is zero-padded to four digits, for example 7 becomes "0007".
                            addLR(sb, "RESETARE RAM", rec.GetFirst("Last number of Reset event").ConvertedValue.ToString().PadLeft(4, '0'));
                            addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));
                            break;
                        case FMrecordCode.BatteryReset:
                            addLR(sb, "RESETARE RAM B", rec.GetFirst("Last number of Reset event").ConvertedValue.ToString().PadLeft(4, '0'));
                            addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));
                            break;
                        case FMrecordCode.SDChange:
                            add(sb, "JE N    " + rec.GetFirst("Last number of EJ").ConvertedValue.ToString().PadLeft(2, '0'));
                            addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));
                            break;
                        case FMrecordCode.Fiscalization:
                        case FMrecordCode.VatRates:
                            #region case FMrecordCode.Fiscalization: case FMrecordCode.VatRates:
                            // The RL number is kept for the closing line, with spaces and NUL
                            // characters removed.
                            if (rec.Type == FMrecordCode.Fiscalization) {
                                rlNumber = rec.GetFirst("RL number").ConvertedValue.ToString().Trim().Replace("\0", string.Empty);
                                add(sb, "DATA FISCALIZARII:");
                                addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));
                            }
                            addLR(sb, "TVA", rec.Date.ToString(dtf));

                            vatRateA = (double)rec.GetFirst("VAT rate A").ConvertedValue;
                            vatRateB = (double)rec.GetFirst("VAT rate B").ConvertedValue;
                            vatRateC = (double)rec.GetFirst("VAT rate C").ConvertedValue;
                            vatRateD = (double)rec.GetFirst("VAT rate D").ConvertedValue;

                            add(sb, "A=" + vatRateA.ToString().PadLeft(3) + "%" + "    B=" + vatRateB.ToString().PadLeft(3) + "%");
                            add(sb, "C=" + vatRateC.ToString().PadLeft(3) + "%" + "    D=" + vatRateD.ToString().PadLeft(3) + "%");
                            add(sb, "E = FARA TVA");
                            add(sb, "F = ALTE TAXE");

                            if (rec.Type == FMrecordCode.Fiscalization) {
                                // The first raw byte of the field picks one of two captions; only
                                // the value 170 gives the fractional one.
                                if (rec.GetFirst("Decimal point").Value[0] == 170) {
                                    add(sb, center("NUMERE FRACT."));
                                } else {
                                    add(sb, center("NUMERE INTREGI"));
                                }
                                addLR(sb, rec.Date.ToString(dtf), rec.Date.ToString(tmf));
                            }
                            break;
                        #endregion
                        // A decimal point change closes the current period: its totals and
                        // customer receipt block are printed, every accumulator is reset, and the
                        // new number mode is shown.
                        case FMrecordCode.DecimalPointChange:
                            addTotals(sb, totalA, totalB, totalC, totalD, totalE, totalF, totalVatA, totalVatB, totalVatC, totalVatD, totalVatE, totalVatF, totalRecs);

                            addLR(sb, "TL", d2s(totalA + totalB + totalC + totalD + totalE + totalF), '_');
                            addLR(sb, "TVA", d2s(totalVatA + totalVatB + totalVatC + totalVatD), '_');
                            addLR(sb, "TL ALTE TAXE", d2s(totalF), '_');
                            addLR(sb, Ro.strReportClients, totalRecs.ToString());
                            addSep(sb);
                            add(sb, Ro.strDailyInvoicesPref);
                            addLR(sb, "TL", d2s(totalBonsA + totalBonsB + totalBonsC + totalBonsD + totalBonsE + totalBonsF), '_');
                            addLR(sb, "TVA", d2s(totalBonsVATA), '_');
                            addLR(sb, "TL ALTE TAXE", d2s(totalBonsF), '_');
                            addLR(sb, Ro.strReportClients, totalInvoices.ToString().PadLeft(4, ' '));
                            addSep(sb);

                            totalF = totalE = totalD = totalC = totalB = totalA = 0;
                            totalVatF = totalVatE = totalVatD = totalVatC = totalVatB = totalVatA = 0;
                            totalBonsVATA = 0;
                            totalBonsF = totalBonsE = totalBonsD = totalBonsC = totalBonsB = totalBonsA = 0;
                            totalRecs = totalInvoices = 0;

                            if (rec.GetFirst("Decimal point").Value[0] == 170) {
                                add(sb, center("NUMERE FRACT."));
                            } else {
                                add(sb, center("NUMERE INTREGI"));
                            }
                            addLR(sb, rec.Date.ToString(dtf), rec.Date.ToString(tmf));
                            break;
                        case FMrecordCode.Zreport:
                            // The raw byte 85 switches Vat and d2s to whole numbers; any other
                            // byte switches them to two decimals. The choice holds until the next
                            // Z-report.
                            if (rec.GetFirst("Decimal point").Value[0] == 85) {
                                setDoubleFormat(0, "#0");
                            } else {
                                setDoubleFormat(2, "#0.00");
                            }

                            // Both counters are cast straight to ulong, so their converted values
                            // must already be ulong.
                            ulong dailyReceipts = (ulong)rec.GetFirst("Daily receipts count").ConvertedValue;
                            ulong dailyInvoices = (ulong)rec.GetFirst("Daily customer receipt counter").ConvertedValue;

                            totalRecs += dailyReceipts;
                            totalInvoices += dailyInvoices;

                            addLR(sb, "Rap. Fiscal", rec.GetFirst("Z-report or event Number").ConvertedValue.ToString().PadLeft(4, '0'));
                            addLR(sb, rec.Date.ToString(tmf), rec.Date.ToString(dtf));

                            addLR(sb, Ro.strReportClients, dailyReceipts.ToString().PadLeft(4, ' '));

                            add(sb, "TOTAL");
                            //first 6 - daily turnovers

                            #region daily turnovers
                            double dtA = double.Parse(rec.GetFirst("Daily turnover VAT group A").ConvertedValue.ToString());
                            double dtB = double.Parse(rec.GetFirst("Daily turnover VAT group B").ConvertedValue.ToString());
                            double dtC = double.Parse(rec.GetFirst("Daily turnover VAT group C").ConvertedValue.ToString());
                            double dtD = double.Parse(rec.GetFirst("Daily turnover VAT group D").ConvertedValue.ToString());
                            double dtE = double.Parse(rec.GetFirst("Daily turnover VAT group E").ConvertedValue.ToString());
                            double dtF = double.Parse(rec.GetFirst("Daily turnover Alte tax").ConvertedValue.ToString());
                            #endregion

                            //next 6 - invoice turnovers
                            #region invoice turnovers
                            double itA = double.Parse(rec.GetFirst("Daily customer turnover VAT group A").ConvertedValue.ToString());
                            double itB = double.Parse(rec.GetFirst("Daily customer turnover VAT group B").ConvertedValue.ToString());
                            double itC = double.Parse(rec.GetFirst("Daily customer turnover VAT group C").ConvertedValue.ToString());
                            double itD = double.Parse(rec.GetFirst("Daily customer turnover VAT group D").ConvertedValue.ToString());
                            double itE = double.Parse(rec.GetFirst("Daily customer turnover VAT group E").ConvertedValue.ToString());
                            double itF = double.Parse(rec.GetFirst("Daily customer turnover Alte tax").ConvertedValue.ToString());
                            #endregion

                            //next 6 - daily vat
                            #region daily vat
                            double dtVatA = Vat(dtA, vatRateA);
                            double dtVatB = Vat(dtB, vatRateB);
                            double dtVatC = Vat(dtC, vatRateC);
                            double dtVatD = Vat(dtD, vatRateD);
                            double dtVatE = double.Parse(rec.GetFirst("Daily VAT amount VAT group E").ConvertedValue.ToString());
                            double dtVatF = double.Parse(rec.GetFirst("Daily VAT amount Alte tax").ConvertedValue.ToString());
                            #endregion

                            //next 6 - invoice vat
                            #region invoice vat
                            double itVatA = Vat(itA, vatRateA);
                            double itVatB = Vat(itB, vatRateB);
                            double itVatC = Vat(itC, vatRateC);
                            double itVatD = Vat(itD, vatRateD);
                            #endregion
                            // Invoice VAT for the report is the sum of the four rounded group
                            // amounts, and it is added to the period invoice VAT.
                            double vat_total_invoices = itVatA + itVatB + itVatC + itVatD;
                            totalBonsVATA += vat_total_invoices;

                            //add daily turnover+vat
                            var total_turnover = 0.0;
                            var total_vat = 0.0;
                            addLR(sb, "TL A", d2s(dtA), '_');
                            addLR(sb, "TVA___" + vatRateA.ToString().PadLeft(3, '_') + "%", d2s(dtVatA), '_');
                            addLR(sb, "TL B", d2s(dtB), '_');
                            addLR(sb, "TVA___" + vatRateB.ToString().PadLeft(3, '_') + "%", d2s(dtVatB), '_');
                            addLR(sb, "TL C", d2s(dtC), '_');
                            addLR(sb, "TVA___" + vatRateC.ToString().PadLeft(3, '_') + "%", d2s(dtVatC), '_');
                            addLR(sb, "TL D", d2s(dtD), '_');
                            addLR(sb, "TVA___" + vatRateD.ToString().PadLeft(3, '_') + "%", d2s(dtVatD), '_');
                            addLR(sb, "FARA TVA", d2s(dtE), '_');
                            addLR(sb, "ALTE TAXE", d2s(dtF), '_');

                            total_turnover = dtA + dtB + dtC + dtD + dtE + dtF;
                            total_vat = dtVatA + dtVatB + dtVatC + dtVatD + dtVatE + dtVatF;

                            addLR(sb, "TL", d2s(total_turnover), '_');
                            addLR(sb, "TVA", d2s(total_vat), '_');
                            add(sb, Ro.strDailyInvoicesPref);
                            addLR(sb, Ro.strReportClients, dailyInvoices.ToString().PadLeft(4, ' '));

                            addLR(sb, "TL", d2s(itA + itB + itC + itD + itE + itF), '_');
                            addLR(sb, "TVA", d2s(vat_total_invoices), '_');
                            addLR(sb, "TL ALTE TAXE", d2s(itF), '_');

                            //add signature
                            var dailyEJSignature = BitConverter.ToString(rec.GetFirst("Daily signature").Value).Replace("-", "");
                            string part1 = center(dailyEJSignature.Substring(0, 64 / 2));
                            string part2 = center(dailyEJSignature.Substring(64 / 2, 64 / 2));
                            add(sb, part1);
                            add(sb, part2);

                            addSep(sb);

                            // Only the daily VAT of groups A–D is added to the period VAT totals.
                            totalA += dtA;
                            totalB += dtB;
                            totalC += dtC;
                            totalD += dtD;
                            totalE += dtE;
                            totalF += dtF;

                            totalVatA += dtVatA;
                            totalVatB += dtVatB;
                            totalVatC += dtVatC;
                            totalVatD += dtVatD;

                            totalBonsA += itA;
                            totalBonsB += itB;
                            totalBonsC += itC;
                            totalBonsD += itD;
                            totalBonsE += itE;
                            totalBonsF += itF;
                            break;
                        // The logo is kept at half width and half height. If it cannot be read or
                        // resized, the report goes on with the previous value, which is usually
                        // null.
                        case FMrecordCode.Logo:
                            try {
                                logo = (Bitmap)rec.GetFirst("Logo Bytes").ConvertedValue;
                                logo = logo.Resize(logo.Width / 2, logo.Height / 2);
                            } catch { }
                            break;
                    }
                }
                // Closing totals for the last period. Unlike the block at a decimal point change,
                // the invoice VAT is calculated once, from the summed invoice turnovers at the
                // final rates, so it can differ by rounding from a sum of per-report amounts.
                addTotals(sb, totalA, totalB, totalC, totalD, totalE, totalF, totalVatA, totalVatB, totalVatC, totalVatD, totalVatE, totalVatF, totalRecs);
                addLR(sb, Ro.strReportClients, totalRecs.ToString());
                addLR(sb, "TL", d2s(totalA + totalB + totalC + totalD + totalE + totalF), '_');
                addLR(sb, "TVA", d2s(totalVatA + totalVatB + totalVatC + totalVatD), '_');
                addLR(sb, "TL ALTE TAXE", d2s(totalF), '_');
                addSep(sb);
                add(sb, Ro.strDailyInvoicesPref);
                addLR(sb, Ro.strReportClients, totalInvoices.ToString().PadLeft(4, ' '));
                addLR(sb, "TL", d2s(totalBonsA + totalBonsB + totalBonsC + totalBonsD + totalBonsE + totalBonsF), '_');
                addLR(sb, "TVA", d2s(Vat(totalBonsA, vatRateA) + Vat(totalBonsB, vatRateB) + Vat(totalBonsC, vatRateC) + Vat(totalBonsD, vatRateD)), '_');
                addLR(sb, "TL ALTE TAXE", d2s(totalBonsF), '_');
                addSep(sb);
                addLR(sb, DateTime.Now.ToString(dtf), DateTime.Now.ToString(tmf));
                var res = sb.ToString();
                rtb.AppendText(res);
                try {
                    // Takes the row width from the first line displayed. Because add pads every
                    // line to Dump.SymbolsPerRow, the width only changes if that line differs. A
                    // failure leaves the width as it is.
                    var sprCalc = rtb.Lines[0].Length;
                    if (sprCalc != Dump.SymbolsPerRow) {
                        Dump.SymbolsPerRow = sprCalc;
                    }
                } catch { }
                // Centres "RL " plus the number in a row. With width 48 and a 10-character number:
                // (48-2-10-1)/2 = 17 spaces, then 13 characters, then 18 spaces, for 48 in all.
                string strRL = "";
                for (int i = 0; i < (Dump.SymbolsPerRow - 2 - rlNumber.Length - 1) / 2; i++) {
                    strRL += " ";
                }
                strRL += "RL " + rlNumber;
                for (int i = 0, cnt = Dump.SymbolsPerRow - strRL.Length; i < cnt; i++) {
                    strRL += " ";
                }
                strRL += nl;
                res += strRL;
                // The file gets the text with the RL line. The logo bitmap is only ever pasted
                // into the on-screen view.
                if (!string.IsNullOrEmpty(fileName)) {
                    File.WriteAllText(fileName, res, Program.Enc);
                }
                //------------------ add logo --------------------
                if (logo == null) {
                    rtb.AppendText(strRL);
                } else {
                    // The bitmap takes the place of about three columns of the RL line. With width
                    // 48 and a 10-character number, 17 spaces come before it and 48-3-17-10-1 = 17
                    // spaces after the number.
                    int logoColumns = 3;
                    var leftPadding = (Dump.SymbolsPerRow - logoColumns - rlNumber.Length - 1) / 2;
                    for (int i = 0; i < leftPadding; i++) {
                        rtb.AppendText(" ");
                    }
                    // The clipboard is used to paste the bitmap. Its earlier content is saved and
                    // put back afterwards. If reading it failed, the restore call gets null, and
                    // its exception is swallowed.
                    IDataObject idataobj = null;
                    try {
                        idataobj = Clipboard.GetDataObject();
                    } catch { }
                    Clipboard.SetDataObject(logo);
                    var frmt = DataFormats.GetFormat(DataFormats.Bitmap);
                    // The box is writable only during the paste and is locked again straight
                    // after.
                    rtb.ReadOnly = false;
                    rtb.Paste(frmt);
                    rtb.ReadOnly = true;
                    rtb.AppendText(" ");
                    rtb.AppendText(rlNumber);
                    for (int i = 0, cnt3 = Dump.SymbolsPerRow - logoColumns - leftPadding - rlNumber.Length - 1; i < cnt3; i++) {
                        rtb.AppendText(" ");
                    }
                    rtb.AppendText(nl);

                    try {
                        Clipboard.SetDataObject(idataobj);
                    } catch { }
                }
            }
        }

        /// <summary>
        /// Prints a period block line by line. The E/F VAT totals and the receipt count it receives
        /// are not printed.
        /// </summary>
        void addTotals(StringBuilder s, double totalA, double totalB, double totalC, double totalD, double totalE, double totalF, double totalVatA, double totalVatB, double totalVatC, double totalVatD, double totalVatE, double totalVatF, double totalRecs) {
            add(s, "TOTAL PERIOADA");
            addLR(s, "TL A", d2s(totalA), '_');
            addLR(s, "TVA", d2s(totalVatA), '_');
            addLR(s, "TL B", d2s(totalB), '_');
            addLR(s, "TVA", d2s(totalVatB), '_');
            addLR(s, "TL C", d2s(totalC), '_');
            addLR(s, "TVA", d2s(totalVatC), '_');
            addLR(s, "TL D", d2s(totalD), '_');
            addLR(s, "TVA", d2s(totalVatD), '_');
            addLR(s, "FARA TVA", d2s(totalE), '_');
            addLR(s, "ALTE TAXE", d2s(totalF), '_');
            addDashes(s);
        }
        /// <summary>
        /// The star and dash rows are cut or padded with spaces to the current width, so they fit
        /// both 35- and 48-column layouts.
        /// </summary>
        void addSep(StringBuilder sb) {
            add(sb, "   *   *   *   *   *   *   *   *   *   *   *   *", SP);
        }
        void addDashes(StringBuilder sb) {
            add(sb, " - - - - - - - - - - - - - - - - - - - - - - - -", SP);
        }

        /// <summary>
        /// Left-pads text so that it sits centred. With width 48, "DETALIAT" (8 characters) gets 20
        /// spaces; add pads the right side. Text as wide as the row or wider is returned as it is.
        /// </summary>
        string center(string text) {
            var cnt = text.Length + (Dump.SymbolsPerRow - text.Length) / 2;
            return text.PadLeft(cnt, SP);
        }
        void add(StringBuilder sb, string text) {
            add(sb, text, SP);
        }
        /// <summary>
        /// Puts the right text flush with the row edge, filling the gap with ch. With width 35,
        /// ("TL A", "12.50", '_') gives "TL A", 26 underscores, then "12.50". When both parts
        /// together are too long, add cuts the end of the right text.
        /// </summary>
        void addLR(StringBuilder sb, string textLeft, string textRight, char ch = SP) {
            var text = textLeft + textRight.PadLeft(Dump.SymbolsPerRow - textLeft.Length, ch);
            add(sb, text, ch);
        }
        /// <summary>
        /// Strips NUL characters at both ends, pads with ch, and cuts to exactly Dump.SymbolsPerRow
        /// characters, so every report line has the same width.
        /// </summary>
        void add(StringBuilder sb, string text, char ch) {
            sb.AppendLine(text.Trim('\0').PadRight(Dump.SymbolsPerRow, ch).Substring(0, Dump.SymbolsPerRow));
        }
        /// <summary>
        /// Returns the VAT contained in a gross amount. The net amount is value*100/(100+perc),
        /// raised by 0.00005, and subtracted from value; the result is rounded away from zero to
        /// decimals places. Example with 2 decimals: Vat(121, 21) gives net 100.00005, so 20.99995
        /// rounds to 21.00. All of this is double arithmetic, so no digit is actually dropped by
        /// the /10 step.
        /// </summary>
        double Vat(double value, double perc) {
            var double_value = value * 10000.0;
            var double_vat = perc * 100.0;

            double_value *= 100000;
            double_value /= (10000.0 + double_vat);
            double_value += 5.0; // round up
            double_value /= 10; // remove inserted digit
            return Math.Round(value - double_value / 10000.0, decimals /*2  or 0*/, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Uses the current format, then swaps a culture decimal comma for a dot. For example,
        /// 1234.5 with "#0.00" gives "1234.50" in any culture.
        /// </summary>
        string d2s(double d) {
            return d.ToString(doubleFormat).Replace(",", ".");
        }

        /// <summary>
        /// In user mode only .MF and .JE files can be picked. Service mode adds raw .bin dumps and
        /// .txt files.
        /// </summary>
        void OpenFile() {
            var dlg = new OpenFileDialog();
            dlg.Title = Translator.TranslateText("Select FM or EJ file");
            if (userMode) {
                dlg.Filter = Translator.TranslateText("FM or EJ file") + "|*.MF;*.JE|" + Translator.TranslateText("FM file") + "|*.MF|" + Translator.TranslateText("EJ file") + "|*.JE";
            } else {
                dlg.Filter = Translator.TranslateText("FM, EJ, text file") + "|*.JE;*.txt;*.MF;*.bin|" + Translator.TranslateText("FM file") + "| *.MF|" + Translator.TranslateText("Bin File") + "| *.bin|" + Translator.TranslateText("EJ file") + "| *.JE|" + Translator.TranslateText("Text file") + "|*.txt";
            }
            if (dlg.ShowDialog() == DialogResult.OK) {
                // For a raw dump, the user also picks an .MF name for the rendered text report. If
                // they cancel, the dump is still parsed and shown, but no text is saved.
                if (dlg.FileName.EndsWith(".bin")) {
                    var saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Title = Translator.TranslateText("FM file") + " (.MF)";
                    saveFileDialog.Filter = Translator.TranslateText("FM file") + "|*.MF";
                    saveFileDialog.FileName = dlg.FileName.Replace(".bin", ".MF");
                    if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                        LoadFile(dlg.FileName, saveFileDialog.FileName);
                    } else {
                        LoadFile(dlg.FileName, null);
                    }
                } else {
                    LoadFile(dlg.FileName, null);
                }
            }
        }
        /// <summary>
        /// Writes the grid of the selected tab as "name: value" lines. The first control on the tab
        /// must be a DataGridView bound through a BindingSource to a List&lt;DumpItem&gt;. On a
        /// text tab the cast throws and an error is shown.
        /// </summary>
        void Save() {
            if (tab.SelectedTab != null) {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = "Enter file name";
                saveFileDialog.FileName = tab.SelectedTab.Name.Replace(".bin", ".txt");
                saveFileDialog.Filter = "Txt File | *.txt";
                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    try {
                        using (var sw = new StreamWriter(saveFileDialog.FileName, false, Program.Enc)) {
                            List<DumpItem> lst = (List<DumpItem>)((BindingSource)((DataGridView)tab.SelectedTab.Controls[0]).DataSource).DataSource;
                            for (int i = 0; i < lst.Count; i++) {
                                DumpItem item = lst[i];
                                if (item.StructureName != "") {
                                    // A non-empty StructureName starts a new record. Records after
                                    // the first are preceded by a blank gap. Items of type NULL
                                    // and the identifier byte are left out.
                                    if (i != 0) {
                                        sw.WriteLine(nl);
                                    }
                                    sw.WriteLine(item.StructureName);
                                }
                                if (item.Type != ContType.NULL && item.ItemName != "Identificator") {
                                    sw.WriteLine(item.ItemName + ":  " + item.ConvertedValue);
                                }
                            }
                            sw.Close();
                            sw.Dispose();
                        }
                        Info(Translator.TranslateText("Save successful."));
                    } catch (Exception ex) {
                        Error(Translator.TranslateText("Error while saving file!\r\n") + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a handler by the file name ending. The test is case-sensitive, so a name ending
        /// ".je" or ".Bin" matches no branch and nothing loads. A .bin dump is parsed and rendered,
        /// and the text is saved to fileName2Full when that is set. Every error is shown through
        /// Error.
        /// </summary>
        void LoadFile(string fileNameFull, string fileName2Full) {
            EndLoading();
            Info(Translator.TranslateText("Loading file ") + fileNameFull + "...");
            string fileName = "";
            try {
                fileName = new FileInfo(fileNameFull).Name;
                if (fileNameFull.EndsWith(".JE") || fileNameFull.EndsWith(".txt")) {
                    byte[] bytez = File.ReadAllBytes(fileNameFull);
                    StartLoading(Translator.TranslateText("Loading EJ file..."));
                    if (fileNameFull.EndsWith(".JE")) {
                        RichTextBox rtb = LoadEJ(tpEJ_F, bytez);
                        EndLoading();
                        Success(Translator.TranslateText("EJ file loaded successful."));
                        // Only .JE files have their hashes checked. Text files from non-fiscal
                        // downloads are only shown.
                        StartLoading(Translator.TranslateText("Checking EJ file..."), Translator.TranslateText("Report Number"));
                        checkEJ(fileNameFull, rtb);
                        EndLoading();
                    } else {
                        LoadEJ(tpEJ_NF, bytez);
                        EndLoading();
                        SuccessNotImportant(Translator.TranslateText("Text file loaded successful."));
                    }
                } else if (fileNameFull.EndsWith(".bin")) {
                    byte[] bytez = File.ReadAllBytes(fileNameFull);
                    StartLoading(Translator.TranslateText("Loading bin file..."), Translator.TranslateText("Number of successful processed reports: "));
                    List<DumpRecord> records = null;
                    try {
                        records = LoadFM(tp1, tp2, tp3, bytez);
                    } catch {
                        // A failed parse is retried once with the other row width (35 or 48),
                        // because the record layouts depend on Dump.SymbolsPerRow. If the retry
                        // also fails, or the width is neither, that exception reaches the outer
                        // catch.
                        if (Dump.SymbolsPerRow == 35) {
                            Dump.SymbolsPerRow = 48;
                            records = LoadFM(tp1, tp2, tp3, bytez);
                        } else if (Dump.SymbolsPerRow == 48) {
                            Dump.SymbolsPerRow = 35;
                            records = LoadFM(tp1, tp2, tp3, bytez);
                        } else {
                            throw;
                        }
                    }
                    // Sorted by date, then by record number, then with non-Z-report records first.
                    // A record and a Z-report with the same date and number therefore print the
                    // event before the report. Undated records such as the logo sort first.
                    SaveFMText(fileName2Full, records.OrderBy(f => f.Date).ThenBy(f => f.ZNumber).ThenBy(f => f.Type == FMrecordCode.Zreport).ToList());
                    EndLoading();
                } else if (fileNameFull.EndsWith(".MF")) {
                    // An .MF file is an already rendered report. Its lines are shown as they are,
                    // with NUL padding stripped.
                    string[] lines = File.ReadAllLines(fileNameFull, Program.Enc);
                    StartLoading(Translator.TranslateText("Loading Fiscal memory file..."));
                    if (tp2 != null) {
                        tab.SelectedTab = tp2;
                        tp2.Controls.Clear();
                        var rtb = BuildRTB(tp2);
                        for (int i = 0; i < lines.Length; i++) {
                            lines[i] = lines[i].Trim('\0');
                        }
                        rtb.Lines = lines;
                        rtb.AppendText(nl);
                    }
                    EndLoading();
                    Success(Translator.TranslateText("File loaded successful."));
                }
            } catch (Exception ex) {
                Error(Translator.TranslateText("Error while loading file ") + fileName + "!\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// The grid columns read StructureName, ItemName, ConvertedValue, Lenght, ValueToHexString
        /// and Address from each DumpItem. The last column is hidden and has no binding. Columns
        /// are read-only and cannot be sorted, so rows stay in file order.
        /// </summary>
        DataGridView BuildDGV(TabPage tp) {
            DataGridView dgv1 = new DataGridView();
            dgv1.Font = new Font("Courier new", 9);
            dgv1.AutoGenerateColumns = false;
            dgv1.Name = tp.Name;
            dgv1.Dock = DockStyle.Fill;
            dgv1.CellDoubleClick += dgv1_CellDoubleClick;
            tp.Controls.Add(dgv1);

            var dgvTxtColType = new DataGridViewTextBoxColumn();
            var dgvTxtColItem = new DataGridViewTextBoxColumn();
            var dgvTxtColLength = new DataGridViewTextBoxColumn();
            var dgvTxtColConType = new TextAndImageColumn();
            var dgvTxtColValue = new DataGridViewTextBoxColumn();
            var dgvTxtColAddress = new DataGridViewTextBoxColumn();
            var dgvTxtColRelAddress = new DataGridViewTextBoxColumn();

            dgvTxtColType.DefaultCellStyle.Font = new Font(dgv1.Font, FontStyle.Bold);
            dgvTxtColType.Width = 120;
            dgvTxtColItem.Width = 240;
            dgvTxtColConType.Width = 280;
            dgvTxtColLength.Width = 60;
            dgvTxtColValue.Width = 120;
            dgvTxtColAddress.Width = 60;
            dgvTxtColRelAddress.Width = 60;

            dgv1.Columns.Add(dgvTxtColType);
            dgv1.Columns.Add(dgvTxtColItem);
            dgv1.Columns.Add(dgvTxtColConType);
            dgv1.Columns.Add(dgvTxtColLength);
            dgv1.Columns.Add(dgvTxtColValue);
            dgv1.Columns.Add(dgvTxtColAddress);
            dgv1.Columns.Add(dgvTxtColRelAddress);

            dgvTxtColType.HeaderCell.Value = Translator.TranslateText("Record type");
            dgvTxtColItem.HeaderCell.Value = Translator.TranslateText("Field");
            dgvTxtColLength.HeaderCell.Value = Translator.TranslateText("Length");
            dgvTxtColConType.HeaderCell.Value = Translator.TranslateText("Value");
            dgvTxtColValue.HeaderCell.Value = Translator.TranslateText("Hex value");
            dgvTxtColAddress.HeaderCell.Value = Translator.TranslateText("Address");
            dgvTxtColRelAddress.HeaderCell.Value = Translator.TranslateText("Relative Address");

            dgv1.Columns[0].DataPropertyName = "StructureName";
            dgv1.Columns[1].DataPropertyName = "ItemName";
            dgv1.Columns[2].DataPropertyName = "ConvertedValue";
            dgv1.Columns[3].DataPropertyName = "Lenght";
            dgv1.Columns[4].DataPropertyName = "ValueToHexString";
            dgv1.Columns[5].DataPropertyName = "Address";
            dgv1.Columns[6].Visible = false;

            foreach (DataGridViewColumn c in dgv1.Columns) {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
                c.HeaderCell.Value = Translator.TranslateText(c.HeaderCell.Value.ToString());
            }

            dgv1.AllowUserToAddRows = false;
            dgv1.AllowUserToDeleteRows = false;

            return dgv1;
        }
        /// <summary>
        /// Builds a 17-column hex view: an address column plus columns 00–0F, bound to properties
        /// named "B_00" to "B_0F" on each HexMap row. A status label below the grid shows the
        /// offset of the selected cell.
        /// </summary>
        DataGridView BuildHexDGV(TabPage tp) {
            var dgv = new DataGridView();
            dgv.Font = new Font("Courier new", 9);
            dgv.AutoGenerateColumns = false;
            dgv.Dock = DockStyle.Fill;
            dgv.DefaultCellStyle.DataSourceNullValue = "0x00";
            tp.Controls.Add(dgv);

            var ss = new StatusStrip();
            var lbl = new ToolStripStatusLabel();
            ss.Items.Add(lbl);
            tp.Controls.Add(ss);

            for (int i = 0; i <= 16; i++) {
                var c = new DataGridViewTextBoxColumn();
                dgv.Columns.Add(c);
                c.ReadOnly = true;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                if (i == 0) {
                    dgv.Columns[i].HeaderText = "Address";
                    dgv.Columns[i].DataPropertyName = "Address";
                } else {
                    dgv.Columns[i].HeaderText = (i - 1).ToString("X2");
                    dgv.Columns[i].DataPropertyName = "B_" + dgv.Columns[i].HeaderText;
                }
            }

            // Each row covers 16 bytes. Row 3, column header 04 gives 3*16+4 = 52, shown as
            // 0x000034 / 52. Selecting the address column gives the row's first byte.
            dgv.CurrentCellChanged += (send, ee) => {
                if (dgv.CurrentCell != null && dgv.CurrentCell.RowIndex > -1 && dgv.CurrentCell.ColumnIndex > -1) {
                    if (dgv.CurrentCell.ColumnIndex == 0) {
                        var address = (dgv.CurrentCell.RowIndex * 16) + dgv.CurrentCell.ColumnIndex;
                        lbl.Text = "Address: 0x" + address.ToString("X6") + " / " + address.ToString();
                    } else {
                        var address = (dgv.CurrentCell.RowIndex * 16) + dgv.CurrentCell.ColumnIndex - 1;
                        lbl.Text = "Address: 0x" + address.ToString("X6") + " / " + address.ToString();
                    }
                }
            };

            return dgv;
        }
        RichTextBox BuildRTB(TabPage tp) {
            var rtb = new RichTextBox();
            rtb.Font = new Font("Courier new", 9);
            rtb.ReadOnly = true;
            rtb.Dock = DockStyle.Fill;
            rtb.BackColor = Color.White;
            tp.Controls.Add(rtb);
            return rtb;
        }

        /// <summary>
        /// The bytes are decoded with Program.Enc, the same encoding checkEJ uses to find text
        /// positions.
        /// </summary>
        RichTextBox LoadEJ(TabPage myTp, byte[] bytez) {
            myTp.Controls.Clear();
            var rtb = BuildRTB(myTp);
            rtb.Text = Program.Enc.GetString(bytez);
            tab.SelectedTab = myTp;
            return rtb;
        }

        /// <summary>
        /// Builds the link from the controls according to the saved serial/TCP choice. A typed COM
        /// name is added to the list first. For TCP, any parse or constructor failure is replaced
        /// by one generic message.
        /// </summary>
        FPPort getNewPort() {
            FPPort port = null;
            if (Settings.Default.isWorkingOnSerial) {
                var p = cbPort.Text;
                if (p.StartsWith("COM") && !cbPort.Items.Contains(p)) {
                    cbPort.Items.Add(p);
                    cbPort.SelectedItem = p;
                }
                port = new FPPort(cbPort.Text, Convert.ToInt32(cbBaud.SelectedItem.ToString()));
            } else {
                try {
                    port = new FPPort(IPAddress.Parse(tbIp.Text), int.Parse(tbTcpPort.Text), tbZfpPass.Text);
                } catch {
                    throw new Exception("Invalid IP Address or TCP port!");
                }
            }
            return port;
        }

        /// <summary>
        /// Scans ports from the current selection onward, wrapping around. For each port it tries
        /// baud rates from the last list entry down to the first and asks for the factory number.
        /// The first answer ends the scan, and the combo boxes stay on that port and baud for later
        /// reads.
        /// </summary>
        bool FindFU() {
            Cursor.Current = Cursors.WaitCursor;
            var p = cbPort.Text;
            if (p.StartsWith("COM") && !cbPort.Items.Contains(p)) {
                cbPort.Items.Add(p);
                cbPort.SelectedItem = p;
            }
            try {
                if (cbPort.SelectedIndex == -1) {
                    cbPort.SelectedIndex = cbPort.Items.Count - 1;
                }
            } catch { }
            int oldSelIndx = cbPort.SelectedIndex;
            int allItems = cbPort.Items.Count;
            if (allItems > 0 && oldSelIndx != -1) {
                // i runs up to Count inclusive, so the starting port comes round again at the end.
                // With 3 ports and start index 1, the order is 1, 2, 0, 1.
                for (int i = 0; i <= cbPort.Items.Count; i++) {
                    int newIndx;
                    if ((oldSelIndx + i) < allItems) {
                        newIndx = (oldSelIndx + i);
                    } else {
                        newIndx = (oldSelIndx + i) - allItems;
                    }
                    cbPort.SelectedItem = cbPort.Items[newIndx];
                    for (int j = (cbBaud.Items.Count - 1); j >= 0; j--) {
                        cbBaud.SelectedIndex = j;
                        try {
                            using (FP fp = new FP()) {
                                fp.Country = "ro";
                                string fn = "";
                                try {
                                    fp.OpenPort(new FPPort(cbPort.Items[newIndx].ToString(), Convert.ToInt32(cbBaud.SelectedItem.ToString())), 1);
                                    fn = fp.GetFactoryNumber();
                                } catch {
                                    fp.ClosePort(); continue;
                                }
                                var msg = Translator.TranslateText("Fiscal device found: ") + nl + fn;
                                Success(msg);
                                System.Windows.Forms.MessageBox.Show(msg);
                                Cursor.Current = Cursors.Default;
                                return true;
                            }
                        } catch { }
                    }
                }
            }

            Error(Translator.TranslateText("Fiscal device NOT found!"));
            Cursor.Current = Cursors.Default;
            return false;
        }

        /// <summary>
        /// Downloads the EJ using the command FormEJ returns; an empty command means the user
        /// cancelled. The device must be fiscalized. The row width is read from the device so later
        /// rendering matches it, and the saved file is then opened with LoadFile, which checks .JE
        /// hashes.
        /// </summary>
        void ReadEJ() {
            FormEJ ejf = new FormEJ();
            string cmd = ejf.ShowF(userMode);
            if (cmd == "") return;

            using (FP fp = new FP()) {
                fp.Country = "ro";
                string fiscalNum = "";
                List<byte> ej = new List<byte>();
                string fileName = "";
                bool error = false;
                int timeOut = 30000;
                try {
                    StartLoading(Translator.TranslateText("Reading Device information..."));
                    fp.OpenPort(getNewPort(), 5);
                    timeOut = fp.port.ReadTimeout;

                    if (!fp.GetStatus().Fiscalized) {
                        throw new Exception(Translator.TranslateText("The device is not fiscalized!"));
                    }
                    fiscalNum = fp.GetFiscalNumber();
                    EndLoading();
                    var saveFileDialog = new SaveFileDialog();
                    if (ejf.ReceiptType == FormEJ.RecType.Fiscal) {
                        saveFileDialog.Title = Translator.TranslateText("EJ file name (.JE)");
                        saveFileDialog.Filter = "JE | *.JE";
                        saveFileDialog.FileName = fiscalNum;
                    } else {
                        saveFileDialog.Title = Translator.TranslateText("Text file name (.txt)");
                        saveFileDialog.Filter = "txt | *.txt";
                        if (ejf.ReceiptType == FormEJ.RecType.FiscalAndNonFiscal) {
                            saveFileDialog.FileName = fiscalNum + "_all-receipts";
                        } else {
                            saveFileDialog.FileName = fiscalNum + "_non-fiscal";
                        }
                    }
                    if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                        StartLoading(Translator.TranslateText("Reading Device EJ..."), Translator.TranslateText("Row Number"));
                        // The "I" reply loses its first character, and its first ';' field is the
                        // device row width.
                        fp.GSEndByte = 0x0A;
                        string gsResp = fp.GSSendCommandGetString("I").Substring(1);
                        Dump.SymbolsPerRow = int.Parse(gsResp.Split(new char[] { ';' })[0]);
                        // Raised to 30 s for the download. The timeout read at open is put back in
                        // finally.
                        fp.port.ReadTimeout = 30000;

                        fileName = saveFileDialog.FileName;
                        fp.SendCommand(true, cmd);
                        // The first reply after the command is read and dropped.
                        fp.GetResponse(null);

                        // A reply whose second byte is 0x40 ends the journal. Any other reply adds
                        // its bytes after the first as one row followed by CR LF, which is the two
                        // bytes checkEJ steps over after each hash.
                        while (loading) {
                            byte[] resp = fp.GetResponse(null);
                            if (resp != null && resp.Length > 1 && resp[1] == 0x40) break;
                            ProgressForm.Step++;
                            byte[] arrBytez = new byte[resp.Length - 1];
                            Array.Copy(resp, 1, arrBytez, 0, arrBytez.Length);
                            ej.AddRange(arrBytez);
                            ej.Add(0x0D); ej.Add(0x0A);
                        }

                        using (var fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write)) {
                            fs.Write(ej.ToArray(), 0, ej.Count);
                            fs.Close();
                        }

                        EndLoading();
                        Success(Translator.TranslateText("File loaded successful."));
                    } else {
                        Info(Translator.TranslateText("Operation canceled by user."));
                    }
                } catch (Exception ex) {
                    error = true;
                    var msg = Translator.TranslateText(ex.Message.Replace(Program.NL, "  "));
                    Error(msg);
                } finally {
                    fp.port.ReadTimeout = timeOut;
                }

                try {
                    fp.ClosePort();
                } catch { }

                //auto read to show the content of file
                if (!string.IsNullOrEmpty(fileName) && !error && ej.Count > 0) {
                    LoadFile(fileName, null);
                }
            }
        }
        /// <summary>
        /// Asks for the period and the target folder, stores the folder in the settings, then
        /// downloads. Cancelling either dialog stops here.
        /// </summary>
        void ReadXML() {
            var f = new FormXML();
            var dates = f.ShowF();
            if (dates == null) {
                return;
            }
            var dlg = new FolderBrowserDialog();
            if (string.IsNullOrEmpty(Settings.Default.folder)) {
                dlg.SelectedPath = path;
            } else {
                dlg.SelectedPath = Settings.Default.folder;
            }
            if (dlg.ShowDialog() != DialogResult.OK) {
                Info(Translator.TranslateText("Operation canceled by user."));
                return;
            }
            Settings.Default.folder = dlg.SelectedPath;

            StartReadXml(dates);
        }
        /// <summary>
        /// Downloads signed reports for a period. Z1 and Z2 map the first and last date to report
        /// numbers. Each report is saved as A4203_&lt;fiscal&gt;_&lt;nnnn&gt;.p7b, and the whole
        /// range as one A4200 file. Every payload is followed by a 32-byte SHA-256 of itself, which
        /// checkSha must confirm before the file is written.
        /// </summary>
        void StartReadXml(DateTime[] dates) {
            using (FP fp = new FP()) {
                fp.Country = "ro";
                string fiscalNum = "";
                byte[] receiptBytes = null;
                byte[] signature = new byte[32];
                var path = Settings.Default.folder;
                int timeOut = 30000;
                try {
                    StartLoading(Translator.TranslateText("Reading Device information..."));
                    fp.OpenPort(getNewPort(), 5);
                    timeOut = fp.port.ReadTimeout;

                    if (!fp.GetStatus().Fiscalized) {
                        throw new Exception(Translator.TranslateText("The device is not fiscalized!"));
                    }
                    fiscalNum = fp.GetFiscalNumber();
                    EndLoading();

                    fp.port.ReadTimeout = Settings.Default.timeout * 1000;
                    StartLoading(Translator.TranslateText("Reading Device XML..."), Translator.TranslateText("Report Number"));
                    // Field 1 of each reply is the report number, and dates are sent as ddMMyy.
                    var firstZreport = fp.SendCommandGetArray("Z1;" + dates[0].ToString("ddMMyy"));
                    var lastZreport = fp.SendCommandGetArray("Z2;" + dates[1].ToString("ddMMyy"));
                    var firstInd = int.Parse(firstZreport[1]);
                    var lastInd = int.Parse(lastZreport[1]);
                    // Started one below the first number, so the first increment shows the first
                    // report number.
                    ProgressForm.Step = firstInd - 1;
                    for (int i = firstInd; i <= lastInd; i++) {
                        if (!loading) break;

                        ProgressForm.Step++;
                        try {
                            var zRepNumStr = i.ToString("0000");
                            // Field 2 is the total length including the signature. With 1032, 1000
                            // payload bytes are read and then 32 signature bytes. Numbers are
                            // zero-padded to four digits, so report 7 becomes "0007".
                            var zrepHeader = fp.SendCommandGetArray("|JY;Z;" + zRepNumStr);
                            int receiptLen = int.Parse(zrepHeader[2]);
                            receiptBytes = new byte[receiptLen - signature.Length];
                            for (int j = 0; j < receiptBytes.Length; j++) {
                                receiptBytes[j] = (byte)fp.port.ReadByte();
                            }
                            for (int j = 0; j < signature.Length; j++) {
                                signature[j] = (byte)fp.port.ReadByte();
                            }

                            checkSha(signature, Sha.ComputeHash(receiptBytes));

                            string fileName = "A4203_" + fiscalNum + "_" + zRepNumStr + ".p7b";
                            using (FileStream fs = new FileStream(Path.Combine(path, fileName), FileMode.Create, FileAccess.Write)) {
                                fs.Write(receiptBytes, 0, receiptBytes.Length);
                                fs.Close();
                            }
                        } catch (FPException ex) {
                            // Error code 4 skips this report. While no report has been read yet,
                            // it also moves firstInd up by one; firstInd is the start of the
                            // range asked for in the period file below.
                            if (ex.ErrorCode == 4) {
                                if (i == firstInd) firstInd++;//ignore currentReceiptNumber and go to the next
                            } else {
                                throw;
                            }
                        }
                    }

                    if (firstInd > lastInd) {
                        throw new Exception(Translator.TranslateText("Invalid range"));
                    }

                    // The period file covers firstInd to lastInd after leading skips. It is read
                    // and checked the same way as a single report.
                    var headerZrep = fp.SendCommandGetArray("|Jy;Z;" + firstInd.ToString("0000") + ";" + lastInd.ToString("0000") + ";");
                    int receiptLenFr = int.Parse(headerZrep[2]);
                    receiptBytes = new byte[receiptLenFr - signature.Length];
                    for (int j = 0; j < receiptBytes.Length; j++) {
                        receiptBytes[j] = (byte)fp.port.ReadByte();
                    }
                    for (int j = 0; j < signature.Length; j++) {
                        signature[j] = (byte)fp.port.ReadByte();
                    }

                    checkSha(signature, Sha.ComputeHash(receiptBytes));

                    string fileNameFr = "A4200_" + fiscalNum + "_" + firstInd.ToString("0000") + "_" + lastInd.ToString("0000") + ".p7b";
                    using (FileStream fs = new FileStream(Path.Combine(path, fileNameFr), FileMode.Create, FileAccess.Write)) {
                        fs.Write(receiptBytes, 0, receiptBytes.Length);
                        fs.Close();
                    }
                    EndLoading();
                    Success(Translator.TranslateText("XML Files loaded successful."));
                    // Opens Explorer with the period file selected. If that fails, the download
                    // still counts as successful.
                    try {
                        //select file in file explorer
                        Process.Start("explorer.exe", "/select," + Path.Combine(path, fileNameFr));
                    } catch { }
                } catch (Exception ex) {
                    var msg = Translator.TranslateText(ex.Message.Replace(Program.NL, "  "));
                    Error(msg);
                } finally {
                    fp.port.ReadTimeout = timeOut;
                }
                try {
                    fp.ClosePort();
                } catch { }
            }
        }
        /// <summary>
        /// Downloads fiscal memory in CRC-checked blocks after a header line that gives the total
        /// length, and acknowledges each part with "OK\r\n". The raw image is written as .bin into
        /// the program folder. LoadFile then parses it and saves the rendered text report under the
        /// .MF name the user chose.
        /// </summary>
        void ReadFM() {
            using (FP fp = new FP()) {
                fp.Country = "ro";
                string fiscalNum = "";
                List<byte> data = new List<byte>();
                string fileName = "";
                try {
                    StartLoading(Translator.TranslateText("Reading Device information..."));
                    fp.OpenPort(getNewPort(), 5);
                    fp.GSEndByte = 0x0A;
                    string gsResp = fp.GSSendCommandGetString("I").Substring(1);
                    Dump.SymbolsPerRow = int.Parse(gsResp.Split(new char[] { ';' })[0]);

                    if (!fp.GetStatus().Fiscalized) {
                        throw new Exception(Translator.TranslateText("The device is not fiscalized!"));
                    }
                    fiscalNum = fp.GetFiscalNumber();
                    EndLoading();
                    var dlg = new SaveFileDialog();
                    dlg.Title = Translator.TranslateText("FM file (.MF)");
                    dlg.Filter = Translator.TranslateText("FM file") + "|*.MF";
                    dlg.FileName = fiscalNum;
                    if (dlg.ShowDialog() == DialogResult.OK) {
                        fileName = dlg.FileName;
                        fp.SendCommand(true, "UF;4etene");
                        Info(Translator.TranslateText("Reading Device's Fiscal memory..."));

                        int p;
                        List<byte> lb = new List<byte>();
                        // The header is read byte by byte up to the line feed. Its first ';' field
                        // is the total number of bytes to expect.
                        while ((p = fp.port.ReadByte()) != 0x0A) {
                            lb.Add((byte)p);
                            Console.Write(p);
                            Console.Write(32);
                        }

                        fp.port.Write("OK\r\n");

                        string s = Encoding.ASCII.GetString(lb.ToArray());
                        string[] arr = s.Split(new char[] { ';' });

                        var totalLen = int.Parse(arr[0]);
                        var totalLenInd = int.Parse(arr[1].Trim());

                        StartLoading(Translator.TranslateText("Reading Device Fiscal memory..."), Translator.TranslateText("Bytes read:"), totalLen);
                        ProgressForm.Step = data.Count;
                        loading = true;
                        Crc16 crc = new Crc16();
                        var lastTime = DateTime.Now;
                        while (loading && data.Count < totalLen) {
                            var lsb = fp.port.ReadByte();
                            var msb = fp.port.ReadByte();
                            // The length comes low byte first: 0x00 then 0x02 gives 512, and the
                            // loop then waits for 514 buffered bytes.
                            var bytesCnt = ((msb << 8) + lsb);
                            // Waits until the whole block plus its two CRC bytes is buffered,
                            // measuring from the last good block against the port's ReadTimeout.
                            // DoEvents keeps the window responsive while polling. A block that
                            // has not come by then fails the read as a timeout.
                            while ((DateTime.Now - lastTime).TotalMilliseconds < fp.port.ReadTimeout) {
                                if (fp.port.Available >= (bytesCnt + 2)) {
                                    var arrData = new byte[bytesCnt];
                                    var count = fp.port.Read(arrData, 0, arrData.Length);
                                    var crcLo = fp.port.ReadByte();
                                    var crcHi = fp.port.ReadByte();
                                    // crcLo must equal the first byte of the CRC16 result and
                                    // crcHi the second. A mismatch aborts the whole read before
                                    // anything is saved.
                                    var crcArr = crc.ComputeHash(arrData);
                                    if ((crcLo != crcArr[0]) || (crcHi != crcArr[1])) {
                                        throw new FPException(FPLibError.CRC);
                                    }
                                    data.AddRange(arrData);
                                    fp.port.Write("OK\r\n");
                                    lastTime = DateTime.Now;
                                    ProgressForm.Step += count;
                                    break;
                                } else {
                                    Thread.Sleep(50);
                                    Application.DoEvents();
                                }
                            }
                            if ((DateTime.Now - lastTime).TotalMilliseconds >= fp.port.ReadTimeout) {
                                throw new FPException(FPLibError.TIMEOUT);
                            }
                        }
                        // If the loop ended because loading was cleared, the partial data is still
                        // saved and parsed.
                        if (!string.IsNullOrEmpty(fileName) && data.Count > 0) {
                            var fName = Path.Combine(path, new FileInfo(fileName).Name.Replace(".MF", ".bin"));
                            File.WriteAllBytes(fName, data.ToArray());
                            LoadFile(fName, fileName);
                        }
                        EndLoading();

                    } else {
                        Info("Operation canceled by user.");
                    }
                } catch (Exception ex) {
                    var msg = Translator.TranslateText(ex.Message.Replace(Program.NL, "  "));
                    Error(msg);
                }
                try {
                    fp.ClosePort();
                } catch { }
            }
        }

        /// <summary>
        /// Compares both hashes as uppercase hex, so the signature bytes must match the computed
        /// digest exactly.
        /// </summary>
        void checkSha(byte[] read_hash, byte[] calc_hash) {
            var hash1 = BitConverter.ToString(calc_hash).Replace("-", "");
            var hash2 = BitConverter.ToString(read_hash).Replace("-", "");
            if (hash1 != hash2) {
                throw new Exception(Translator.TranslateText("Wrong hash on receipt") + "!\n\n" + Translator.TranslateText("Calculated hash") + ":\n" + hash1 + "\n" + Translator.TranslateText("Receipt hash") + ":\n" + hash2);
            }
        }

        /// <summary>
        /// Checks each hashed region of an EJ file. A region starts after a pattern line, or after
        /// the previous hash, and ends where two lines of 32 hex characters form its SHA-256.
        /// Matching hashes are shaded green in the view. The first mismatch is shaded pink and
        /// stops the check with an error.
        /// </summary>
        void checkEJ(string fileNameFull, RichTextBox rtb) {
            try {
                var resp = Translator.TranslateText("Number of successful processed receipts: ");
                var ind = 0;
                var receiptCalcSuccess = 0;
                var band = 0;
                var hashIndEnd = 0;
                var lenght = 0;

                var bytez = File.ReadAllBytes(fileNameFull);
                var fullStr = Program.Enc.GetString(bytez);
                var rtbText = rtb.Text;

                // ind counts receipts, starting at 1. Each line is looked at together with the
                // next one, so the last line is only ever seen as a next line.
                var alllines = fullStr.Split(new string[] { Program.NL }, StringSplitOptions.None);
                ind++;
                for (int i = 0; i < alllines.Length - 1; i++) {

                    string line = alllines[i].Trim(SP);
                    var nextLine = alllines[i + 1].Trim(SP);

                    // The region starts just after the end of the marker line. IndexOf finds the
                    // first place that text occurs.
                    if (patterns.Any(p => line.ToLower().StartsWith(p.ToLower()))) {
                        var rawTextTemp = alllines[i];
                        band = fullStr.IndexOf(rawTextTemp) + (rawTextTemp.Length + Program.NL.Length);
                    }

                    // Only two lines of exactly 32 hex characters in a row count as a hash. The
                    // comparison is case-sensitive, and the computed hash is uppercase.
                    if (line.Length == 32 && nextLine.Length == 32 && OnlyHexInString(line) && OnlyHexInString(nextLine)) {
                        receiptCalcSuccess++;
                        var combo = alllines[i] + Program.NL + alllines[i + 1];
                        hashIndEnd = fullStr.IndexOf(combo);
                        lenght = hashIndEnd - band;
                        var hash_readed = line + nextLine;
                        // band and lenght are character positions in fullStr used as byte offsets
                        // into bytez. They match only while Program.Enc turns each byte into one
                        // character.
                        var hash_calc = BitConverter.ToString(Sha.ComputeHash(bytez, band, lenght)).Replace("-", "");
                        if (hash_readed != hash_calc) {
                            rtb.SelectionStart = rtbText.IndexOf(alllines[i]);
                            rtb.SelectionLength = combo.Length;
                            rtb.SelectionBackColor = Color.Pink;
                            rtb.SelectionLength = 0;
                            throw new Exception(Translator.TranslateText("Wrong hash on receipt ") + ind + "!\n\n" + Translator.TranslateText("Calculated hash") + ":\n" + hash_calc + "\n" + Translator.TranslateText("Receipt hash") + ":\n" + hash_readed);
                        }
                        rtb.SelectionStart = rtbText.IndexOf(alllines[i]);
                        rtb.SelectionLength = combo.Length;
                        rtb.SelectionBackColor = Color.LightGreen;
                        rtb.SelectionLength = 0;

                        // When more text follows, the next region starts two characters past the
                        // hash lines, and the next receipt is counted.
                        if (i + 2 < alllines.Length && alllines[i + 2].Length > 0) {
                            band = fullStr.IndexOf(combo) + combo.Length + 2;
                            ind++;
                            ProgressForm.Step++;
                            Application.DoEvents();
                        }
                    }
                    if (!loading) {
                        Info(Translator.TranslateText("Operation canceled by user.") + Program.NL + resp + receiptCalcSuccess + ".");
                        return;
                    }
                }
                // ind may be one more than the number of hashes, when text follows the last hash.
                // Example: three hashes each followed by text give ind 4 and a count of 3, which
                // passes.
                if (ind != receiptCalcSuccess && ind - 1 != receiptCalcSuccess) {
                    throw new Exception(Translator.TranslateText("Invalid content of EJ!"));
                }
                if (receiptCalcSuccess == 0) {
                    throw new Exception(Translator.TranslateText("No hash found in file content!"));
                }
                Success(Translator.TranslateText("Successful check.") + "\n" + resp + receiptCalcSuccess + ".");
            } catch (Exception ex) {
                Error(ex.Message);
            }
        }
        /// <summary>
        /// True only when the whole string is hex digits. An empty string fails.
        /// </summary>
        bool OnlyHexInString(string test) {
            return Regex.IsMatch(test, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// Only the first dropped file is loaded.
        /// </summary>
        private void FormMain_DragDrop(object sender, DragEventArgs e) {
            string[] fileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            LoadFile(fileList[0], null);
        }

        private void FormMain_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effect = DragDropEffects.Copy;
            }
        }
        /// <summary>
        /// Adds or removes the structure tab at the front and the non-fiscal EJ tab at the end, but
        /// only when the mode changes, so calling it twice with the same mode adds nothing. The XML
        /// button is shown only in service mode.
        /// </summary>
        void SwitchMode(bool mode) {
            if (mode) {
                btnMode.Text = Translator.TranslateText("User mode");
                if (mode != userMode) {
                    tab.TabPages.Remove(tp1);
                    tab.TabPages.Remove(tpEJ_NF);
                }
            } else {
                btnMode.Text = Translator.TranslateText("Service mode");
                if (mode != userMode) {
                    tab.TabPages.Insert(0, tp1);
                    tp1.TranslateChildren();
                    tab.TabPages.Insert(tab.TabCount, tpEJ_NF);
                    tpEJ_NF.TranslateChildren();
                }
            }
            userMode = mode;
            butReadXML.Visible = !userMode;
            initCommControls();
        }

        /// <summary>
        /// Shows either the serial controls or the TCP controls, never both, according to the saved
        /// setting.
        /// </summary>
        void initCommControls() {

            lblPort.Visible = lblBaud.Visible = cbBaud.Visible = cbPort.Visible = butFindFU.Visible = Settings.Default.isWorkingOnSerial;
            lblIp.Visible = lblTcpPort.Visible = lblZfpPass.Visible = tbIp.Visible = tbTcpPort.Visible = tbZfpPass.Visible = !Settings.Default.isWorkingOnSerial;
            if (Settings.Default.isWorkingOnSerial) {
                cbCommType.Text = Translator.TranslateText("Serial");
            } else {
                cbCommType.Text = Translator.TranslateText("TCP");
            }
        }

        private void userModeToolStripMenuItem_Click(object sender, EventArgs e) {
            SwitchMode(true);
        }

        private void serivceModeToolStripMenuItem_Click(object sender, EventArgs e) {
            SwitchMode(false);
        }

        private void tab_SelectedIndexChanged(object sender, EventArgs e) {
            ClearInfo();
        }

        /// <summary>
        /// Any item other than the serial one selects TCP.
        /// </summary>
        private void cbCommType_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if (e.ClickedItem == serialPortToolStripMenuItem) {
                Settings.Default.isWorkingOnSerial = true;
            } else {
                Settings.Default.isWorkingOnSerial = false;
            }
            initCommControls();
        }

        private void butOpenFile_Click(object sender, EventArgs e) {
            OpenFile();
        }

        private void butSave_Click(object sender, EventArgs e) {
            Save();
        }

        private void butReadEJ_Click(object sender, EventArgs e) {
            ReadEJ();
        }

        private void butReadXML_Click(object sender, EventArgs e) {
            ReadXML();
        }

        private void butReadFM_Click(object sender, EventArgs e) {
            ReadFM();
        }

        private void butFindFU_Click(object sender, EventArgs e) {
            FindFU();
        }

        private void tsInfo_Click(object sender, EventArgs e) {
            ClearInfo();
        }

        /// <summary>
        /// The splitter is set to the toolbar height so the tool strip fills the top panel. In
        /// silent mode the XML download has already run in the constructor, so the application
        /// exits here.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e) {
            split.Orientation = Orientation.Horizontal;
            split.SplitterDistance = ts.Height;
            ts.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            tab.Appearance = TabAppearance.Normal;
            if (silentMode) {
                Application.Exit();
                return;
            }
            // BeginInvoke runs the language dialog after Load returns, so the main window is up
            // first. Translation is applied only if the setting is on after the dialog closes.
            BeginInvoke((MethodInvoker)delegate () {
                new FormLanguage().ShowDialog();
                if (Settings.Default.Translate) {
                    this.TranslateChildren();
                }
            });
        }

        /// <summary>
        /// Stores the connection fields for the next start. Errors during saving are ignored so
        /// that closing always goes ahead.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
            var translate = Settings.Default.Translate;
            try {
                Settings.Default.port = cbPort.Text;
                Settings.Default.baudIdx = cbBaud.SelectedIndex;

                Settings.Default.ip = tbIp.Text;
                Settings.Default.tcpport = tbTcpPort.Text;
                Settings.Default.zfppass = tbZfpPass.Text;
                // Translate is stored as false. The value read before this decides whether
                // Translator.SaveToTranslate writes to_translate.txt.
                Settings.Default.Translate = false;
                Settings.Default.Save();
            } catch { }
            try {
                if (translate) {
                    Translator.SaveToTranslate("to_translate.txt", Program.Enc);
                }
            } catch { }
        }
    }
}
