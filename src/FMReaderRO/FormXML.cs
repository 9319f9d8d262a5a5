/*
 * A modal dialog for picking a year and month, both defaulting to the current ones. ShowF
 * translates the labels when the Translate setting is on, shows the dialog and turns the choice
 * into the first and last second of that month. It returns null when the dialog is cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FMReaderRO.Properties;

namespace FMReaderRO {
    /// <summary>
    /// Asks for the month whose XML reports are read.
    /// </summary>
    public class FormXML : Form {
        readonly Label lblFor = new Label { Text = "For Month" };
        readonly Label lblYear = new Label { Text = "Year" };
        readonly Label lblMonth = new Label { Text = "Month" };
        /// <summary>
        /// The year is limited to 2000 to 2099.
        /// </summary>
        readonly NumericUpDown nudYear = new NumericUpDown { Name = "nudYear", Minimum = 2000, Maximum = 2099 };
        readonly NumericUpDown nudMonth = new NumericUpDown { Name = "nudMonth", Minimum = 1, Maximum = 12 };
        readonly Button butOK = new Button { Name = "butOK", Text = "OK", DialogResult = DialogResult.OK };
        readonly Button butCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public FormXML() {
            Text = "Read XML";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(250, 130);
            lblFor.SetBounds(15, 10, 200, 20);
            lblYear.SetBounds(15, 38, 60, 20);
            lblMonth.SetBounds(15, 66, 60, 20);
            nudYear.SetBounds(90, 36, 80, 22);
            nudMonth.SetBounds(90, 64, 80, 22);
            butOK.SetBounds(70, 96, 80, 26);
            butCancel.SetBounds(155, 96, 80, 26);
            Controls.AddRange(new Control[] { lblFor, lblYear, lblMonth, nudYear, nudMonth, butOK, butCancel });
            AcceptButton = butOK;
            CancelButton = butCancel;
            // The bounds are already set, so a current year outside 2000 to 2099 would make
            // NumericUpDown throw ArgumentOutOfRangeException here.
            nudYear.Value = DateTime.Now.Year;
            nudMonth.Value = DateTime.Now.Month;
        }

        /// <summary>
        /// Gives the first and the last second of the chosen month, or null when cancelled.
        /// </summary>
        public DateTime[] ShowF() {
            if (Settings.Default.Translate) {
                this.TranslateChildren();
            }
            if (ShowDialog() != DialogResult.OK) {
                return null;
            }
            // The boxes hold decimal values and are cast to int; their limits keep the month
            // between 1 and 12.
            var first = new DateTime((int)nudYear.Value, (int)nudMonth.Value, 1, 0, 0, 0);
            // Going to the first of the next month and subtracting one second gives the month's
            // last day at 23:59:59 for any month length. For month 12 it rolls over to January 1
            // of the next year, so the end is December 31 at 23:59:59.
            return new DateTime[] { first, first.AddMonths(1).AddSeconds(-1) };
        }
    }
}
