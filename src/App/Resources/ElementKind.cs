/*
 * Kinds of element a value can have, from Void (0) through primitives, String, pointers and
 * references to composite kinds ending at GenericInst (20).
 */
namespace App.Resources {
    internal enum ElementKind : int {
        Void = 0,
        Boolean = 1,
        Char = 2,
        Int8 = 3,
        UInt8 = 4,
        Int16 = 5,
        UInt16 = 6,
        Int32 = 7,
        UInt32 = 8,
        Int64 = 9,
        UInt64 = 10,
        Single = 11,
        Double = 12,
        String = 13,
        Pointer = 14,
        ByRef = 15,
        ValueType = 16,
        Class = 17,
        Var = 18,
        Array = 19,
        GenericInst = 20,
    }
}
