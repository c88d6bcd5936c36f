/*
 * Checks, against the charts shipped beside the test binaries, how charts are grouped by name, how
 * the filter narrows, matches and swaps them, and how a chart control's sizing box and width
 * choose the picture file. Shown applies the same predicate as UpdateRanges without building
 * controls, and the expected names and orders depend on the shipped set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Preflop_Mage.Tests
{
    /// <summary>
    /// The shipped charts as MainForm reads, filters and shows them.
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a freshly read list and
        /// its own configs.
        /// </summary>
        private readonly List<RangeData> ranges = MainForm.ReadRanges(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ranges"));

        private List<string> Shown(Filter filter)
        {
            return ranges.Where(r => filter.CheckAgainst(r.name, true)).Select(r => r.name).ToList();
        }

        [Fact]
        public void ShippedChartsAreReadOnePerName()
        {
            // Six distinct names show that several files with one name make a single chart, listed
            // in file-name order.
            Assert.Equal(new[] { "BB-BTN 3bet", "BB-CO-BTN SQZ", "BTN-BB 4bet", "BTN-CO 3bet", "CO-SB 4bet", "SB-CO 3bet" },
                ranges.Select(r => r.name));
            RangeData twoSizings = ranges[0];
            Assert.Equal("Cash100bb", twoSizings.tree);
            // 3b-11 comes before 3b-9 because names sort as text, character by character.
            Assert.Equal(new[] { "or-2.5 3b-11", "or-2.5 3b-9" }, twoSizings.configs.Select(c => c.ToString()));
            // A chart starts with its first config active.
            Assert.Same(twoSizings.configs[0], twoSizings.activeConfig);
        }

        [Fact]
        public void HeroAndSpotNarrowTheList()
        {
            // An empty filter passes all six charts, yet IsValid rejects it.
            Assert.Equal(6, Shown(new Filter()).Count);
            Assert.Equal(new[] { "BB-BTN 3bet" }, Shown(new Filter() { hero = "BB", spot = "3bet" }));
            Assert.False(new Filter().IsValid(ranges));
        }

        [Fact]
        public void PositionKeepsTheHeroInOrOutOfPosition()
        {
            // IP and OOP split the six charts into two sets of three, leaving none out.
            Assert.Equal(new[] { "BTN-BB 4bet", "BTN-CO 3bet", "CO-SB 4bet" }, Shown(new Filter() { relativePosition = "IP" }));
            Assert.Equal(new[] { "BB-BTN 3bet", "BB-CO-BTN SQZ", "SB-CO 3bet" }, Shown(new Filter() { relativePosition = "OOP" }));
            // A chart with no villain, such as an open raise, has no relative position.
            Assert.True(new Filter() { relativePosition = "IP" }.CheckAgainst("CO RFI", true));
        }

        [Fact]
        public void ExactVillainsMatchOneForOne()
        {
            var filter = new Filter() { villains = new List<string> { "BTN" } };
            // Without exact, a chart passes when BTN is among its villains, so the CO and BTN
            // squeeze shows too.
            Assert.Equal(new[] { "BB-BTN 3bet", "BB-CO-BTN SQZ" }, Shown(filter));

            filter.exact = true;
            // With exact, only a chart whose villains are exactly the list passes.
            Assert.Equal(new[] { "BB-BTN 3bet" }, Shown(filter));

            filter.villains = new List<string> { "CO", "BTN" };
            Assert.Equal(new[] { "BB-CO-BTN SQZ" }, Shown(filter));
        }

        [Fact]
        public void SwapIsTakenOnlyWhenValid()
        {
            var filter = new Filter() { hero = "BB", villains = new List<string> { "BTN" } };
            Filter swapped = filter.GetDuplicate();
            swapped.SwapFilter();

            Assert.Equal("BTN", swapped.hero);
            Assert.Equal(new[] { "BB" }, swapped.villains);
            // The duplicate is independent: swapping it leaves the original's villains unchanged.
            Assert.Equal(new[] { "BTN" }, filter.villains);
            Assert.True(swapped.IsValid(ranges));

            filter.spot = "3bet";
            swapped = filter.GetDuplicate();
            swapped.SwapFilter();
            // The shipped charts hold BTN against BB only as a 4bet, and the swapped 3bet filter
            // is rejected.
            Assert.False(swapped.IsValid(ranges));
        }

        [Fact]
        public void SwapTakesTheNearestVillainInActionOrder()
        {
            var filter = new Filter() { hero = "BB", villains = new List<string> { "CO", "BTN" } };
            filter.SwapFilter();
            Assert.Equal("CO", filter.hero);
            // The old hero takes the chosen villain's slot, so the rest of the list keeps its
            // order.
            Assert.Equal(new[] { "BB", "BTN" }, filter.villains);

            filter = new Filter() { hero = "UTG", villains = new List<string> { "CO", "BTN" } };
            filter.SwapFilter();
            Assert.Equal("BTN", filter.hero);
            Assert.Equal(new[] { "CO", "UTG" }, filter.villains);
        }

        [Fact]
        public void SizingBoxLoadsTheMatchingPicture()
        {
            RangeItem item = ranges[0].CreateControl(300, false);
            // The sizing box is found by its Tag, the name of the parameter it sets.
            ComboBox sizing = item.DynamicFilters.Controls.OfType<ComboBox>().Single(c => (string)c.Tag == "3bet");
            // Items are that parameter's values across the configs, in config order.
            Assert.Equal(new object[] { "11", "9" }, sizing.Items.Cast<object>());

            sizing.SelectedItem = "9";
            // Choosing a value loads the picture of the matching config from the subfolder it was
            // read from.
            Assert.EndsWith(Path.Combine("520s-min", "vsRFI", "BB-BTN 3bet or-2.5 3b-9.png"), item.RangePicture.ImageLocation);
            Assert.Same(ranges[0].configs[1], item.GetSelectedParams());

            // A partial set of parameters is enough to select the config that holds it.
            item.SetParams(NodeParams.FromString("3b-11"));
            Assert.EndsWith("BB-BTN 3bet or-2.5 3b-11.png", item.RangePicture.ImageLocation);
            Assert.Same(ranges[0].configs[0], item.GetSelectedParams());
        }

        [Fact]
        public void WideChartLoadsTheLargePictures()
        {
            RangeItem item = ranges[0].CreateControl(600, true);
            item.SetParams(NodeParams.FromString("3b-9"));

            Assert.EndsWith(Path.Combine("1040s-max", "vsRFI", "BB-BTN 3bet or-2.5 3b-9.png"), item.RangePicture.ImageLocation);
            // The wide chart loads the 1040s-max copy at its full 1040-pixel width.
            Assert.Equal(1040, item.RangePicture.Image.Width);
        }
    }
}
