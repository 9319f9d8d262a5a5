/*
 * Shows a progress window with two labels and a bar, either blocking through ShowDialog or without
 * blocking through ShowModeless. Once the window is on screen, a background thread polls the
 * static Step and FormMain.loading every 50 ms and passes each bar and label update to the
 * window's thread with Invoke. When loading turns false, that thread closes and disposes the
 * window. Closing the window by any route sets loading to false and resets Step, which also ends
 * the polling loop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace FMReaderRO
{
	public class ProgressForm : Form
	{
		private IContainer components;

		private Label label;
        private ProgressBar pb;
        private Label label2;

        /// <summary>
        /// Holds -1 until a ShowF call passes a maximum above -1, and a later call with -1 keeps
        /// that earlier value.
        /// </summary>
        private int Max = -1;

		public ProgressForm()
		{
            Control.CheckForIllegalCrossThreadCalls = false;
			// Started once the window is on screen: Mono cannot hide a window that is still being
			// shown.
			this.Shown += new EventHandler(this.ProgressForm_Shown);
			this.InitializeComponent();
            this.TopMost = true;
		}

        private string Msg { get; set; }

        private string Msg2 { get; set; }

        public void ShowF(string text)
        {
            ShowF(text, "");
        }

        public void ShowF(string text, string text2)
        {
            ShowF(text, text2, -1);
        }

        public void ShowF(string text, string text2, int maximum)
		{
            // A maximum of -1 means the total is unknown and Shown switches the bar to marquee.
            if (maximum > -1)
            {
                Max = maximum;
                pb.Maximum = Max;
            }
            Msg = text;
            Msg2 = text2;
            label.Text = Msg;
            label2.Text = Msg2;
			// Set only by ShowModeless; otherwise ShowDialog blocks the caller until the window
			// closes.
			if (modeless)
			{
				base.Show();
				return;
			}
			base.ShowDialog();
		}

		private bool modeless;

		/// <summary>
		/// Shows the window on the caller's thread without blocking it. FormMain uses this under
		/// Mono, whose windows on two threads share one X connection and can lock each other up.
		/// </summary>
		public void ShowModeless(string text, string text2, int maximum)
		{
			modeless = true;
			ShowF(text, text2, maximum);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ProgressForm_Shown(object sender, EventArgs e)
		{
			// Translation runs here, after the labels already hold the caller's text, so that text
			// is translated too.
			if (Properties.Settings.Default.Translate)
			{
				this.TranslateChildren();
				this.Text = Translator.TranslateText(this.Text);
			}
			Thread thread = new Thread(delegate()
			{
				// Mono runs a window's calls only on the window's own thread, so this thread
				// hands its work to that thread with Invoke; a window that FormMain has already
				// closed ends it.
				try
				{
				this.Invoke((MethodInvoker)delegate
				{
                if (Max == -1)
                {
                    pb.Maximum = 1000;
                    pb.Style = ProgressBarStyle.Marquee;
                }
                else
                {
                    pb.Maximum = Max;
                    pb.Style = ProgressBarStyle.Blocks;
                }
				// Starts the bar at 1 so it is visibly non-empty; with a Maximum of 0, Math.Min
				// gives 0 and keeps the value in range.
				pb.Value = Math.Min(1, pb.Maximum);
				});
				while (true)
				{
					this.Invoke((MethodInvoker)base.Refresh);
					if (!FormMain.loading)
					{
						break;
					}
                    this.Invoke((MethodInvoker)delegate
                    {
                    // In marquee mode Maximum is 1000, so a Step of 1000 or more sets the value to
                    // 0 instead of going past the end.
                    if (Max == -1 && Step >= 1000)
                    {
                        pb.Value = 0;
                    }
                    else
                    {
                        pb.Value = Step;
                    }

                    if (!string.IsNullOrEmpty(Msg2))
                    {
                        // For example, Msg2 "Files" with Step 42 shows "Files 42".
                        label2.Text = Msg2 + " " + Step.ToString();
                    }
                    });
                    Thread.Sleep(50);
				}
				
				// Close raises FormClosing, which resets Step to 0.
				this.Invoke((MethodInvoker)this.Close);
				try
				{
                    this.Invoke((MethodInvoker)this.Dispose);
				}
				catch
				{
				}
				}
				catch (InvalidOperationException)
				{
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Shared by every instance and written from other threads; volatile makes each poll read
		/// the current value.
		/// </summary>
		public static volatile int Step;

		private void InitializeComponent()
		{
			this.label = new Label();
            this.pb = new ProgressBar();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label.Location = new Point(12, 15);
            this.label.Name = "label";
            this.label.Size = new Size(45, 16);
            this.label.TabIndex = 2;
            this.label.Text = "label1";
            // 
            // pb
            // 
            this.pb.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pb.Location = new Point(12, 44);
            this.pb.MarqueeAnimationSpeed = 1000;
            this.pb.Maximum = 1000;
            this.pb.Name = "pb";
            this.pb.Size = new Size(420, 23);
            this.pb.Step = 1;
            this.pb.Style = ProgressBarStyle.Marquee;
            this.pb.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new Point(150, 15);
            this.label2.Name = "label2";
            this.label2.Size = new Size(282, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "label2";
            this.label2.TextAlign = ContentAlignment.TopRight;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 79);
            this.Controls.Add(this.pb);
            this.Controls.Add(this.label);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please wait...";
            this.FormClosing += new FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.Validated += new EventHandler(this.ProgressForm_Validated);
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A window closed by the user also stops the loop, because the thread checks this flag
			// on each pass.
			FormMain.loading = false;
            Step = 0;
		}

		private void ProgressForm_Validated(object sender, EventArgs e)
		{
            this.TopMost = true;
			base.Invalidate();
		}
	}
}
