/*
 * Covers reading sizing codes from chart file names into NodeParams, the subset rule behind
 * Compare, how SizingScheme keeps and orders known codes, and the circle helpers on Graphics.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Preflop_Mage.Tests
{
    public class SizingTests
    {
        [Fact]
        public void NodeParamsReadTheFileNameAndWriteShortCodes()
        {
            var node = new NodeParams("Ranges/6max/520s-min/vsRFI/BB-BTN 3bet or-2.5 3b-9.png");

            // Only the tokens after the chart name are read: or-2.5 becomes RFI 2.5 and 3b-9
            // becomes 3bet 9, and ToString writes the short codes back.
            Assert.Equal(new[] { new Parameter("RFI", "2.5"), new Parameter("3bet", "9") }, node.parameters);
            Assert.Equal("or-2.5 3b-9", node.ToString());
            Assert.Equal(node.parameters, NodeParams.FromString("or-2.5 3b-9").parameters);
        }

        [Fact]
        public void CompareIsASubsetTest()
        {
            NodeParams full = NodeParams.FromString("or-2.5 3b-9");

            // Compare holds when every parameter of the argument is also in this instance: an
            // empty set is in any set, but a longer set is never in a shorter one.
            Assert.True(full.Compare(NodeParams.FromString("3b-9")));
            Assert.True(full.Compare(new NodeParams()));
            Assert.False(full.Compare(NodeParams.FromString("3b-11")));
            Assert.False(NodeParams.FromString("3b-9").Compare(full));
        }

        [Fact]
        public void SizingSchemeKeepsKnownCodesInOrder()
        {
            var scheme = new SizingScheme(new List<string> { "sqz-12", "or-2.5", "xx-1", "3b-9", "or-3" });

            Assert.Equal("3", scheme.RFI);
            // The unknown code is dropped and the later or-3 replaces or-2.5, and ToString writes
            // or, 3b, sqz in that order whatever the input order.
            Assert.Equal("or-3 3b-9 sqz-12", scheme.ToString());
            Assert.Equal("RFI", SizingScheme.ConvertNameToDisplayName("or"));
            // Only or is renamed; other names pass through unchanged.
            Assert.Equal("3b", SizingScheme.ConvertNameToDisplayName("3b"));
        }

        [Fact]
        public void CirclesAreCentredOnTheGivenPoint()
        {
            using (var bitmap = new Bitmap(30, 30))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillCircle(Brushes.Red, 15, 15, 5);
                g.DrawCircle(Pens.Blue, 15, 15, 10);

                // The last argument is a radius: the fill of radius 5 does not reach 7 pixels
                // below the centre, and the outline of radius 10 passes through the point 10
                // pixels to the right.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(15, 15).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(15, 22).A);
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(25, 15).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(2, 2).A);
            }
        }
    }
}
