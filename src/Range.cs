/*
 * Models preflop ranges and the parameter sets encoded in range image file names, and builds the
 * UI tile that shows one such image. NodeParams turns the space-separated "short-value" tokens of
 * a file name into Parameter pairs and back. Range keeps a 13x13 grid of hand weights with
 * arithmetic, a text code and combo-weighted statistics, and relies on RangeToImageConverter to
 * map cells to hand labels. RangeData holds the NodeParams configurations of one range. Its
 * CreateControl builds a RangeItem whose combo boxes switch between those configurations and
 * reload the picture on each change.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public class NodeParams
    {
        /// <summary>
        /// These are parallel arrays: the short token at index k pairs with the long name at the
        /// same index in paramsLong, and both conversions translate through that index.
        /// </summary>
        public static string[] paramsShort = new string[]
        {
            "or",
            "3b",
            "4b",
            "5bp",
            "tp",
            "sqz"
        };
        public static string[] paramsLong = new string[]
        {
            "RFI",
            "3bet",
            "4bet",
            "5bettor",
            "",
            "SQZ"
        };
        /// <summary>
        /// Pairs are kept in the order of the tokens they came from, and ToString writes them back
        /// in that order.
        /// </summary>
        public List<Parameter> parameters;
        public string path;
        public NodeParams()
        {
            parameters = new List<Parameter>();
        }
        /// <summary>
        /// Skips the first two space-separated tokens of the file name and parses each remaining
        /// "short-value" token. For example, "A B or-2.5 3b-9.png" gives RFI=2.5 and 3bet=9. A
        /// token with an unknown prefix, or with no hyphen, makes the index lookup throw, and any
        /// text after a second hyphen is dropped.
        /// </summary>
        public NodeParams(string path)
        {
            parameters = new List<Parameter>();
            this.path = path;
            foreach(string pars in System.IO.Path.GetFileNameWithoutExtension(path).Split(' ').ToList().Skip(2))
            {
                string name = paramsLong[paramsShort.ToList().IndexOf(pars.Split('-')[0])];
                string value = pars.Split('-')[1];
                parameters.Add(new Parameter(name, value));
            }
        }
        /// <summary>
        /// Parses the same way as the path constructor, but over the whole string, with nothing
        /// skipped and no path set. It reverses ToString, so "or-2.5 3b-9" round-trips.
        /// </summary>
        public static NodeParams FromString(string input)
        {
            NodeParams _params = new NodeParams();

            foreach (string pars in input.Split(' ').ToList())
            {
                string name = paramsLong[paramsShort.ToList().IndexOf(pars.Split('-')[0])];
                string value = pars.Split('-')[1];
                _params.parameters.Add(new Parameter(name, value));
            }

            return _params;
        }
        /// <summary>
        /// This is a subset test. It returns true when every pair of the argument, matched through
        /// Parameter.Equals, also occurs here, regardless of order. An argument with no parameters
        /// always matches, and extra pairs here are ignored.
        /// </summary>
        public bool Compare(NodeParams _params)
        {
            foreach (Parameter pair in _params.parameters)
            {
                if (!parameters.Contains(pair))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Maps each long name back to its short token, so the empty long name becomes "tp". The
        /// trailing space is trimmed, and an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string output = "";
            foreach (var pair in parameters)
            {
                output += paramsShort[paramsLong.ToList().IndexOf(pair.Name)] + "-" + pair.Value + " ";
            }
            return output.Trim();
        }
    }

    /// <summary>
    /// A name/value pair compared by value, so List.Contains and Find can match newly built
    /// instances.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Parameter))
                return false;

            Parameter pair = (Parameter)obj;
            return Name == pair.Name && Value == pair.Value;
        }

        /// <summary>
        /// Equal pairs give equal products, so hashing agrees with Equals. A null Name or Value
        /// throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() * Value.GetHashCode();
        }

        public override string ToString()
        {
            return Name + "-" + Value;
        }
    }

    /// <summary>
    /// Weights for the 13x13 grid of starting-hand classes, with cell labels supplied by
    /// RangeToImageConverter. GetCombos multiplies each weight by its class's combo count, so a
    /// weight of 1 counts every combo of that class.
    /// </summary>
    public class Range
    {
        public Color color;
        public float[,] hands;

        public Range(Color color)
        {
            this.color = color;
            hands = new float[13, 13];
        }
        /// <summary>
        /// Enter a comma separated list of hands with [ :weight] behind them
        /// </summary>
        public Range(Color color, string code)
        {
            this.color = color;
            hands = new float[13, 13];
            foreach (string item in code.Split(','))
            {
                string[] bits = item.Split(':');
                float weight = 1;
                // Without a suffix the weight is 1. If parsing fails, TryParse sets weight to 0,
                // so a malformed ":x" suffix stores 0 for that hand.
                if (bits.Length == 2) float.TryParse(bits[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out weight);
                string shand = bits[0];
                // Entries shorter than 2 or longer than 3 characters are skipped, including the
                // single empty entry produced by an empty code.
                if (shand.Length >= 2 && shand.Length <= 3)
                {
                    // A two-character non-pair such as "AK" sets both its 's' and 'o' cells. A
                    // pair like "QQ", or an explicit "AKs" or "AKo", sets one cell.
                    if (shand.Length == 2 && shand[0] != shand[1])
                    {
                        Int2D coords1 = RangeToImageConverter.CoordsFromString(shand + "s");
                        hands[coords1.x, coords1.y] = weight;

                        Int2D coords2 = RangeToImageConverter.CoordsFromString(shand + "o");
                        hands[coords2.x, coords2.y] = weight;
                    }
                    else
                    {
                        Int2D coords = RangeToImageConverter.CoordsFromString(shand);
                        hands[coords.x, coords.y] = weight;
                    }
                }
            }
        }
        /// <summary>
        /// Copies all 169 weights into the new range's own array and keeps the same color, so later
        /// edits to either range leave the other unchanged.
        /// </summary>
        public Range Clone()
        {
            Range clone = new Range(color);
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    clone.hands[j, i] = hands[j, i];
                }
            }

            return clone;
        }
        public static Range UnitRange(Color color)
        {
            Range range = new Range(color);
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    range.hands[j, i] = 1;
                }
            }

            return range;
        }

        /// <summary>
        /// Turns each weight into its cell's share of the total: weight × class combos /
        /// GetCombos(). With only AA at 1 and AKs at 1, the total is 6 + 4 = 10, so AA becomes 0.6
        /// and AKs 0.4, and the cells then sum to 1. The total is computed once before the loop, so
        /// cells already rewritten don't change it, and an empty range becomes all zeros.
        /// </summary>
        public void ConvertToRelativeWeights()
        {
            float combos = GetCombos();
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    float hand_combos = 0;

                    string shand = RangeToImageConverter.HandFromCoords(j, i);
                    if (shand.Length == 2)
                    {
                        hand_combos = 6;
                    }
                    else
                    {
                        if (shand[shand.Length - 1] == 's')
                            hand_combos = 4;
                        if (shand[shand.Length - 1] == 'o')
                            hand_combos = 12;
                    }

                    hands[j, i] = (combos == 0) ? 0 : hands[j, i] * hand_combos / combos;
                }
            }
        }
        /// <summary>
        /// Adds each cell [i,j] with i &lt; j into its mirror [j,i], multiplied by 3, then zeroes
        /// it. The factor 3 is 12/4, the combo ratio of an 'o' class to an 's' class. For example,
        /// [j,i] = 0.5 and [i,j] = 1 give 3.5. The diagonal is untouched, and a second call adds
        /// nothing because the source cells are already 0.
        /// </summary>
        public void Merge()
        {
            for (int i = 0; i < 13; i++)
            {
                for (int j = i + 1; j < 13; j++)
                {
                    hands[j, i] += hands[i, j] * 3;
                    hands[i, j] = 0;
                }
            }
        }
        /// <summary>
        /// Scales the grid so the largest weight becomes 1, so weights 0.5 and 0.25 become 1 and
        /// 0.5. An all-zero grid gets a divider of 0 and stays zero.
        /// </summary>
        public void Normalize()
        {
            float max = hands[0, 0];

            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    if (hands[j, i] > max)
                        max = hands[j, i];
                }
            }

            float divider = (max != 0) ? 1 / max : 0;
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    hands[j, i] *= divider;
                }
            }
        }
        /// <summary>
        /// Adds cell by cell with no clamping, so weights can exceed 1. The argument's color is
        /// ignored.
        /// </summary>
        public void Add(Range r)
        {
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    hands[j, i] += r.hands[j, i];
                }
            }
        }
        /// <summary>
        /// Subtracts cell by cell with no clamping, so weights can go negative.
        /// </summary>
        public void Subtract(Range r)
        {
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    hands[j, i] -= r.hands[j, i];
                }
            }
        }
        /// <summary>
        /// Math.Round rounds halves to even by default, so 0.125 at 2 decimals gives 0.12. Decimals
        /// outside 0 to 15 throw.
        /// </summary>
        public void Round(int decimals)
        {
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    hands[j, i] = (float)System.Math.Round(hands[j, i], decimals);
                }
            }
        }
        /// <summary>
        /// Writes each non-zero cell as "hand:weight", joined by commas in loop order. A decimal
        /// comma from the current culture becomes a dot, so the string constructor, which parses
        /// with the invariant culture, can read the code back. An empty grid gives an empty string.
        /// </summary>
        public string GetCode()
        {
            string code = "";
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    if (hands[j, i] != 0)
                    {
                        code += RangeToImageConverter.HandFromCoords(j, i) + ":" + hands[j, i].ToString().Replace(',', '.') + ",";
                    }
                }
            }
            // Removes the trailing comma left by the last entry.
            if (code.Length > 0)
                code = code.Substring(0, code.Length - 1);

            return code;
        }
        /// <summary>
        /// Counts weighted combos: each cell adds its weight × 6 for a two-character pair label, ×
        /// 4 for 's' and × 12 for 'o'. For example, AA at 1 plus AKo at 0.5 gives 6 + 6 = 12.
        /// </summary>
        public float GetCombos()
        {
            float combos = 0;
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    string shand = RangeToImageConverter.HandFromCoords(j, i);
                    if (shand.Length == 2)
                    {
                        combos += hands[j, i] * 6f;
                    }
                    else
                    {
                        if (shand[shand.Length - 1] == 's')
                            combos += hands[j, i] * 4f;
                        if (shand[shand.Length - 1] == 'o')
                            combos += hands[j, i] * 12f;
                    }
                }
            }
            return combos;
        }
        /// <summary>
        /// Returns the combo count of the class at [i,j] under the same 6/4/12 rule, or 0 for a
        /// label that fits none of them. Callers pass the indices in the same order they use to
        /// read hands.
        /// </summary>
        public float GetCombosMultiplier(int i, int j)
        {
            int combos = 0;
            string shand = RangeToImageConverter.HandFromCoords(i, j);
            if (shand.Length == 2)
            {
                combos += 6;
            }
            else
            {
                if (shand[shand.Length - 1] == 's')
                    combos += 4;
                if (shand[shand.Length - 1] == 'o')
                    combos += 12;
            }
            return combos;
        }
        /// <summary>
        /// Returns the share of weighted combos in row or column index. The crossing cell is
        /// visited once, so it counts once. An empty range returns 0 instead of dividing by zero.
        /// </summary>
        public float GetHandRatio(int index)
        {
            float ratio = 0;
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    if(i == index || j == index)
                    {
                        ratio += hands[i, j] * GetCombosMultiplier(i, j);
                    }
                }
            }
            if (GetCombos() == 0)
                return 0;

            return ratio / GetCombos();
        }
        /// <summary>
        /// Returns the share of weighted combos in the 25 cells whose two indices are both 0 to 4.
        /// An empty range returns 0.
        /// </summary>
        public float GetBroadwayRatio(int index)
        {
            float ratio = 0;
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    if (i <= 4 && j <= 4)
                    {
                        ratio += hands[i, j] * GetCombosMultiplier(i, j);
                    }
                }
            }
            if (GetCombos() == 0)
                return 0;

            return ratio / GetCombos();
        }
        /// <summary>
        /// Returns the share of weighted combos in the cells [j,i] with j &gt; i, the cells Merge
        /// adds into. The diagonal and the cells Merge zeroes are not counted.
        /// </summary>
        public float GetSuitedRatio(int index)
        {
            float ratio = 0;
            for (int i = 0; i < 13; i++)
            {
                for (int j = i + 1; j < 13; j++)
                {
                    ratio += hands[j, i] * GetCombosMultiplier(j, i);
                }
            }
            if (GetCombos() == 0)
                return 0;

            return ratio / GetCombos();
        }
    }
    /// <summary>
    /// Holds one named range together with its NodeParams configurations and the configuration
    /// currently chosen.
    /// </summary>
    public class RangeData
    {
        public string name;
        public string tree;
        public List<NodeParams> configs;
        public NodeParams activeConfig;

        public RangeData(string name, string tree, List<NodeParams> configs)
        {
            this.name = name;
            this.tree = tree;
            this.configs = configs;
            // First() throws on an empty list, so at least one configuration is required.
            activeConfig = configs.First();
        }

        /// <summary>
        /// Creates one combo box per distinct parameter name across all configurations, each
        /// listing every distinct value once, and selects the first value seen. Existing boxes are
        /// found by comparing their Tag with the parameter name.
        /// </summary>
        public void GenerateDynamicFilters(RangeItem rangeItem, bool hq)
        {
            foreach (NodeParams _params in configs)
            {
                foreach (Parameter _param in _params.parameters)
                {
                    ComboBox comboBoxDynamic = rangeItem.DynamicFilters.Controls.OfType<ComboBox>().ToList().Find(x => x.Tag.ToString() == _param.Name);

                    if (comboBoxDynamic == null)
                    {
                        comboBoxDynamic = MainForm.CreateComboBox(_param.Name);
                        comboBoxDynamic.Anchor = AnchorStyles.None;
                        comboBoxDynamic.Margin = new Padding(0, 0, 0, 7);


                        comboBoxDynamic.Items.Add(_param.Value);
                        // The initial selection is made before the handler below is attached, so
                        // it does not trigger a picture load.
                        comboBoxDynamic.SelectedItem = _param.Value;

                        Label label_dynamicFilters = new Label()
                        {
                            ForeColor = MainForm.userSettings.colorTheme.fontColor,
                            Tag = comboBoxDynamic.Tag,
                            AutoSize = true,
                            Anchor = AnchorStyles.None,
                            Text = SizingScheme.ConvertNameToDisplayName(comboBoxDynamic.Tag.ToString()),
                            Font = new Font(MainForm.fonts.Families[0], 11F),
                            TextAlign = ContentAlignment.BottomRight
                        };

                        // Each new control is moved to index 0, so the newest box comes first in
                        // the right-to-left flow and its label comes right after it. As a result,
                        // every label appears to the left of its box.
                        rangeItem.DynamicFilters.Controls.Add(label_dynamicFilters);
                        rangeItem.DynamicFilters.Controls.SetChildIndex(label_dynamicFilters, 0);
                        rangeItem.DynamicFilters.Controls.Add(comboBoxDynamic);
                        rangeItem.DynamicFilters.Controls.SetChildIndex(comboBoxDynamic, 0);

                        // Each handler keeps its own _param, because C# gives a foreach variable a
                        // fresh copy per iteration.
                        comboBoxDynamic.SelectedIndexChanged += (a, b) =>
                        {
                            NodeParams activeConfig = rangeItem.GetSelectedParams();
                            // When the current selections match no configuration, every box is set
                            // to the values of the first configuration that contains the newly
                            // chosen pair. Each assignment raises that box's own
                            // SelectedIndexChanged. If no configuration contains the pair, Find
                            // returns null and the loop throws.
                            if (activeConfig == null)
                            {
                                Parameter param = new Parameter(_param.Name, comboBoxDynamic.SelectedItem.ToString());
                                foreach (Parameter nodeParam in rangeItem.data.configs.Find(x => x.parameters.Contains(param)).parameters)
                                {
                                    rangeItem.DynamicFilters.Controls.OfType<ComboBox>().ToList().Find(x => x.Tag.ToString() == nodeParam.Name).SelectedItem = nodeParam.Value;
                                }
                            }
                            else
                            {
                                // A matched configuration loads its image. In hq mode, "520s-min"
                                // in the simplified path is replaced with "1040s-max".
                                string path = MainForm.PathToSimple(activeConfig.path);
                                if (!hq)
                                    rangeItem.RangePicture.Load(path);
                                else
                                    rangeItem.RangePicture.Load(path.Replace("520s-min", "1040s-max"));
                            }
                        };
                    }
                    else
                    {
                        // For an existing box, only values not yet listed are added, which keeps
                        // the list free of duplicates.
                        if (!comboBoxDynamic.Items.Contains(_param.Value))
                            comboBoxDynamic.Items.Add(_param.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the tile from the first configuration: a title row holding the file name and
        /// filter panel, above the stretched range picture, with a height of width + 36. The
        /// filters are filled last.
        /// </summary>
        public RangeItem CreateControl(int width, bool hq)
        {
            string file = hq ? configs.First().path.Replace("520s-min", "1040s-max") : configs.First().path;

            PictureBox rangePicture = new PictureBox()
            {
                Name = "pictureBox_Range",
                Dock = DockStyle.Fill,
                SizeMode = PictureBoxSizeMode.StretchImage
            };

            Panel title = new Panel()
            {
                Height = 15
            };
            Label title_fileName = new Label
            {
                ForeColor = MainForm.userSettings.colorTheme.fontColor,
                Name = "label_RangeName",
                Text = Path.GetFileNameWithoutExtension(file).Split(' ')[0] + " " + Path.GetFileNameWithoutExtension(file).Split(' ')[1],
                AutoSize = true,
                Dock = DockStyle.Left,
                TextAlign = ContentAlignment.BottomLeft
            };
            title_fileName.Font = new Font(MainForm.fonts.Families[0], 12F);

            FlowLayoutPanel flowLayout_contextFilters = new FlowLayoutPanel()
            {
                Name = "flowLayout_ContextFilters",
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Right,
                Width = 450
            };

            file = MainForm.PathToSimple(file);
            System.Drawing.Bitmap image = MainForm.LoadBinaryImage(file, 520);
            // The tree is the fourth segment from the end of the path, so root/T/x/y/file.png
            // gives T.
            string tree = file.Split(Path.DirectorySeparatorChar)[file.Split(Path.DirectorySeparatorChar).Length - 4];
            string param = Path.GetFileNameWithoutExtension(file);
            string[] pars = param.Split(' ');



            // Tokens after the first two feed the sizing scheme. If there are none, an empty list
            // is used.
            SizingScheme scheme = pars.Length > 2 ? new SizingScheme(pars.Skip(2).ToList()) : new SizingScheme(new List<string>());

            // The loaded bitmap is copied into a new Bitmap for the picture box.
            rangePicture.Image = new Bitmap(image);
            title.Controls.Add(flowLayout_contextFilters);
            title.Controls.Add(title_fileName);
            title.Dock = DockStyle.Fill;

            RangeItem item = new RangeItem()
            {
                BackColor = MainForm.userSettings.colorTheme.panelColorLight,
                Title = title_fileName,
                DynamicFilters = flowLayout_contextFilters,
                RangePicture = rangePicture,
                Tree = tree,
                Width = width,
                Height = width + 36,
                Path = Path.GetDirectoryName(file),
                data = this
            };
            item.SizingSchemes.Add(scheme);

            item.Controls.Add(title, 0, 0);
            item.Controls.Add(rangePicture, 0, 1);

            // Filters are generated only after the item exists, because their handlers read the
            // item's data, filter panel and picture.
            GenerateDynamicFilters(item, hq);

            title_fileName.BringToFront();
            
            return item;
        }
    }
}
