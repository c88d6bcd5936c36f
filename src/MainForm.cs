using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public class MainForm : Form
    {
        public static PrivateFontCollection fonts = new PrivateFontCollection();
        public static UserSettings userSettings = new UserSettings();
        /// <summary>
        /// Order of preflop action.
        /// </summary>
        public static List<string> positionsOrder = new List<string> { "UTG", "HJ", "CO", "BTN", "SB", "BB" };
        /// <summary>
        /// Most in position first.
        /// </summary>
        public static List<string> relativePositionsOrder = new List<string> { "BTN", "CO", "HJ", "UTG", "BB", "SB" };
        public static string version = "1.0.0";

        static MainForm()
        {
            fonts.AddFontFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DejaVuSans.ttf"));
        }

        public MainForm()
        {
            Text = "Preflop Mage";
            Size = new Size(1000, 750);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = userSettings.colorTheme.panelColorDark;
            ForeColor = userSettings.colorTheme.fontColor;
            Font = new Font(fonts.Families[0], 10F);
        }

        public static void Log(string text)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }

        public static ComboBox CreateComboBox(string tag)
        {
            return new ComboBox()
            {
                Tag = tag,
                DropDownStyle = ComboBoxStyle.DropDownList,
                FlatStyle = FlatStyle.Flat,
                BackColor = userSettings.colorTheme.comboBoxColor,
                ForeColor = userSettings.colorTheme.fontColor,
                Font = new Font(fonts.Families[0], 10F),
                Width = 80
            };
        }

        /// <summary>
        /// The path with either slash written as this platform's separator.
        /// </summary>
        public static string PathToSimple(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Reads the file's bytes, so the file isn't kept locked, into a size×size bitmap.
        /// </summary>
        public static Bitmap LoadBinaryImage(string path, int size)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image, size, size);
            }
        }
    }
}
