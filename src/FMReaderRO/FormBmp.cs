/*
 * Shows a small bitmap enlarged eight times in a fixed tool window. SetBmp draws the picture into
 * a new bitmap with nearest-neighbour sampling, so each source pixel becomes a sharp 8 x 8 block,
 * then fits the window around it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FMReaderRO {
    /// <summary>
    /// Shows the logo enlarged.
    /// </summary>
    public class FormBmp : Form {
        const int Zoom = 8;
        readonly PictureBox pb = new PictureBox();

        public FormBmp() {
            Text = "Logo";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            pb.Dock = DockStyle.Fill;
            pb.BackColor = Color.White;
            Controls.Add(pb);
        }

        public void SetBmp(Bitmap bmp) {
            var big = new Bitmap(bmp.Width * Zoom, bmp.Height * Zoom);
            using (var g = Graphics.FromImage(big)) {
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                // With nearest-neighbour scaling, the half-pixel offset keeps every block a full
                // eight pixels; otherwise the top row and left column come out half a block short.
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(bmp, 0, 0, big.Width, big.Height);
            }
            pb.Image = big;
            // A 40 x 32 logo gives a 320 x 256 image and a 340 x 276 client area, which leaves a
            // 10-pixel white margin around the centred picture.
            ClientSize = new Size(big.Width + 20, big.Height + 20);
            pb.SizeMode = PictureBoxSizeMode.CenterImage;
        }
    }
}
