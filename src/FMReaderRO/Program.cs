using System;
using System.Text;
using System.Windows.Forms;

namespace FMReaderRO {
    static class Program {
        /// <summary>
        /// The line break of EJ files and of the messages.
        /// </summary>
        public const string NL = "\r\n";
        /// <summary>
        /// The code page of EJ, .MF and report files.
        /// </summary>
        public static readonly Encoding Enc = Encoding.GetEncoding(1250);

        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Translator.LoadTranslation(Ro.Translation);
            Application.Run(new FormMain(args));
        }
    }
}
