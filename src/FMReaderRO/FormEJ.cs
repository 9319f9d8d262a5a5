/*
 * A modal dialog that turns the user's choice of EJ range into the EJ read command string. The
 * constructor lays out three radio buttons (by date, by Z report, full), a receipt-type list and
 * two pairs of range inputs. ShowRange keeps only the pair that fits the checked button visible.
 * ShowF fills and optionally translates the list, shows the dialog and builds the command from the
 * controls' final state. It also sets ReceiptType, which is meaningful only after ShowF has
 * returned a non-empty command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FMReaderRO.Properties;

namespace FMReaderRO {
    /// <summary>
    /// Asks what part of the EJ to read and gives the device's EJ read command,
    /// |JE;T;K;FROM;TO.
    /// </summary>
    public class FormEJ : Form {
        /// <summary>
        /// The member order matches the order of the items that ShowF puts in cbType, and the cast
        /// from SelectedIndex relies on it.
        /// </summary>
        public enum RecType { Fiscal, NonFiscal, FiscalAndNonFiscal }

        public RecType ReceiptType { get; private set; }

        readonly RadioButton rbDate = new RadioButton { Name = "rbDate", Text = "By Date", Checked = true };
        readonly RadioButton rbZ = new RadioButton { Name = "rbZ", Text = "By Z report" };
        readonly RadioButton rbFull = new RadioButton { Name = "rbFull", Text = "Full EJ content" };
        readonly Label lblFrom = new Label { Text = "From" };
        readonly Label lblTo = new Label { Text = "To" };
        readonly DateTimePicker dtFrom = new DateTimePicker { Name = "dtFrom", Format = DateTimePickerFormat.Short };
        readonly DateTimePicker dtTo = new DateTimePicker { Name = "dtTo", Format = DateTimePickerFormat.Short };
        readonly NumericUpDown nudFrom = new NumericUpDown { Name = "nudFrom", Minimum = 1, Maximum = 9999, Value = 1 };
        readonly NumericUpDown nudTo = new NumericUpDown { Name = "nudTo", Minimum = 1, Maximum = 9999, Value = 1 };
        readonly ComboBox cbType = new ComboBox { Name = "cbType", DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Button butOK = new Button { Name = "butOK", Text = "OK", DialogResult = DialogResult.OK };
        readonly Button butCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public FormEJ() {
            Text = "Read EJ";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(330, 190);
            rbDate.SetBounds(15, 10, 140, 22);
            rbZ.SetBounds(15, 34, 140, 22);
            rbFull.SetBounds(15, 58, 140, 22);
            cbType.SetBounds(165, 10, 150, 22);
            lblFrom.SetBounds(15, 92, 50, 22);
            lblTo.SetBounds(15, 120, 50, 22);
            dtFrom.SetBounds(70, 90, 120, 22);
            dtTo.SetBounds(70, 118, 120, 22);
            // The number boxes share the date pickers' bounds; ShowRange makes sure only one pair
            // is visible at a time.
            nudFrom.SetBounds(70, 90, 120, 22);
            nudTo.SetBounds(70, 118, 120, 22);
            butOK.SetBounds(150, 152, 80, 26);
            butCancel.SetBounds(235, 152, 80, 26);
            Controls.AddRange(new Control[] { rbDate, rbZ, rbFull, cbType, lblFrom, lblTo, dtFrom, dtTo, nudFrom, nudTo, butOK, butCancel });
            AcceptButton = butOK;
            CancelButton = butCancel;
            rbDate.CheckedChanged += (s, e) => ShowRange();
            rbZ.CheckedChanged += (s, e) => ShowRange();
            rbFull.CheckedChanged += (s, e) => ShowRange();
            // Called once here so the form opens with the date pickers shown and the number boxes
            // hidden, matching rbDate being checked.
            ShowRange();
        }

        /// <summary>
        /// Each switch between radio buttons raises CheckedChanged on both the old and the new
        /// button. This is harmless because the method only reads the current Checked states.
        /// </summary>
        void ShowRange() {
            dtFrom.Visible = dtTo.Visible = rbDate.Checked;
            nudFrom.Visible = nudTo.Visible = rbZ.Checked;
            lblFrom.Visible = lblTo.Visible = !rbFull.Checked;
        }

        /// <summary>
        /// The receipt type can be chosen only in service mode; user mode reads fiscal receipts.
        /// Returns "" when cancelled.
        /// </summary>
        public string ShowF(bool userMode) {
            cbType.Items.AddRange(new object[] { "Fiscal", "Non-Fiscal", "Fiscal and Non-Fiscal" });
            if (Settings.Default.Translate) {
                this.TranslateChildren();
                for (int i = 0; i < cbType.Items.Count; i++) {
                    cbType.Items[i] = Translator.TranslateText(cbType.Items[i].ToString());
                }
            }
            cbType.SelectedIndex = 0;
            // In user mode the list is hidden but stays at index 0, so the command carries F and
            // ReceiptType is Fiscal.
            cbType.Visible = !userMode;
            if (ShowDialog() != DialogResult.OK) {
                return "";
            }
            ReceiptType = (RecType)cbType.SelectedIndex;
            // "FNA" is indexed by the list position: 0 gives F, 1 gives N and 2 gives A. For
            // example, "Non-Fiscal" starts the command with "|JE;N;".
            var cmd = "|JE;" + "FNA"[cbType.SelectedIndex] + ";";
            if (rbDate.Checked) {
                // Each date is written as two-digit day, month and year, with the century dropped;
                // the time part of the pickers is ignored.
                return cmd + "D;" + dtFrom.Value.ToString("ddMMyy") + ";" + dtTo.Value.ToString("ddMMyy");
            }
            if (rbZ.Checked) {
                // The values are formatted to four digits, which the 1 to 9999 range of the boxes
                // always allows. From 1 to 12 gives "|JE;F;Z;0001;0012".
                return cmd + "Z;" + ((int)nudFrom.Value).ToString("0000") + ";" + ((int)nudTo.Value).ToString("0000");
            }
            // Full content carries no range, for example "|JE;A;*".
            return cmd + "*";
        }
    }
}
