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

        private LicenseManager licenseManager = new LicenseManager();
        private Label label_license;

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

            label_license = new Label()
            {
                Dock = DockStyle.Bottom,
                Height = 54,
                Padding = new Padding(6, 3, 6, 3),
                BackColor = userSettings.colorTheme.panelColorLight
            };
            Controls.Add(label_license);

            licenseManager.LicenseConfirmed += LicenseConfirmed;
            licenseManager.NameUpdated += (s, e) => label_license.Text = licenseManager.GetInfoString();
            licenseManager.LicenseUpdated += (s, e) => label_license.Text = licenseManager.GetInfoString();
            Shown += (s, e) => licenseManager.CheckLicense();
        }

        private void LicenseConfirmed(object sender, EventArgs e)
        {
            if (licenseManager.State == "Error")
            {
                Log(licenseManager.error);
                MessageBox.Show("Could not check your license. Please try again later.");
                Application.Exit();
                return;
            }

            label_license.Text = licenseManager.GetInfoString();
            if (licenseManager.username == "X")
                licenseManager.UpdateName(NamePrompt.ShowDialog("Please enter your name:", "Welcome"));

            if (licenseManager.status == "Free" || licenseManager.status == "Expired")
            {
                string text = "Your license: " + licenseManager.status + "\nYour ID: " + licenseManager.deviceID.Substring(0, 12) +
                    "\nActivate checks your license again.";
                if (ActivateLicensePrompt.ShowDialog(text, "Activate license"))
                    licenseManager.CheckLicense(update: true);
            }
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
