/*
 * Owner-drawn tooltip of fixed size. The Popup handler forces the width and height given to the
 * constructor, and the Draw handler paints a WhiteSmoke box with a one-pixel black border and
 * black text in MainForm's first loaded font family.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Preflop_Mage {
    public class CustomToolTip : ToolTip {
        public int width, height;

        public CustomToolTip(int width, int height) {
            this.OwnerDraw = true;
            this.Popup += this.OnPopup;
            this.Draw += this.OnDraw;
            this.width = width;
            this.height = height;
        }

        private void OnPopup(object sender, PopupEventArgs e) {
            e.ToolTipSize = new Size(width, height);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e) {
            var g = e.Graphics;
            var brush = new SolidBrush(Color.WhiteSmoke);
            var pen = new Pen(Brushes.Black, 1);
            // MainForm.fonts must already hold at least one family, because Families[0] is read on
            // every paint.
            var font = new Font(MainForm.fonts.Families[0], 10);

            g.FillRectangle(brush, e.Bounds);
            // Width and height shrink by one so the right and bottom border lines fall inside the
            // bounds.
            g.DrawRectangle(pen, new Rectangle(e.Bounds.X,
                e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
            // Text starts 6 pixels in from the corner and is neither wrapped nor clipped.
            g.DrawString(e.ToolTipText, font, Brushes.Black, new PointF(e.Bounds.X + 6, e.Bounds.Y + 6));
            brush.Dispose();
            pen.Dispose();
            font.Dispose();
        }
    }
}
