/*
 * Graphics extensions that draw or fill a circle given its center and radius.
 */
using System.Drawing;

namespace Preflop_Mage {
    public static class ExtensionMethods {
        public static void DrawCircle(this Graphics g, Pen pen, float centerX, float centerY, float radius) {
            // The bounding square starts one radius up and left of the center and is two radii
            // wide; center (10,10), radius 4 gives a square at (6,6) of size 8.
            g.DrawEllipse(pen, centerX - radius, centerY - radius, radius + radius, radius + radius);
        }

        public static void FillCircle(this Graphics g, Brush brush, float centerX, float centerY, float radius) {
            g.FillEllipse(brush, centerX - radius, centerY - radius, radius + radius, radius + radius);
        }
    }
}
