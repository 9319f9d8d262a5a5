/*
 * Drives the program's windows from a test: Start opens FormMain and starts a 50 ms WinForms timer
 * whose Tick answers the first visible dialog with the handler at the head of a queue that Answer
 * fills. A handler returns false when the dialog is not its kind, so it stays queued and is tried
 * again on a later tick; with no match, the language dialog gets English and message boxes are
 * counted and closed. Pump keeps messages flowing so the timer and dialogs can run. Since the
 * queue, timer and counters are static, tests in the assembly run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FMReaderRO;
using FMReaderRO.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FMReaderRO.Tests {
    /// <summary>
    /// Drives the program's windows as a user does: it answers the dialogs that open, in turn,
    /// from a timer that runs while the dialogs pump messages.
    /// </summary>
    static class Ui {
        static readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
        static System.Windows.Forms.Timer timer;
        static bool translationLoaded;
        static bool languageAsked;
        public static int MessageBoxes;

        /// <summary>
        /// Opens the main window as Program does, answering the language dialog with English
        /// unless a queued answer takes it.
        /// </summary>
        public static FormMain Start(params string[] args) {
            // The translation is loaded once per test process.
            if (!translationLoaded) {
                Translator.LoadTranslation(Ro.Translation);
                translationLoaded = true;
            }
            // Drops the previous test's timer so that only one Tick answers dialogs.
            timer?.Dispose();
            timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) => Tick();
            timer.Start();
            MessageBoxes = 0;
            languageAsked = false;
            Settings.Default.Translate = false;
            // Sets the row width the layouts use back to 35 for each test.
            Dump.SymbolsPerRow = 35;
            var f = new FormMain(args);
            f.path = TempDir();
            f.Show();
            // Waits until the language dialog has been seen and has closed; after 10 seconds it
            // returns anyway.
            Pump(() => languageAsked && !Application.OpenForms.OfType<FormLanguage>().Any(), 10000);
            return f;
        }

        /// <summary>
        /// Queues answers for the next dialogs, in the order they open.
        /// </summary>
        public static void Answer(params Func<Form, bool>[] handlers) {
            foreach (var h in handlers) {
                answers.Enqueue(h);
            }
        }

        public static int Pending { get { return answers.Count; } }

        static void Tick() {
            // Works on a copy, since answering may close forms and change OpenForms.
            foreach (var f in Application.OpenForms.Cast<Form>().ToList()) {
                if (!f.Visible || f is FormMain || f is ProgressForm) {
                    continue;
                }
                languageAsked |= f is FormLanguage;
                // Only the head of the queue is tried, so answers must be queued in the order the
                // dialogs open.
                if (answers.Count > 0 && answers.Peek()(f)) {
                    answers.Dequeue();
                } else if (f is FormLanguage) {
                    ((FormLanguage)f).butEnglish.PerformClick();
                } else if (f.GetType().Name == "MessageBoxForm") {
                    MessageBoxes++;
                    f.Close();
                }
                // Handles at most one dialog per tick; a dialog no rule matched is tried again on
                // the next tick.
                return;
            }
        }

        public static void Pump(Func<bool> done, int timeoutMs = 20000) {
            var sw = Stopwatch.StartNew();
            // Returns without error on timeout, so callers must check the state they were waiting
            // for.
            while (!done() && sw.ElapsedMilliseconds < timeoutMs) {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A file dialog: types the full path as the file name and presses Save or Open.
        /// </summary>
        public static Func<Form, bool> FileName(string path) {
            return f => {
                // The name box is the first control whose exact type is ComboBox with DropDown
                // style; until it exists the answer stays queued.
                var name = All(f).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null) {
                    return false;
                }
                name.Text = path;
                Click(f, "Save", "Open");
                return true;
            };
        }

        /// <summary>
        /// A dialog of type T: acts on it, then presses OK.
        /// </summary>
        public static Func<Form, bool> On<T>(Action<T> act) where T : Form {
            return f => {
                if (!(f is T)) {
                    return false;
                }
                act((T)f);
                Click(f, "OK");
                return true;
            };
        }

        /// <summary>
        /// The folder dialog, which opens on the folder that the program chose.
        /// </summary>
        public static Func<Form, bool> FolderOk = f => {
            // The folder dialog is recognized by containing a TreeView.
            if (!All(f).OfType<TreeView>().Any()) {
                return false;
            }
            Click(f, "OK");
            return true;
        };

        static void Click(Form f, params string[] texts) {
            // Throws if no button has one of the texts.
            All(f).OfType<Button>().First(b => texts.Contains(b.Text)).PerformClick();
        }

        /// <summary>
        /// Depth-first, each control before its children.
        /// </summary>
        public static IEnumerable<Control> All(Control c) {
            foreach (Control child in c.Controls) {
                yield return child;
                foreach (var d in All(child)) {
                    yield return d;
                }
            }
        }

        public static T Find<T>(Form f, string name) where T : Control {
            // Searches child controls recursively; throws if no control has that name.
            return (T)f.Controls.Find(name, true)[0];
        }

        public static T Get<T>(object o, string field) {
            // Reads instance fields, public or not; a missing field makes GetValue fail on null.
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args) {
            try {
                // Takes the first method with that name and parameter count, so overloads with the
                // same count cannot be told apart.
                return o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                    .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);
            } catch (TargetInvocationException ex) {
                // Throws the invoked method's own exception so tests see its type, though its
                // stack trace is reset here.
                throw ex.InnerException;
            }
        }

        public static string Status(FormMain f) {
            return Get<ToolStripStatusLabel>(f, "tsInfo").Text;
        }

        public static string View(TabPage tp) {
            // Expects the tab page's first control to be the RichTextBox.
            return ((RichTextBox)tp.Controls[0]).Text;
        }

        public static string TempDir() {
            // A new folder for each call, named by a GUID of 32 hex digits; nothing here deletes
            // it.
            var dir = Path.Combine(Path.GetTempPath(), "fmreader-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
