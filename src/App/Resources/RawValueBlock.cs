/*
 * Pairs a block of bytes with an integer offset.
 */
namespace App.Resources
{
    public struct RawValueBlock
    {
        public int Offset;
        public byte[] Data;

        public RawValueBlock(int offset, byte[] data)
        {
            Offset = offset;
            Data = data;
        }
    }
}
