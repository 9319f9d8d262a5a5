/*
 * Drives the main form through its file jobs without a device: opening fiscal memory dumps, saved
 * .MF reports, .JE journals and .txt files, drag and drop, saving the structure view, the logo,
 * the language prompt and the user and service modes. Each test writes its inputs from Samples
 * into its own temp folder, starts a form with Ui.Start and answers dialogs in advance with
 * Ui.Answer. It then checks the tabs, the grid and the status line. Dispose closes whatever form
 * is left in the field, and tests that start a second form dispose the first themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FMReaderRO;
using FMReaderRO.Properties;
using Xunit;

namespace FMReaderRO.Tests {
    public class FileJobsTests : IDisposable {
        FormMain form;
        readonly string dir = Ui.TempDir();

        public void Dispose() {
            form?.Dispose();
        }

        string Write(string name, byte[] bytes) {
            var file = Path.Combine(dir, name);
            File.WriteAllBytes(file, bytes);
            return file;
        }

        TabPage Tab(string name) {
            return Ui.Get<TabPage>(form, name);
        }

        [Fact]
        public void Start_AsksTheLanguage_AndRomanianTranslatesTheWindow() {
            // The && lets Click run only for the language window, and Click returns true so the
            // condition holds once Romanian is clicked.
            Ui.Answer(f => f is FormLanguage && Click(((FormLanguage)f).butRomanian));
            form = Ui.Start();
            Assert.True(Settings.Default.Translate);
            Assert.Equal("Cititor memorie fiscala RO", form.Text);
            Assert.Equal("Deschide fisier", Ui.Get<ToolStripButton>(form, "butOpenFile").Text);
            Assert.Equal("Citesc Memoria Fiscala din aparat", Ui.Get<ToolStripButton>(form, "butReadFM").ToolTipText);
            Assert.Equal("Vizualizare MF", Tab("tp2").Text);
            Assert.Equal("Mod de utilizator", Ui.Get<ToolStripDropDownButton>(form, "btnMode").Text);
            form.Dispose();

            // The second start has no Romanian click, and the window comes up in English with
            // Translate false.
            form = Ui.Start();
            Assert.False(Settings.Default.Translate);
            Assert.Equal("Fiscal memory reader RO", form.Text);
        }

        static bool Click(Button b) {
            b.PerformClick();
            return true;
        }

        [Fact]
        public void OpenDump_ShowsStructure_AndReport_SavedAsMF() {
            var bin = Write("dump.bin", Samples.Fm());
            var mf = Path.Combine(dir, "report.MF");
            form = Ui.Start();
            // Service mode is entered so the structure tab tp1 exists to be checked.
            Ui.Call(form, "SwitchMode", false);
            // The first answer picks the dump to open, and the second names the .MF file the
            // report is saved to.
            Ui.Answer(Ui.FileName(bin), Ui.FileName(mf));
            Ui.Get<ToolStripButton>(form, "butOpenFile").PerformClick();

            // The grid is bound through a BindingSource to the List<DumpItem> built from the dump.
            var items = (List<DumpItem>)((BindingSource)((DataGridView)Tab("tp1").Controls[0]).DataSource).DataSource;
            var dump = new Dump();
            // There is one row per field of each record list, with the Z report fields counted
            // twice, once for each of the sample's two Z reports.
            Assert.Equal(dump.GetManifList2018().List.Count + dump.GetFiscList2018().List.Count + dump.GetFiscHeaders2018().List.Count
                + dump.GetVatRatesList2018().List.Count + dump.GetLogo2018().List.Count + 2 * dump.GetZRepList2018().List.Count, items.Count);
            Assert.Equal("EL", items.First(i => i.ItemName == Dump.SNPREF).ConvertedValue);
            // The last occurrence is taken, so these values come from the later Z report.
            Assert.Equal(new DateTime(2026, 11, 3, 20, 0, 0), items.Last(i => i.ItemName == Dump.DATE).ConvertedValue);
            Assert.Equal(20.00m, items.Last(i => i.ItemName == Dump.DT1).ConvertedValue);
            // Report lines are 48 characters wide. Each padded check below adds up to 48, such as
            // 11 + 37 for Rap. Fiscal or 10 + 38 for the VAT line.
            Assert.Equal(48, Dump.SymbolsPerRow);

            var report = Ui.View(Tab("tp2"));
            Assert.Equal(Tab("tp2"), Ui.Get<TabControl>(form, "tab").SelectedTab);
            var lines = report.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            Assert.Equal("SC TEST SRL", lines[0].Trim());
            Assert.Contains(lines, l => l.StartsWith(" CIF ") && l.TrimEnd().EndsWith(" RO12345678"));
            Assert.Contains("DE LA" + "01-10-2026".PadLeft(43), lines);
            Assert.Contains("DATA FISCALIZARII:", lines.Select(l => l.Trim()));
            Assert.Contains("A= 19%    B=  9%", lines.Select(l => l.Trim()));
            Assert.Contains("Rap. Fiscal" + "0002".PadLeft(37), lines);
            // Amount lines fill the gap up to column 48 with underscores and keep the number at
            // the right end.
            Assert.Contains("TL A" + "20.00".PadLeft(44, '_'), lines);
            Assert.Contains("TVA____19%" + "3.19".PadLeft(38, '_'), lines);
            Assert.Contains("FARA TVA" + "1.50".PadLeft(40, '_'), lines);
            Assert.Contains("101112131415161718191A1B1C1D1E1F", lines.Select(l => l.Trim()));
            Assert.Contains("Facturi:", lines.Select(l => l.Trim()));
            Assert.Contains("TL A" + "30.00".PadLeft(44, '_'), lines);
            var saved = File.ReadAllText(mf, Samples.Enc);
            Assert.Contains("TOTAL PERIOADA", saved);
            Assert.Contains("RL 4000123456", saved);
        }

        [Fact]
        public void OpenDump_BadFiles_SayWhy() {
            var fm = Samples.Fm();
            // Dropping the last 132 bytes makes the file too short. fm is only changed after this
            // copy is written.
            var cut = Write("cut.bin", fm.Take(fm.Length - 32 - 100).ToArray());
            // Byte 16 of the full dump holds the identifier the loader checks, and 0x33 is a value
            // the loader rejects.
            fm[16] = 0x33;
            var unknown = Write("unknown.bin", fm);
            form = Ui.Start();
            Ui.Call(form, "LoadFile", cut, null);
            Assert.Contains("File is not complete!", Ui.Status(form));
            // The incomplete file also raises exactly one message box.
            Assert.Equal(1, Ui.MessageBoxes);
            Ui.Call(form, "LoadFile", unknown, null);
            Assert.Contains("Invalid identificator code on possition 16: 0x33", Ui.Status(form));
        }

        [Fact]
        public void ZReportWithoutDecimalPoint_ShowsWholeAmounts() {
            // 'U' is 0x55, the decimal-point byte that DecodingTests reads as 0 decimals, so
            // amounts print whole: 1000 rather than 10.00.
            var bin = Write("whole.bin", Samples.Fm((byte)'U'));
            form = Ui.Start();
            Ui.Call(form, "LoadFile", bin, null);
            var lines = Ui.View(Tab("tp2")).Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            Assert.Contains("TL A" + "1000".PadLeft(44, '_'), lines);
            Assert.Contains("TVA____19%" + "160".PadLeft(38, '_'), lines);
        }

        [Fact]
        public void OpenMF_ShowsTheReport() {
            var mf = Write("saved.MF", Samples.Enc.GetBytes("SC TEST SRL\r\n     RAPORT FISCAL\r\nRL 1\r\n"));
            form = Ui.Start();
            Ui.Call(form, "LoadFile", mf, null);
            // An .MF file is shown as it is, line for line.
            Assert.Equal(new[] { "SC TEST SRL", "     RAPORT FISCAL", "RL 1" }, ((RichTextBox)Tab("tp2").Controls[0]).Lines.Take(3));
            Assert.Contains("File loaded successful.", Ui.Status(form));
        }

        [Fact]
        public void OpenEJ_ChecksEachReceiptHash() {
            var je = Write("ej.JE", Samples.Ej(Samples.Receipt1, Samples.Receipt2));
            form = Ui.Start();
            Ui.Call(form, "LoadFile", je, null);
            Assert.Contains("PAINE 1 x 4.50", Ui.View(Tab("tpEJ_F")));
            // The count covers the receipts whose hash checked out, here both.
            Assert.Equal("Successful check. Number of successful processed receipts: 2.", Ui.Status(form));
        }

        [Fact]
        public void OpenEJ_ChangedReceipt_IsMarkedWithWrongHash() {
            var bytes = Samples.Ej(Samples.Receipt1, Samples.Receipt2);
            // Changing one quantity in receipt 2 leaves its stored hash unchanged, so only that
            // receipt fails the check.
            var text = Samples.Enc.GetString(bytes).Replace("LAPTE 2 x 6.00", "LAPTE 3 x 6.00");
            var je = Write("changed.JE", Samples.Enc.GetBytes(text));
            form = Ui.Start();
            Ui.Call(form, "LoadFile", je, null);
            Assert.StartsWith("Wrong hash on receipt 2!", Ui.Status(form));
            Assert.Equal(Color.Pink, Ui.Get<ToolStripStatusLabel>(form, "tsInfo").BackColor);
            var rtb = (RichTextBox)Tab("tpEJ_F").Controls[0];
            // Selects the first character of the file's tenth line, found by splitting on carriage
            // returns and dropping the leading line feed. That text must carry the pink mark.
            rtb.Select(rtb.Text.IndexOf(text.Split('\r')[9].Trim('\n')), 1);
            Assert.Equal(Color.Pink, rtb.SelectionBackColor);
        }

        [Fact]
        public void OpenEJ_WithoutHashes_SaysSo() {
            // This is journal text with no hash lines at all.
            var je = Write("nohash.JE", Samples.Enc.GetBytes("JE de la Z rap N 0001\r\nSC TEST SRL\r\n"));
            form = Ui.Start();
            Ui.Call(form, "LoadFile", je, null);
            Assert.Equal("No hash found in file content!", Ui.Status(form));
        }

        [Fact]
        public void OpenTxt_ShowsItWithNonFiscal() {
            var txt = Write("all.txt", Samples.Enc.GetBytes("BON NEFISCAL\r\nSUME INTRODUSE 100.00\r\n"));
            form = Ui.Start();
            // Service mode is entered so the non-fiscal tab exists for the .txt file to open in.
            Ui.Call(form, "SwitchMode", false);
            Ui.Call(form, "LoadFile", txt, null);
            Assert.Equal(Tab("tpEJ_NF"), Ui.Get<TabControl>(form, "tab").SelectedTab);
            Assert.StartsWith("BON NEFISCAL", Ui.View(Tab("tpEJ_NF")));
        }

        [Fact]
        public void DroppedFile_OpensAsOpenDoes() {
            var je = Write("dropped.JE", Samples.Ej(Samples.Receipt1));
            form = Ui.Start();
            var data = new DataObject(DataFormats.FileDrop, new[] { je });
            // The form's drop handler is called directly with a FileDrop payload holding one path,
            // which must open as butOpenFile would.
            Ui.Call(form, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Contains("PAINE 1 x 4.50", Ui.View(Tab("tpEJ_F")));
            Assert.EndsWith("receipts: 1.", Ui.Status(form));
        }

        [Fact]
        public void SaveAsTxt_WritesEachRecordWithItsFields() {
            var bin = Write("dump.bin", Samples.Fm());
            var txt = Path.Combine(dir, "structure.txt");
            form = Ui.Start();
            Ui.Call(form, "SwitchMode", false);
            Ui.Call(form, "LoadFile", bin, null);
            // With tp1 selected, butSave writes the structure view as text.
            Ui.Get<TabControl>(form, "tab").SelectedTab = Tab("tp1");
            Ui.Answer(Ui.FileName(txt));
            Ui.Get<ToolStripButton>(form, "butSave").PerformClick();
            var lines = File.ReadAllLines(txt, Samples.Enc);
            // Records come out as a name line followed by "field:  value" lines, and identifier
            // fields are left out.
            Assert.Equal("Production", lines[0]);
            Assert.Contains("Serial number prefix:  EL", lines);
            Assert.Contains("Z report", lines);
            Assert.Contains("Daily turnover VAT group A:  10.00", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("Identificator"));
            Assert.Contains("Save successful.", Ui.Status(form));
        }

        [Fact]
        public void Logo_InTheGrid_BigOnDoubleClick_AndOnTheReport() {
            var bin = Write("dump.bin", Samples.Fm());
            form = Ui.Start();
            Ui.Call(form, "SwitchMode", false);
            Ui.Call(form, "LoadFile", bin, null);
            var grid = (DataGridView)Tab("tp1").Controls[0];
            var row = grid.Rows.Cast<DataGridViewRow>().First(r => ((DumpItem)r.DataBoundItem).ItemName == Dump.LOGO);
            // Column 2 holds the decoded bitmap while its formatted value is empty, so the cell
            // shows the image with no text.
            var logo = (Bitmap)row.Cells[2].Value;
            Assert.Equal(new Size(40, 32), logo.Size);
            Assert.IsType<TextAndImageColumn>(grid.Columns[2]);
            Assert.Equal("", row.Cells[2].FormattedValue);

            Size shown = Size.Empty;
            // The handler records the size of the picture in the FormBmp window and closes it. 320
            // × 256 is the 40 × 32 logo at eight times.
            Ui.Answer(f => f is FormBmp && Close(f, ref shown));
            Ui.Get<TabControl>(form, "tab").SelectedTab = Tab("tp1");
            grid.CurrentCell = row.Cells[2];
            // The grid's double-click handler is called directly on the logo cell, which is made
            // current first.
            Ui.Call(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(2, row.Index));
            Assert.Equal(new Size(320, 256), shown);

            Assert.Contains(" 4000123456", ((RichTextBox)Tab("tp2").Controls[0]).Lines.Last(l => l.Length > 0));
        }

        static bool Close(Form f, ref Size shown) {
            shown = Ui.All(f).OfType<PictureBox>().First().Image.Size;
            f.Close();
            return true;
        }

        [Fact]
        public void Modes_SwitchTabsAndReadXml_LinksSwitchFields() {
            form = Ui.Start();
            var tabs = Ui.Get<TabControl>(form, "tab").TabPages;
            // A new form starts in user mode, with no structure tab and no XML button.
            Assert.False(tabs.Contains(Tab("tp1")));
            Assert.False(Ui.Get<ToolStripButton>(form, "butReadXML").Visible);
            Ui.Get<ToolStripMenuItem>(form, "serivceModeToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "tp1", "tp2", "tpEJ_F", "tpEJ_NF" }, tabs.Cast<TabPage>().Select(t => t.Name));
            Assert.True(Ui.Get<ToolStripButton>(form, "butReadXML").Visible);
            Ui.Get<ToolStripMenuItem>(form, "userModeToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "tp2", "tpEJ_F" }, tabs.Cast<TabPage>().Select(t => t.Name));

            // The link type menu swaps between the TCP boxes and the serial port list.
            Ui.Get<ToolStripMenuItem>(form, "tCPToolStripMenuItem").PerformClick();
            Assert.True(Ui.Get<ToolStripTextBox>(form, "tbIp").Visible);
            Assert.False(Ui.Get<ToolStripComboBox>(form, "cbPort").Visible);
            Assert.Equal("TCP", Ui.Get<ToolStripDropDownButton>(form, "cbCommType").Text);
            Ui.Get<ToolStripMenuItem>(form, "serialPortToolStripMenuItem").PerformClick();
            Assert.False(Ui.Get<ToolStripTextBox>(form, "tbIp").Visible);
            Assert.True(Ui.Get<ToolStripComboBox>(form, "cbPort").Visible);
        }
    }
}
