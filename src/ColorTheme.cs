/*
 * Abstract set of public theme colors; every field keeps its default value until a subclass such
 * as DarkTheme assigns it.
 */
using System.Drawing;

namespace Preflop_Mage {
    public abstract class ColorTheme {
        public Color fontColor;
        public Color panelColorLight;
        public Color panelColorDark;
        public Color highlightColorLight;
        public Color highlightColorDark;
        public Color comboBoxColor;
        public Color panelHighlightColor;
        public Color linkLabelColor;
    }
}
