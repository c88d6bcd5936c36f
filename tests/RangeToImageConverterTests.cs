/*
 * Draws ranges into a chart bitmap and reads them back, checking that weights survive the round
 * trip to within one pixel, that a colour outside the converter's palette is not drawn, and how
 * GetUniqueHands splits two ranges into hands only in the first, hands only in the second, and
 * hands in both.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace Preflop_Mage.Tests
{
    public class RangeToImageConverterTests
    {
        static readonly Color Red = Color.FromArgb(255, 237, 28, 36);
        static readonly Color Green = Color.FromArgb(255, 0, 128, 0);

        [Fact]
        public void DrawnChartReadsBackItsWeights()
        {
            var converter = new RangeToImageConverter();
            var raise = new Range(Red, "AA,KK:0.5,AKs:0.25,72o:0.75");
            // KK and AKs are split between the two ranges, so those cells hold two colours.
            var call = new Range(Green, "KK:0.5,AKs:0.5,QJo:1");
            Bitmap chart = converter.RangeToImageConvert(new List<Range> { raise, call }, 520, 9);

            List<Range> read = converter.ImageToRangeConvert(chart, null, 39);

            foreach (Range drawn in new[] { raise, call })
            {
                // Read ranges are matched by colour, not by list order.
                Range back = read.Find(r => r.color == drawn.color);
                for (int x = 0; x < 13; x++)
                    for (int y = 0; y < 13; y++)
                        // Within one pixel of the 39 that a cell is wide.
                        Assert.True(System.Math.Abs(drawn.hands[x, y] - back.hands[x, y]) < 1f / 39,
                            RangeToImageConverter.HandFromCoords(x, y) + ": " + drawn.hands[x, y] + " read as " + back.hands[x, y]);
            }
        }

        [Fact]
        public void RangeOutsideThePaletteIsLeftOut()
        {
            var shade = new Range(Color.FromArgb(255, 1, 2, 3), "AA");
            Bitmap chart = new RangeToImageConverter().RangeToImageConvert(new List<Range> { new Range(Red, "KK"), shade }, 520, 0);

            // The red KK is drawn in exactly its colour, while the pixel at 5,5 stays fully
            // transparent because the off-palette range is skipped.
            Assert.Equal(Red.ToArgb(), chart.GetPixel(45, 45).ToArgb());
            Assert.Equal(0, chart.GetPixel(5, 5).A);
        }

        [Fact]
        public void UniqueHandsSplitHeroOnlyVillainOnlyAndShared()
        {
            var hero = new Range(Green, "AA,KK");
            var villain = new Range(Green, "KK,QQ");

            // The list holds hero-only hands first, then villain-only hands in red, then the
            // shared ones.
            List<Range> unique = RangeToImageConverter.GetUniqueHands(hero, villain, false);

            Assert.Equal("AA:1", unique[0].GetCode());
            Assert.Equal(Red, unique[1].color);
            Assert.Equal("QQ:1", unique[1].GetCode());
            Assert.Equal(1, unique[2].hands[1, 1]);
            Assert.Equal(0, unique[2].hands[0, 0]);
            Assert.Equal(0, unique[2].hands[2, 2]);
        }
    }
}
