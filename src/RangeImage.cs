/*
 * Pairs a string id with a Bitmap, both public fields set by the constructor.
 */
using System.Drawing;

namespace Preflop_Mage
{
    public class RangeImage
    {
        public string id;
        
        public Bitmap image;

        public RangeImage(string id, Bitmap image)
        {
            this.id = id;
            this.image = image;
        }
    }


}
