/*
 * 16-bit message kinds; 4 and 6 are left unnamed.
 */
namespace App.Resources {
    internal enum MessageKind2 : short {
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind5 = 5,
        Kind7 = 7,
        Kind8 = 8,
        Kind9 = 9,
    }
}
