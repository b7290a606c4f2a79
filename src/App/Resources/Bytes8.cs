/*
 * Eight single bytes in separate fields, giving a fixed eight-byte value with no array reference.
 */
namespace App.Resources {
    internal struct Bytes8 {
        public byte Part1;
        public byte Part2;
        public byte Part3;
        public byte Part4;
        public byte Part5;
        public byte Part6;
        public byte Part7;
        public byte Part8;
    }
}
