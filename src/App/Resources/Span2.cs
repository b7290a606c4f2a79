namespace App.Resources
{
    /// <summary>
    /// Start and end offsets; the constructor does not require Low to be at most High.
    /// </summary>
    public struct Span2
    {
        public int Low;
        public int High;

        public Span2(int startOffset, int endOffset)
        {
            this.Low = startOffset;
            this.High = endOffset;
        }
    }
}
