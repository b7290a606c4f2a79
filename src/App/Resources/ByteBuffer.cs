/*
 * Couples a byte array with a 16-bit Length, so Length can count at most 65535 bytes.
 */
namespace App.Resources {
    internal struct ByteBuffer {
        public ushort Length;
        public byte[] Data;
    }
}
