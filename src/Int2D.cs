namespace Preflop_Mage
{
    /// <summary>
    /// A pair of grid coordinates, as used for the 13×13 hand matrix.
    /// </summary>
    public struct Int2D
    {
        public int x;
        public int y;

        public Int2D(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
