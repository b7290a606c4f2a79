namespace App.Resources
{
    internal static class AlignmentHelper
    {
        /// <summary>
        /// Rounds value up to the next multiple of alignment, a power of two: 0x2057 at 4 gives
        /// 0x2058.
        /// </summary>
        internal static uint Align(uint value, uint alignment)
        {
            return (value + alignment - 1U) & ~(alignment - 1U);
        }
    }
}
