/*
 * A TableLayoutPanel with two rows, the first fixed at 36 pixels, that keeps lists of range images
 * and sizing schemes and links its combo-box filters to node parameters. GetSelectedParams builds
 * criteria from each ComboBox's Tag and selection, then looks up the matching config in data.
 * SetParams goes the other way, selecting values in the filters whose Tag matches a parameter
 * name. DynamicFilters and data must be assigned before either method is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public class RangeItem : TableLayoutPanel
    {
        public RangeData data;
        public Label Title { set; get; }
        public FlowLayoutPanel DynamicFilters { set; get; }
        public PictureBox RangePicture { set; get; }
        public string Tree { set; get; }
        public List<SizingScheme> SizingSchemes { set; get; }

        public List<RangeImage> RangeImages{ set; get; }

        public string Path { get; set; }

        public RangeItem()
        {
            this.RowCount = 2;
            this.ColumnCount = 1;
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, 36.0f));
            this.RangeImages = new List<RangeImage>();
            this.SizingSchemes = new List<SizingScheme>();
        }


        public NodeParams GetSelectedParams()
        {
            NodeParams criteria = new NodeParams();
            foreach (var item in DynamicFilters.Controls.OfType<ComboBox>())
            {
                // Each ComboBox needs a Tag and a selected item before this runs.
                string key = item.Tag.ToString();
                string value = item.SelectedItem.ToString();
                criteria.parameters.Add(new Parameter(key, value));
            }
            // Returns null when no config in data compares equal to the criteria.
            return data.configs.Find(x => x.Compare(criteria));
        }

        public void SetParams(NodeParams _params)
        {

            foreach(var param in _params.parameters)
            {
                var filter = DynamicFilters.Controls.OfType<ComboBox>().ToList().Find(x => x.Tag.ToString() == param.Name);
                // Parameters with no ComboBox of matching Tag are skipped.
                if (filter != null)
                {
                    filter.SelectedItem = param.Value;
                }
            }




        }

    }

}
