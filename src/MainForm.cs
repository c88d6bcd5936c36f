/*
 * Builds the main window: it reads every chart under the Ranges folder once, lays out a filter bar
 * on top, a scrolling chart list in the middle and a license line at the bottom, and rebuilds the
 * list whenever a filter control changes or a resize changes the chart width. Filter controls
 * write into one shared Filter object through callbacks and then call UpdateRanges, which
 * recreates a control for every chart that passes the filter. The license check starts only once
 * the window is shown; its events refresh the bottom label or, on error, end the application.
 * Static members hold the font, the theme and helpers that other code reaches through the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public class MainForm : Form
    {
        /// <summary>
        /// Families[0] is the one family the static constructor adds, and every font in the window
        /// is built from it.
        /// </summary>
        public static PrivateFontCollection fonts = new PrivateFontCollection();
        /// <summary>
        /// Controls copy the theme colours when they are created, so a later change to this object
        /// does not restyle existing controls.
        /// </summary>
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

        /// <summary>
        /// Read once in the constructor; UpdateRanges filters this list on every rebuild instead of
        /// reading files again.
        /// </summary>
        private List<RangeData> ranges;
        /// <summary>
        /// The boxes and checkbox change this object in place, but SwapFilter replaces it, so
        /// handlers read the field each time rather than keep a reference.
        /// </summary>
        private Filter filter = new Filter();
        private FlowLayoutPanel panel_filters;
        private FlowLayoutPanel panel_ranges;
        private ComboBox comboBox_hero;
        private ComboBox comboBox_villain;
        private CheckBox checkBox_exact;
        /// <summary>
        /// The width the current charts were built with; Resize compares against it so that only a
        /// real change of chart width causes a rebuild.
        /// </summary>
        private int rangeWidth;

        /// <summary>
        /// Runs before any member of the class is used, so the font is in place before the
        /// constructor or CreateComboBox reads Families[0].
        /// </summary>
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

            // Read before the filter boxes, because the Spot box takes its items from the chart
            // names.
            ranges = ReadRanges(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ranges"));
            // Added first with Dock Fill: WinForms docks the last-added control first, so the
            // later Top and Bottom panels take their edges and the list fills the rest.
            panel_ranges = new FlowLayoutPanel() { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(panel_ranges);

            panel_filters = new FlowLayoutPanel()
            {
                Dock = DockStyle.Top,
                Height = 40,
                Padding = new Padding(6),
                BackColor = userSettings.colorTheme.panelColorLight
            };
            // Each callback writes one field of the filter; a cleared box passes an empty string.
            comboBox_hero = AddFilterBox("Hero", positionsOrder, value => filter.hero = value);
            // A selection replaces the whole villain list with that one name, dropping any extra
            // villains a swap left there.
            comboBox_villain = AddFilterBox("Villain", positionsOrder,
                value => filter.villains = value == "" ? new List<string>() : new List<string> { value });
            // Spot items are the second space-separated token of each chart name, for example SQZ
            // from BB-CO-BTN SQZ; Distinct lists 3bet once although several charts carry it.
            AddFilterBox("Spot", ranges.Select(r => r.name.Split(' ')[1]).Distinct(), value => filter.spot = value);
            AddFilterBox("Position", new[] { "IP", "OOP" }, value => filter.relativePosition = value);

            checkBox_exact = new CheckBox() { Text = "Exact", AutoSize = true, Margin = new Padding(12, 3, 3, 3) };
            checkBox_exact.CheckedChanged += (s, e) =>
            {
                // The checkbox writes the filter and rebuilds the list itself, as the boxes do
                // through AddFilterBox.
                filter.exact = checkBox_exact.Checked;
                UpdateRanges();
            };
            Button button_swap = new Button() { Text = "Swap", FlatStyle = FlatStyle.Flat };
            button_swap.Click += (s, e) => SwapFilter();
            Button button_clear = new Button() { Text = "Clear", FlatStyle = FlatStyle.Flat };
            button_clear.Click += (s, e) => ClearFilter();
            CustomToolTip toolTip = new CustomToolTip(190, 30);
            toolTip.SetToolTip(button_swap, "Swap hero and villain");
            toolTip.SetToolTip(button_clear, "Clear the filter");
            // Added after the AddFilterBox calls, so these controls come last in the flowing bar.
            panel_filters.Controls.AddRange(new Control[] { checkBox_exact, button_swap, button_clear });
            Controls.Add(panel_filters);

            label_license = new Label()
            {
                Dock = DockStyle.Bottom,
                Height = 54,
                Padding = new Padding(6, 3, 6, 3),
                BackColor = userSettings.colorTheme.panelColorLight
            };
            Controls.Add(label_license);

            // Subscribed here, before Shown starts the check, so no result can arrive without a
            // handler.
            licenseManager.LicenseConfirmed += LicenseConfirmed;
            licenseManager.NameUpdated += (s, e) => label_license.Text = licenseManager.GetInfoString();
            licenseManager.LicenseUpdated += (s, e) => label_license.Text = licenseManager.GetInfoString();
            // The check starts only when the window is on screen, so its prompts open over a
            // visible window.
            Shown += (s, e) => licenseManager.CheckLicense();

            // The first build waits for Load rather than running in the constructor.
            Load += (s, e) => UpdateRanges();
            // Example with a 17-pixel scroll bar: list widths 1001 and 1002 both give a chart
            // width of 486, so that step causes no rebuild.
            Resize += (s, e) =>
            {
                if (RangeWidth() != rangeWidth)
                    UpdateRanges();
            };
        }

        /// <summary>
        /// One RangeData for each tree and name (the file name's first two tokens), with a NodeParams for each
        /// of its files under the tree's 520s-min folder.
        /// </summary>
        public static List<RangeData> ReadRanges(string root)
        {
            List<RangeData> ranges = new List<RangeData>();
            // Each subfolder of root is one tree; its folder name becomes the chart's tree, such
            // as Cash100bb in the tests.
            foreach (string tree in Directory.GetDirectories(root))
            {
                // Only the 520s-min copies are read, from every subfolder; sorting by file name,
                // not full path, orders charts by name across subfolders, so 3b-11 comes before
                // 3b-9 as text.
                var files = Directory.GetFiles(Path.Combine(tree, "520s-min"), "*.png", SearchOption.AllDirectories)
                    .OrderBy(file => Path.GetFileName(file));
                // Grouping on the first two tokens makes BB-BTN 3bet or-2.5 3b-9 and BB-BTN 3bet
                // or-2.5 3b-11 one chart with two configs; GroupBy keeps first-seen order, and the
                // same name in two trees gives two charts.
                foreach (var name in files.GroupBy(file => string.Join(" ", Path.GetFileNameWithoutExtension(file).Split(' ').Take(2))))
                    ranges.Add(new RangeData(name.Key, Path.GetFileName(tree), name.Select(file => new NodeParams(file)).ToList()));
            }
            return ranges;
        }

        /// <summary>
        /// The label and box are appended to the filter bar in call order, so the call order sets
        /// the bar's layout.
        /// </summary>
        private ComboBox AddFilterBox(string name, IEnumerable<string> items, Action<string> setFilter)
        {
            ComboBox comboBox = CreateComboBox(name);
            comboBox.Items.AddRange(items.ToArray());
            comboBox.SelectedIndexChanged += (s, e) =>
            {
                // SelectedItem is null after ClearFilter sets the index to -1, and that reaches
                // the filter as an empty string.
                setFilter(comboBox.SelectedItem as string ?? "");
                UpdateRanges();
            };
            panel_filters.Controls.Add(new Label() { Text = name, AutoSize = true, Margin = new Padding(12, 6, 3, 3) });
            panel_filters.Controls.Add(comboBox);
            return comboBox;
        }

        private void SwapFilter()
        {
            // The swap is tried on a copy, so a rejected swap leaves the filter and the boxes
            // untouched.
            Filter swapped = filter.GetDuplicate();
            swapped.SwapFilter();
            if (!swapped.IsValid(ranges))
                return;

            filter = swapped;
            // Each box whose selection changes raises its handler, which writes the value back
            // into the new filter and rebuilds the list; the villain box shows the last villain,
            // or nothing when the list is empty.
            comboBox_hero.SelectedItem = filter.hero;
            comboBox_villain.SelectedItem = filter.villains.LastOrDefault();
        }

        private void ClearFilter()
        {
            filter.Clear();
            // Each box that had a selection raises SelectedIndexChanged, writing an empty value
            // and rebuilding the list, so one clear can rebuild several times.
            foreach (ComboBox comboBox in panel_filters.Controls.OfType<ComboBox>())
                comboBox.SelectedIndex = -1;
            checkBox_exact.Checked = false;
        }

        /// <summary>
        /// Half the list's width, less the scroll bar and each chart's margins.
        /// </summary>
        private int RangeWidth()
        {
            // Example: a 1000-pixel list with a 17-pixel scroll bar gives (1000 - 17) / 2 - 6 =
            // 485 in integer division.
            return (panel_ranges.Width - SystemInformation.VerticalScrollBarWidth) / 2 - 6;
        }

        private void UpdateRanges()
        {
            // Stored first, so Resize compares against the width these charts are built with.
            rangeWidth = RangeWidth();
            // With layout suspended, the panel lays out once at ResumeLayout instead of once per
            // removed or added chart.
            panel_ranges.SuspendLayout();
            // Disposing a child also removes it from Controls, so always taking index 0 empties
            // the list and releases each old chart control.
            while (panel_ranges.Controls.Count > 0)
                panel_ranges.Controls[0].Dispose();
            foreach (RangeData data in ranges.Where(r => filter.CheckAgainst(r.name, true)))
                panel_ranges.Controls.Add(data.CreateControl(rangeWidth, rangeWidth > 520));
            panel_ranges.ResumeLayout();
        }

        private void LicenseConfirmed(object sender, EventArgs e)
        {
            // A failed check is logged and ends the application, so nothing below runs without a
            // result.
            if (licenseManager.State == "Error")
            {
                Log(licenseManager.error);
                MessageBox.Show("Could not check your license. Please try again later.");
                Application.Exit();
                return;
            }

            label_license.Text = licenseManager.GetInfoString();
            // X is the name a new device comes back with, as the license tests show; the entered
            // name goes to UpdateName, whose NameUpdated event refreshes the label.
            if (licenseManager.username == "X")
                licenseManager.UpdateName(NamePrompt.ShowDialog("Please enter your name:", "Welcome"));

            // Free and Expired licenses get the activation prompt showing the first 12 characters
            // of the device ID; accepting checks again with update set, which the tests see
            // raising LicenseUpdated rather than LicenseConfirmed.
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
            // AppendAllText creates log.txt beside the executable on first use and adds one
            // timestamped line per call.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }

        public static ComboBox CreateComboBox(string tag)
        {
            // DropDownList allows only listed items, so SelectedItem is one of them or null; Tag
            // holds the given name, by which the chart tests find a sizing box.
            return new ComboBox()
            {
                Tag = tag,
                DropDownStyle = ComboBoxStyle.DropDownList,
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
            // For example a\b/c becomes a/b/c where the separator is a forward slash.
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Reads the file's bytes, so the file isn't kept locked, into a size×size bitmap.
        /// </summary>
        public static Bitmap LoadBinaryImage(string path, int size)
        {
            // A GDI+ image read from a stream needs that stream open while it lives, so it is
            // copied into a new Bitmap, stretched to size×size, before both are disposed.
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image, size, size);
            }
        }
    }
}
