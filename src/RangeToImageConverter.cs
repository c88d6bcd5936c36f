using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Preflop_Mage
{
    //CLASS FOR CONVERTING RANGE TO IMAGE MATRIX
    public class RangeToImageConverter
    {
        //CONSTANT - ALL POSSIBLE VALUES
        const string values = "AKQJT98765432";

        private Color[] colorTiers = { Color.FromArgb(255, 102, 102, 102),
            Color.FromArgb(255, 0, 128, 0),
            Color.FromArgb(255, 109, 162, 192),
            Color.FromArgb(255, 255, 255, 0),
            Color.FromArgb(255, 230, 150, 122),
            Color.FromArgb(255, 237, 28, 36),
            Color.FromArgb(255, 128, 0, 255) };

        //METHOD FOR GETTING HANDS(12 FOR EXAMPLE) FROM COORDS, WICH ARE X - 0, Y - 1
        public static string HandFromCoords(int x, int y)
        {
            // Row and column pick the two ranks; x > y marks suited, x < y offsuit, and the
            // diagonal gives pairs with no suffix.
            return values[Math.Min(x, y)].ToString() + values[Math.Max(x, y)].ToString() + (x > y ? "s" : (x < y ? "o" : ""));
        }

        //METHOD FOR GETTING COORDS FROM HAND
        public static Int2D CoordsFromString(string hand)
        {
            int x1 = values.IndexOf(hand[0]);
            int y1 = values.IndexOf(hand[1]);
            // Reverses HandFromCoords: suited hands swap the indices so they land on the x > y
            // side.
            return hand.Last() == 's' ? new Int2D(y1, x1) : new Int2D(x1, y1);
        }

        //METHOD FOR CONVERTING IMAGE TO RANGE
        public List<Range> ImageToRangeConvert(Bitmap img, List<Color> colors, int cellSize)
        {
            List<Range> ranges = new List<Range>();
            Range worstRange;

            //loop (row)
            for (int j = 0; j < 13; j++)
            {
                //loop (col)
                for (int i = 0; i < 13; i++)
                {
                    Color prevPixel = Color.Black;
                    int xPrev = 0;
                    Range prevRange = null;

                    //loop for finding ranges and 'convolution'
                    for (int o = 0; o < cellSize; o++)
                    {
                        // Cells sit on a (cellSize + 1) pitch with a one-pixel border, so column i
                        // starts at i * (cellSize + 1) + 1; only the top pixel row of each cell is
                        // scanned, so every split must be vertical.
                        Color newPixel = img.GetPixel(i * (cellSize + 1) + 1 + o, 1 + j * (cellSize + 1));//get first tiles only, because they are the same
                        // Two near-identical shades are folded into the palette colors they stand
                        // for, so each action maps to a single Range and to its colorTiers entry.
                        if (newPixel == Color.FromArgb(255, 233, 150, 122)) newPixel = Color.FromArgb(255, 230, 150, 122);
                        if (newPixel == Color.FromArgb(255, 136, 136, 136)) newPixel = Color.FromArgb(255, 102, 102, 102);

                        // A segment is closed when the color changes or the last pixel of the cell
                        // is reached; the first pixel only opens a segment because prevPixel
                        // starts as Black.
                        if (newPixel != prevPixel || o == cellSize - 1)
                        {
                            if (prevRange == null)
                            {
                                // Ranges are keyed by color across all cells, so one Range gathers
                                // every cell's share of that color.
                                prevRange = ranges.Find(r => r.color == newPixel);
                                if (prevRange == null)
                                {
                                    prevRange = new Range(newPixel);
                                    ranges.Add(prevRange);
                                }
                                xPrev = o;
                            }
                            else
                            {
                                // Width fraction of the finished segment, rounded to two places.
                                // A colour change at o ends it on the pixel before, the cell's
                                // last pixel ends it on o: with cellSize 40, a run from o = 0 to
                                // o = 19 gives 20 / 40 = 0.5.
                                var percent = Math.Round((float)(o - xPrev + (newPixel == prevPixel ? 1 : 0)) / cellSize, 2);
                                // The rounded value is printed in the current culture, so a
                                // decimal comma is swapped for a dot before the invariant parse.
                                string norm = percent.ToString().Replace(',', '.');
                                prevRange.hands[i, j] = float.Parse(norm, CultureInfo.InvariantCulture);
                                prevRange = ranges.Find(r => r.color == newPixel);
                                if (prevRange == null)
                                {
                                    prevRange = new Range(newPixel);
                                    ranges.Add(prevRange);
                                }
                                xPrev = o;
                            }
                        }

                        prevPixel = newPixel;
                    }
                }
            }

            //not empty worst range correction
            //uses from image, will be in real range
            for (int j = 0; j < 13; j++)
            {
                for (int i = 0; i < 13; i++)
                {
                    float sum = 0;

                    //summarize range values
                    foreach (var r in ranges) sum += r.hands[i, j];

                    //if there are empty (!) or too much(worst range problem) hands, add the rest to the worst, or remove extra from the worst(if there is only one value for a hand)
                    if (sum != 1)
                    {
                        foreach (var r in ranges)
                        {
                            // Only the first range whose value can absorb the whole difference is
                            // adjusted; if none qualifies, the cell keeps its off-by sum.
                            if (sum > 1 && (r.hands[i, j] > Math.Abs(1 - sum)))
                            {
                                r.hands[i, j] += 1 - sum;
                                r.hands[i, j] = (float)Math.Round(r.hands[i, j], 2);
                                break;
                            }
                            else if (sum < 1 && (r.hands[i, j] < Math.Abs(1 - sum)))
                            {
                                r.hands[i, j] += 1 - sum;
                                r.hands[i, j] = (float)Math.Round(r.hands[i, j], 2);
                                break;
                            }
                        }
                    }
                }
            }

            // Sorts by descending palette index, so later tiers come first; colors missing from
            // the palette get index -1 and go last.
            ranges.Sort((x, y) =>
            {
                int xi = colorTiers.ToList().IndexOf(x.color);
                int yi = colorTiers.ToList().IndexOf(y.color);
                if (xi > yi) return -1;
                else if (xi < yi) return 1;
                return 0;
            });

            //WorstRange alg
            worstRange = new Range(Color.FromArgb(255, 102, 102, 102));

            //fill the worst range for having a perfect matrix
            for (int j = 0; j < 13; j++)
            {
                for (int i = 0; i < 13; i++)
                {
                    worstRange.hands[i, j] = 1;
                }
            }

            //check the excluded colors
            if (colors != null)
            {
                // Filtering happens after sorting and correction, so dropped colors' shares fall
                // back into the leftover range.
                ranges = ranges.Where(x => colors.Contains(x.color)).ToList();
            }
            
            //subtract the values, getting worst range matrix. unification of worst range (some ranges REALLY need an unification)
            foreach (var r in ranges)
            {
                worstRange.Subtract(r);
            }

            //worst range goes to the back
            ranges.Add(worstRange);

            return ranges;
        }

        //METHOD FOR CONVERTING RANGE TO IMAGE
        public Bitmap RangeToImageConvert(List<Range> ranges, int width, int fontSize, bool hideGrid=false, Color[] colors=null, bool merge=false)
        {
            if (colors == null) colors = colorTiers;

            Bitmap bmp = new Bitmap(width, width);
            List<string> listRanges = new List<string>();
            // Each range becomes "paletteIndex|code"; a range whose color is not in the palette is
            // left out.
            foreach (var r in ranges) if (colors.Contains(r.color)) listRanges.Add(colors.ToList().IndexOf(r.color) + "|" + r.GetCode());

            using (Graphics gfx = Graphics.FromImage(bmp))
            {
                int cells = 13;
                int cellSize = width / cells;
                Pen blackPen = new Pen(Color.Black);
                Pen transparentPen = new Pen(Color.Transparent);

                if (!hideGrid)
                {
                    for (int i = 0; i < cells; i++)
                    {
                        gfx.DrawLine(blackPen, 0, i * cellSize, cells * cellSize, i * cellSize);
                    }

                    for (int i = 0; i < cells; i++)
                    {
                        gfx.DrawLine(blackPen, i * cellSize, 0, i * cellSize, cells * cellSize);
                    }
                }

                //creating rectangles
                for (int j = 0; j < cells; j++)
                {
                    for (int i = 0; i < cells; i++)
                    {
                        int w = 0;
                        foreach (var r in listRanges)
                        {
                            var split = r.Split('|');
                            //get range by index
                            Color color = colors[int.Parse(split[0])];

                            //get hand from range
                            string stringHand = split[1].Split(',').ToList().Find(h => h.Split(':').First() == HandFromCoords(i, j));

                            //if there is hand in range, not a null
                            if (stringHand != null)
                            {
                                //convert to values
                                Int2D hand = CoordsFromString(stringHand.Split(':').First());
                                float val = float.Parse(stringHand.Split(':').Last(), CultureInfo.InvariantCulture);
                                // Bar width uses cellSize - 1 so bars stay inside the one-pixel
                                // grid line; with cellSize 40 and val 0.25 the bar is 10 px.
                                int barWidth = (int)Math.Round((cellSize - 1) * val);
                                // Clamps the bar so rounding across ranges never spills into the
                                // next cell.
                                if (w + barWidth > cellSize - 1) barWidth = cellSize - 1 - w;

                                //create Rect for range
                                Rectangle bar = new Rectangle(new Point(1 + w + hand.x * cellSize, 1 + hand.y * cellSize), new Size(barWidth, cellSize - 1));

                                //draw fill color rect
                                using (var brush = new SolidBrush(color)) gfx.FillRectangle(brush, bar);

                                gfx.DrawRectangle(transparentPen, bar);
                                // Advances by the unclamped width, so after a clamp w can pass the
                                // cell edge and later bars get zero or negative width.
                                w += (int)Math.Round((cellSize - 1) * val);
                            }
                        }
                    }
                }

                //writing text
                if (fontSize > 0)
                    for (int j = 0; j < cells; j++)
                    {
                        for (int i = 0; i < cells; i++)
                        {
                            // With merge, only the half where i >= j is labeled, and the suffix is
                            // dropped below, so suited and offsuit share one label.
                            if (merge == true && i < j) continue;

                            //get hand with coords
                            string hand = HandFromCoords(i, j);
                            if (merge == true && hand.Length == 3) hand = hand.Substring(0, 2);

                            //draw text
                            using (var font = new Font(MainForm.fonts.Families[0], fontSize))
                                gfx.DrawString(hand,
                                    font, Brushes.Black,
                                    new Rectangle(new Point(1 + i * cellSize, 1 + j * cellSize), new Size(cellSize - 2, cellSize - 2)));
                        }
                    }

                blackPen.Dispose();
                transparentPen.Dispose();
            }
            return bmp;
        }

        //WORST RANGE ALG
        public static List<Range> GetUniqueHands(Range heroRange, Range villainRange, bool merge)
        {
            if (merge == true) 
            { 
                heroRange.Merge();
                villainRange.Merge(); 
            }

            // Both ranges are brought to relative weights first so the subtraction compares like
            // with like.
            heroRange.ConvertToRelativeWeights();
            villainRange.ConvertToRelativeWeights();
            heroRange.Subtract(villainRange);

            Range additionalRange = new Range(Color.FromArgb(255, 237, 28, 36));

            for (int j = 0; j < 13; j++)
            {
                for (int i = 0; i < 13; i++)
                {
                    // A negative cell means the villain plays more of that hand; the excess moves
                    // into the red range and the hero's cell is zeroed.
                    if(heroRange.hands[i, j] < 0)
                    {
                        additionalRange.hands[i, j] = Math.Abs(heroRange.hands[i, j]);
                        heroRange.hands[i, j] = 0;
                    }
                }
            }
            heroRange.Normalize();
            additionalRange.Normalize();

            // The grey range is whatever remains of a unit grid after both hero-only and
            // villain-only shares, so each cell adds up to 1.
            var zero = Range.UnitRange(Color.FromArgb(255, 102, 102, 102));
            zero.Subtract(heroRange);
            zero.Subtract(additionalRange);

            // Order is hero-only, villain-only, then remainder, matching the drawing order from
            // left to right within a cell.
            return new List<Range> { heroRange, additionalRange, zero };
        }
    }
}
