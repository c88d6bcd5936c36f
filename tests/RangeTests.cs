/*
 * Exercises Range, a 13-by-13 grid of weights with a colour: reading and writing its text code,
 * cloning, combo counts, cell-by-cell arithmetic, merging, scaling, rounding and ratios. The
 * assertions show the layout: index 0 is the ace and 12 the deuce, pairs sit on the diagonal,
 * suited hands have the larger first index and offsuit the larger second, as AKs at [1,0] and AKo
 * at [0,1].
 */
using System.Drawing;
using Xunit;

namespace Preflop_Mage.Tests
{
    public class RangeTests
    {
        static readonly Color Green = Color.FromArgb(255, 0, 128, 0);

        [Fact]
        public void CodeParsesAndWritesBack()
        {
            // AK with no suffix sets both the suited and the offsuit cell; an entry with a bad
            // weight or an unknown hand is dropped without an exception.
            var range = new Range(Green, "AK:0.5,QQ,T9s:0.25,72o:bad,ABCD");

            Assert.Equal(0.5f, range.hands[1, 0]);
            Assert.Equal(0.5f, range.hands[0, 1]);
            Assert.Equal(1f, range.hands[2, 2]);
            Assert.Equal(0f, range.hands[7, 12]);
            // The code lists suited before offsuit, writes :1 for full weight and leaves out zero
            // cells; reading it back gives the same code.
            Assert.Equal("AKs:0.5,AKo:0.5,QQ:1,T9s:0.25", range.GetCode());
            Assert.Equal(range.GetCode(), new Range(Green, range.GetCode()).GetCode());
            Assert.Equal("", new Range(Green).GetCode());
        }

        [Fact]
        public void CloneIsIndependent()
        {
            var range = new Range(Green, "AA");
            Range clone = range.Clone();
            clone.hands[0, 0] = 0;

            Assert.Equal(1f, range.hands[0, 0]);
            Assert.Equal(Green, clone.color);
        }

        [Fact]
        public void CombosCountSixFourAndTwelve()
        {
            // A full range counts all 1326 two-card combos.
            Assert.Equal(1326f, Range.UnitRange(Green).GetCombos());
            // Pairs count 6 combos, suited hands 4 and offsuit 12, each times its weight: 0.5 × 6
            // + 4 + 0.25 × 12 = 10.
            Assert.Equal(3f + 4f + 12f * 0.25f, new Range(Green, "AA:0.5,AKs,AKo:0.25").GetCombos());
        }

        [Fact]
        public void AddAndSubtractWorkCellByCell()
        {
            var range = new Range(Green, "AA:0.5,KK");
            range.Add(new Range(Green, "AA:0.25,QQ"));
            Assert.Equal("AA:0.75,KK:1,QQ:1", range.GetCode());

            range.Subtract(new Range(Green, "AA,KK"));
            // Subtract keeps negative weights, as AA 0.75 - 1 = -0.25, while KK falls to 0 and
            // leaves the code.
            Assert.Equal("AA:-0.25,QQ:1", range.GetCode());
        }

        [Fact]
        public void MergeFoldsOffsuitIntoSuitedAtThreeTimes()
        {
            var range = new Range(Green, "AKs:0.5,AKo:0.5,AA");
            range.Merge();

            // AKs becomes 0.5 + 3 × 0.5 = 2 and AKo is cleared; a pair keeps its weight.
            Assert.Equal("AA:1,AKs:2", range.GetCode());
        }

        [Fact]
        public void NormalizeScalesLargestToOne()
        {
            var range = new Range(Green, "AA:0.5,KK:0.25");
            range.Normalize();
            // AA at 0.5 is the largest, so every weight doubles; an empty range stays empty.
            Assert.Equal("AA:1,KK:0.5", range.GetCode());

            var empty = new Range(Green);
            empty.Normalize();
            Assert.Equal("", empty.GetCode());
        }

        [Fact]
        public void RoundKeepsTheGivenDecimals()
        {
            var range = new Range(Green, "AA:0.333,KK:0.6666");
            range.Round(1);

            // At one decimal, 0.333 rounds to 0.3 and 0.6666 to 0.7.
            Assert.Equal("AA:0.3,KK:0.7", range.GetCode());
        }

        [Fact]
        public void RelativeWeightsAreSharesOfAllCombos()
        {
            var range = new Range(Green, "AA,AKs");
            range.ConvertToRelativeWeights();
            // AA's 6 combos and AKs's 4 make 10, so the weights become 6 / 10 = 0.6 and 4 / 10 =
            // 0.4.
            Assert.Equal(0.6f, range.hands[0, 0], 4);
            Assert.Equal(0.4f, range.hands[1, 0], 4);

            var empty = new Range(Green);
            empty.ConvertToRelativeWeights();
            Assert.Equal(0f, empty.GetCombos());
        }

        [Fact]
        public void RatiosAreSharesOfCombos()
        {
            // AA 6, AKs 4, 72o 12 combos: 22 in all.
            var range = new Range(Green, "AA,AKs,72o");

            // AA and AKs, the two hands with an ace, make 10 of the 22 combos; only AKs is suited,
            // 4 of 22; an offsuit cell counts 12; an empty range gives 0.
            Assert.Equal(10f / 22, range.GetHandRatio(0), 4);
            Assert.Equal(10f / 22, range.GetBroadwayRatio(0), 4);
            Assert.Equal(4f / 22, range.GetSuitedRatio(0), 4);
            Assert.Equal(12f, range.GetCombosMultiplier(7, 12));
            Assert.Equal(0f, new Range(Green).GetHandRatio(0));
        }
    }
}
