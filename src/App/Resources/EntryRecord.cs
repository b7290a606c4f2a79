namespace App.Resources
{
    /// <summary>
    /// One entry at an offset, with its opcode kind, an operand value and raw bytes.
    /// </summary>
    public class EntryRecord
    {
        public int Position;
        public OpCode Kind;
        public object Value;
        public byte[] Data;
    }
}
