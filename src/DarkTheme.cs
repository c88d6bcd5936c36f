/*
 * Concrete theme that assigns every ColorTheme field in its constructor, pairing WhiteSmoke text
 * and link labels with dark gray panels.
 */
using System.Drawing;

namespace Preflop_Mage {
    public class DarkTheme : ColorTheme {
        public DarkTheme() {
            this.fontColor = Color.WhiteSmoke;
            this.panelColorLight = Color.FromArgb(255, 43, 43, 43);
            // The dark panel shade (23) is below the light one (43), and the panel highlight (27)
            // sits just above the dark shade.
            this.panelColorDark = Color.FromArgb(255, 23, 23, 23);
            this.highlightColorLight = Color.FromArgb(255, 63, 193, 201);
            this.highlightColorDark = Color.FromArgb(255, 218, 0, 55);
            this.comboBoxColor = Color.FromArgb(255, 43, 43, 43);
            this.panelHighlightColor = Color.FromArgb(255, 27, 27, 27);
            this.linkLabelColor = Color.WhiteSmoke;
        }
    }
}
