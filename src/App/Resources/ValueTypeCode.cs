/*
 * Type codes and name styles sharing one numbering.
 */
namespace App.Resources {
    public enum ValueTypeCode : int {
        /// <summary>
        /// Values 0 to 12 match System.TypeCode, so a cast between the two agrees only up to
        /// UInt64; at 13 TypeCode has Single where this enum has Raw.
        /// </summary>
        Empty = 0,
        Object = 1,
        DbNull = 2,
        Boolean = 3,
        Char = 4,
        SByte = 5,
        Byte = 6,
        Int16 = 7,
        UInt16 = 8,
        Int32 = 9,
        UInt32 = 10,
        Int64 = 11,
        UInt64 = 12,
        // The name styles of BoxedValue.NameFormatter.
        Raw = 13,
        Raw2 = 14,
        Escaped = 15,
        EscapedFull = 16,
        GenericParam = 17,
        GenericTypeParam = 18,
        GenericType = 19,
        GenericTypeArgs = 20,
        Native = 21,
        NativeFull = 22,
        NativeChanged = 23,
        Reference = 24,
        SerializedType = 25,
        Method = 26,
    }
}
