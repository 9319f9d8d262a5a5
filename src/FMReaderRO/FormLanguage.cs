/*
 * A start-up dialog that asks for English or Romanian. Either button stores the choice in the user
 * setting Translate and closes the dialog with OK, and Enter picks English. Closing the window any
 * other way leaves Translate as it was and the result is not OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FMReaderRO.Properties;

namespace FMReaderRO {
    /// <summary>
    /// Asks for the language at start: Romanian turns the translation on, English off.
    /// </summary>
    public class FormLanguage : Form {
        public Button butEnglish = new Button();
        public Button butRomanian = new Button();

        public FormLanguage() {
            Text = "Language / Limba";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 60);
            butEnglish.Text = "English";
            butEnglish.SetBounds(15, 15, 110, 30);
            butEnglish.Click += (s, e) => Choose(false);
            butRomanian.Text = "Română";
            butRomanian.SetBounds(135, 15, 110, 30);
            butRomanian.Click += (s, e) => Choose(true);
            Controls.Add(butEnglish);
            Controls.Add(butRomanian);
            AcceptButton = butEnglish;
        }

        void Choose(bool romanian) {
            Settings.Default.Translate = romanian;
            // When the form is shown with ShowDialog, setting DialogResult closes it and returns
            // this value.
            DialogResult = DialogResult.OK;
        }
    }
}
