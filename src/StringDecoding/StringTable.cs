/*
 * Holds one UTF-16 byte buffer and hands out fixed slices of it as text. Each accessor decodes a
 * hard-coded byte window of Data with TextEncoding and returns the string typed as object. The
 * static constructor fills both fields before any accessor can run, so callers need no setup call
 * and accessors can be called in any order. Offsets and lengths count bytes, not characters, and
 * some windows overlap or share a start, so one result can be a prefix or substring of another.
 * Nothing is cached, so every call decodes its window again.
 */
using System.Text;

namespace StringDecoding {
    internal sealed class StringTable {
        /// <summary>
        /// Stores two bytes per character. Every accessor uses an even offset and an even length,
        /// so each window starts and ends on a character boundary. Most windows chain end to start
        /// from byte 0 to byte 1512 + 38 = 1550 with no gap, and nine shorter ones sit inside them.
        /// The array must therefore hold at least 1550 bytes, or the last accessor throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static readonly byte[] Data;
        /// <summary>
        /// Must stay a two-byte encoding that matches Data. Every length below assumes two bytes
        /// per character, so a one-byte encoding would turn the same windows into different, longer
        /// text.
        /// </summary>
        private static readonly Encoding TextEncoding;

        /// <summary>
        /// Reads bytes 1376 to 1391, which gives 16 / 2 = 8 characters. The return type is object,
        /// so callers must cast to string to use string members.
        /// </summary>
        internal static object DecodeAt1376Len16() {
            return TextEncoding.GetString(Data, 1376, 16);
        }
        /// <summary>
        /// Bytes 1300 to 1315 lie inside the window of DecodeAt1292Len54. Since (1300 - 1292) / 2 =
        /// 4, the result equals characters 4 to 11 of that longer string.
        /// </summary>
        internal static object DecodeAt1300Len16() {
            return TextEncoding.GetString(Data, 1300, 16);
        }
        /// <summary>
        /// 54 bytes give 27 characters, and the window ends at byte 1346, exactly where
        /// DecodeAt1346Len10 begins.
        /// </summary>
        internal static object DecodeAt1292Len54() {
            return TextEncoding.GetString(Data, 1292, 54);
        }
        /// <summary>
        /// Shares its start with DecodeAt848Len16, so its 2 characters are the first 2 of that
        /// method's 8.
        /// </summary>
        internal static object DecodeAt848Len4() {
            return TextEncoding.GetString(Data, 848, 4);
        }
        /// <summary>
        /// Ends at byte 682, where DecodeAt682Len4 starts, so the two results together cover bytes
        /// 678 to 685 with no gap or overlap.
        /// </summary>
        internal static object DecodeAt678Len4() {
            return TextEncoding.GetString(Data, 678, 4);
        }
        internal static object DecodeAt682Len4() {
            return TextEncoding.GetString(Data, 682, 4);
        }
        /// <summary>
        /// Covers bytes 848 to 863 and ends where DecodeAt864Len18 begins; DecodeAt848Len4 returns
        /// its first two characters.
        /// </summary>
        internal static object DecodeAt848Len16() {
            return TextEncoding.GetString(Data, 848, 16);
        }
        internal static object DecodeAt232Len10() {
            return TextEncoding.GetString(Data, 232, 10);
        }
        /// <summary>
        /// Picks up at byte 150, where DecodeAt86Len64 stops, and ends at 172, the start of
        /// DecodeAt172Len6.
        /// </summary>
        internal static object DecodeAt150Len22() {
            return TextEncoding.GetString(Data, 150, 22);
        }
        internal static object DecodeAt618Len38() {
            return TextEncoding.GetString(Data, 618, 38);
        }
        internal static object DecodeAt1392Len36() {
            return TextEncoding.GetString(Data, 1392, 36);
        }
        internal static object DecodeAt738Len10() {
            return TextEncoding.GetString(Data, 738, 10);
        }
        /// <summary>
        /// Sits inside DecodeAt86Len64. Because (122 - 86) / 2 = 18, it returns characters 18 and
        /// 19 of that string.
        /// </summary>
        internal static object DecodeAt122Len4() {
            return TextEncoding.GetString(Data, 122, 4);
        }
        internal static object DecodeAt1124Len12() {
            return TextEncoding.GetString(Data, 1124, 12);
        }
        internal static object DecodeAt1006Len10() {
            return TextEncoding.GetString(Data, 1006, 10);
        }
        /// <summary>
        /// Also nested in DecodeAt86Len64. It starts at character (132 - 86) / 2 = 23 and returns
        /// characters 23 to 26.
        /// </summary>
        internal static object DecodeAt132Len8() {
            return TextEncoding.GetString(Data, 132, 8);
        }
        internal static object DecodeAt1208Len50() {
            return TextEncoding.GetString(Data, 1208, 50);
        }
        /// <summary>
        /// Covers bytes 806 to 827, and DecodeAt812Len16 returns 8 of its characters starting at
        /// index 3.
        /// </summary>
        internal static object DecodeAt806Len22() {
            return TextEncoding.GetString(Data, 806, 22);
        }
        internal static object DecodeAt588Len30() {
            return TextEncoding.GetString(Data, 588, 30);
        }
        internal static object DecodeAt274Len32() {
            return TextEncoding.GetString(Data, 274, 32);
        }
        internal static object DecodeAt72Len14() {
            return TextEncoding.GetString(Data, 72, 14);
        }
        internal static object DecodeAt1492Len20() {
            return TextEncoding.GetString(Data, 1492, 20);
        }
        internal static object DecodeAt1356Len20() {
            return TextEncoding.GetString(Data, 1356, 20);
        }
        internal static object DecodeAt1192Len16() {
            return TextEncoding.GetString(Data, 1192, 16);
        }
        internal static object DecodeAt984Len22() {
            return TextEncoding.GetString(Data, 984, 22);
        }
        internal static object DecodeAt828Len20() {
            return TextEncoding.GetString(Data, 828, 20);
        }
        internal static object DecodeAt656Len22() {
            return TextEncoding.GetString(Data, 656, 22);
        }
        /// <summary>
        /// 72 bytes give 36 characters. It follows DecodeAt396Len18 and ends at 486, where
        /// DecodeAt486Len22 begins.
        /// </summary>
        internal static object DecodeAt414Len72() {
            return TextEncoding.GetString(Data, 414, 72);
        }
        internal static object DecodeAt172Len6() {
            return TextEncoding.GetString(Data, 172, 6);
        }
        /// <summary>
        /// Returns a single character, index (104 - 86) / 2 = 9 of the DecodeAt86Len64 result.
        /// </summary>
        internal static object DecodeAt104Len2() {
            return TextEncoding.GetString(Data, 104, 2);
        }
        /// <summary>
        /// Follows DecodeAt72Len14, which ends at byte 86, and yields 32 characters.
        /// </summary>
        internal static object DecodeAt86Len64() {
            return TextEncoding.GetString(Data, 86, 64);
        }
        /// <summary>
        /// Nested in DecodeAt0Len72 at character index 28 / 2 = 14, and returns one character.
        /// </summary>
        internal static object DecodeAt28Len2() {
            return TextEncoding.GetString(Data, 28, 2);
        }
        /// <summary>
        /// Returns 80 / 2 = 40 characters, the longest result here.
        /// </summary>
        internal static object DecodeAt882Len80() {
            return TextEncoding.GetString(Data, 882, 80);
        }
        internal static object DecodeAt1070Len16() {
            return TextEncoding.GetString(Data, 1070, 16);
        }
        internal static object DecodeAt686Len22() {
            return TextEncoding.GetString(Data, 686, 22);
        }
        internal static object DecodeAt962Len22() {
            return TextEncoding.GetString(Data, 962, 22);
        }
        internal static object DecodeAt780Len26() {
            return TextEncoding.GetString(Data, 780, 26);
        }
        internal static object DecodeAt560Len28() {
            return TextEncoding.GetString(Data, 560, 28);
        }
        internal static object DecodeAt242Len32() {
            return TextEncoding.GetString(Data, 242, 32);
        }
        internal static object DecodeAt1512Len38() {
            return TextEncoding.GetString(Data, 1512, 38);
        }
        internal static object DecodeAt1346Len10() {
            return TextEncoding.GetString(Data, 1346, 10);
        }
        internal static object DecodeAt864Len18() {
            return TextEncoding.GetString(Data, 864, 18);
        }
        internal static object DecodeAt1016Len18() {
            return TextEncoding.GetString(Data, 1016, 18);
        }
        internal static object DecodeAt1136Len16() {
            return TextEncoding.GetString(Data, 1136, 16);
        }
        internal static object DecodeAt708Len30() {
            return TextEncoding.GetString(Data, 708, 30);
        }
        internal static object DecodeAt486Len22() {
            return TextEncoding.GetString(Data, 486, 22);
        }
        internal static object DecodeAt306Len6() {
            return TextEncoding.GetString(Data, 306, 6);
        }
        internal static object DecodeAt178Len42() {
            return TextEncoding.GetString(Data, 178, 42);
        }
        internal static object DecodeAt1428Len26() {
            return TextEncoding.GetString(Data, 1428, 26);
        }
        internal static object DecodeAt1258Len16() {
            return TextEncoding.GetString(Data, 1258, 16);
        }
        /// <summary>
        /// Lies inside DecodeAt806Len22, and (812 - 806) / 2 = 3 gives its starting character
        /// there.
        /// </summary>
        internal static object DecodeAt812Len16() {
            return TextEncoding.GetString(Data, 812, 16);
        }
        internal static object DecodeAt1274Len18() {
            return TextEncoding.GetString(Data, 1274, 18);
        }
        internal static object DecodeAt1086Len38() {
            return TextEncoding.GetString(Data, 1086, 38);
        }
        internal static object DecodeAt748Len32() {
            return TextEncoding.GetString(Data, 748, 32);
        }
        internal static object DecodeAt508Len24() {
            return TextEncoding.GetString(Data, 508, 24);
        }
        internal static object DecodeAt350Len46() {
            return TextEncoding.GetString(Data, 350, 46);
        }
        /// <summary>
        /// Ends at 1492, where DecodeAt1492Len20 begins; that accessor in turn ends where
        /// DecodeAt1512Len38 starts.
        /// </summary>
        internal static object DecodeAt1454Len38() {
            return TextEncoding.GetString(Data, 1454, 38);
        }
        internal static object DecodeAt548Len12() {
            return TextEncoding.GetString(Data, 548, 12);
        }
        internal static object DecodeAt396Len18() {
            return TextEncoding.GetString(Data, 396, 18);
        }
        internal static object DecodeAt220Len12() {
            return TextEncoding.GetString(Data, 220, 12);
        }
        internal static object DecodeAt1152Len40() {
            return TextEncoding.GetString(Data, 1152, 40);
        }
        internal static object DecodeAt1034Len36() {
            return TextEncoding.GetString(Data, 1034, 36);
        }
        /// <summary>
        /// Decodes bytes 0 to 71 into 36 characters. DecodeAt0Len18, DecodeAt16Len2 and
        /// DecodeAt28Len2 all read from inside this window.
        /// </summary>
        internal static object DecodeAt0Len72() {
            return TextEncoding.GetString(Data, 0, 72);
        }
        /// <summary>
        /// Returns 9 characters, the same as the first 9 of DecodeAt0Len72.
        /// </summary>
        internal static object DecodeAt0Len18() {
            return TextEncoding.GetString(Data, 0, 18);
        }
        /// <summary>
        /// Byte 16 is character index 8, so this returns the last character of the DecodeAt0Len18
        /// result.
        /// </summary>
        internal static object DecodeAt16Len2() {
            return TextEncoding.GetString(Data, 16, 2);
        }
        /// <summary>
        /// Starts at byte 312, where DecodeAt306Len6 ends, and ends at 350, where DecodeAt350Len46
        /// begins.
        /// </summary>
        internal static object DecodeAt312Len38() {
            return TextEncoding.GetString(Data, 312, 38);
        }
        /// <summary>
        /// Starts at byte 532, where DecodeAt508Len24 ends, and ends at 548, where DecodeAt548Len12
        /// starts.
        /// </summary>
        internal static object DecodeAt532Len16() {
            return TextEncoding.GetString(Data, 532, 16);
        }

        /// <summary>
        /// Runs once, before the first access to any static member, which is why the accessors need
        /// no null checks. If it threw, the type would fail to initialise and every later use would
        /// throw TypeInitializationException.
        /// </summary>
        static StringTable() {
            // Accessors index this array by byte position. Inserting or removing bytes moves every
            // window after the edit, so each hard-coded offset and length after that point must
            // shift by the same amount.
            Data = new byte[]{83, 0, 111, 0, 102, 0, 116, 0, 119, 0, 97, 0, 114, 0, 101, 0, 92, 0, 57, 0, 82, 0, 97, 0, 121, 0, 115, 0, 46, 0, 78, 0, 101, 0, 116, 0, 92, 0, 57, 0, 82, 0, 97, 0, 121, 0, 115, 0, 46, 0, 83, 0, 112, 0, 105, 0, 99, 0, 101, 0, 115, 0, 46, 0, 78, 0, 101, 0, 116, 0, 92, 0, 80, 0, 69, 0, 32, 0, 73, 0, 110, 0, 102, 0, 111, 0, 68, 0, 105, 0, 114, 0, 101, 0, 99, 0, 116, 0, 111, 0, 114, 0, 121, 0, 58, 0, 32, 0, 82, 0, 86, 0, 65, 0, 58, 0, 123, 0, 48, 0, 58, 0, 120, 0, 56, 0, 125, 0, 44, 0, 32, 0, 83, 0, 105, 0, 122, 0, 101, 0, 58, 0, 32, 0, 123, 0, 49, 0, 125, 0, 83, 0, 101, 0, 108, 0, 101, 0, 99, 0, 116, 0, 32, 0, 38, 0, 65, 0, 108, 0, 108, 0, 80, 0, 69, 0, 58, 0, 68, 0, 101, 0, 108, 0, 97, 0, 121, 0, 73, 0, 109, 0, 112, 0, 111, 0, 114, 0, 116, 0, 68, 0, 101, 0, 115, 0, 99, 0, 114, 0, 105, 0, 112, 0, 116, 0, 111, 0, 114, 0, 38, 0, 68, 0, 117, 0, 109, 0, 112, 0, 32, 0, 38, 0, 67, 0, 111, 0, 112, 0, 121, 0, 67, 0, 101, 0, 114, 0, 116, 0, 105, 0, 102, 0, 105, 0, 99, 0, 97, 0, 116, 0, 101, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 77, 0, 101, 0, 116, 0, 97, 0, 68, 0, 97, 0, 116, 0, 97, 0, 32, 0, 83, 0, 116, 0, 114, 0, 101, 0, 97, 0, 109, 0, 115, 0, 73, 0, 65, 0, 84, 0, 69, 0, 100, 0, 105, 0, 116, 0, 32, 0, 123, 0, 48, 0, 125, 0, 32, 0, 112, 0, 114, 0, 111, 0, 112, 0, 101, 0, 114, 0, 116, 0, 105, 0, 101, 0, 115, 0, 69, 0, 120, 0, 112, 0, 111, 0, 114, 0, 116, 0, 65, 0, 100, 0, 100, 0, 114, 0, 101, 0, 115, 0, 115, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 74, 0, 117, 0, 109, 0, 112, 0, 115, 0, 32, 0, 99, 0, 111, 0, 110, 0, 116, 0, 101, 0, 110, 0, 116, 0, 115, 0, 49, 0, 54, 0, 66, 0, 66, 0, 69, 0, 50, 0, 68, 0, 50, 0, 45, 0, 53, 0, 53, 0, 48, 0, 52, 0, 45, 0, 52, 0, 99, 0, 100, 0, 52, 0, 45, 0, 56, 0, 50, 0, 70, 0, 50, 0, 45, 0, 54, 0, 55, 0, 51, 0, 55, 0, 68, 0, 50, 0, 54, 0, 52, 0, 57, 0, 51, 0, 66, 0, 56, 0, 66, 0, 111, 0, 117, 0, 110, 0, 100, 0, 73, 0, 109, 0, 112, 0, 111, 0, 114, 0, 116, 0, 86, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 70, 0, 105, 0, 120, 0, 117, 0, 112, 0, 115, 0, 66, 0, 105, 0, 110, 0, 86, 0, 105, 0, 101, 0, 119, 0, 58, 0, 38, 0, 83, 0, 104, 0, 111, 0, 119, 0, 32, 0, 69, 0, 120, 0, 99, 0, 101, 0, 112, 0, 116, 0, 105, 0, 111, 0, 110, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 77, 0, 101, 0, 116, 0, 97, 0, 68, 0, 97, 0, 116, 0, 97, 0, 32, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 115, 0, 83, 0, 112, 0, 105, 0, 99, 0, 101, 0, 115, 0, 46, 0, 73, 0, 110, 0, 118, 0, 101, 0, 115, 0, 116, 0, 105, 0, 103, 0, 97, 0, 116, 0, 111, 0, 114, 0, 66, 0, 105, 0, 110, 0, 97, 0, 114, 0, 121, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0, 120, 0, 52, 0, 120, 0, 50, 0, 69, 0, 120, 0, 112, 0, 111, 0, 114, 0, 116, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 76, 0, 111, 0, 97, 0, 100, 0, 67, 0, 111, 0, 110, 0, 102, 0, 105, 0, 103, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 67, 0, 111, 0, 100, 0, 101, 0, 77, 0, 97, 0, 110, 0, 97, 0, 103, 0, 101, 0, 114, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 82, 0, 101, 0, 115, 0, 111, 0, 117, 0, 114, 0, 99, 0, 101, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 80, 0, 69, 0, 47, 0, 77, 0, 101, 0, 116, 0, 97, 0, 100, 0, 97, 0, 116, 0, 97, 0, 67, 0, 76, 0, 73, 0, 32, 0, 72, 0, 101, 0, 97, 0, 100, 0, 101, 0, 114, 0, 48, 0, 120, 0, 123, 0, 48, 0, 58, 0, 88, 0, 52, 0, 125, 0, 67, 0, 111, 0, 112, 0, 121, 0, 114, 0, 105, 0, 103, 0, 104, 0, 116, 0, 68, 0, 105, 0, 114, 0, 101, 0, 99, 0, 116, 0, 111, 0, 114, 0, 121, 0, 32, 0, 123, 0, 48, 0, 44, 0, 32, 0, 45, 0, 51, 0, 48, 0, 125, 0, 32, 0, 82, 0, 86, 0, 65, 0, 58, 0, 123, 0, 49, 0, 58, 0, 120, 0, 56, 0, 125, 0, 44, 0, 32, 0, 83, 0, 105, 0, 122, 0, 101, 0, 58, 0, 32, 0, 123, 0, 50, 0, 125, 0, 73, 0, 109, 0, 112, 0, 111, 0, 114, 0, 116, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 68, 0, 105, 0, 114, 0, 101, 0, 99, 0, 116, 0, 111, 0, 114, 0, 105, 0, 101, 0, 115, 0, 86, 0, 97, 0, 108, 0, 117, 0, 101, 0, 71, 0, 108, 0, 111, 0, 98, 0, 97, 0, 108, 0, 80, 0, 116, 0, 114, 0, 73, 0, 110, 0, 118, 0, 101, 0, 115, 0, 116, 0, 105, 0, 103, 0, 97, 0, 116, 0, 111, 0, 114, 0, 67, 0, 111, 0, 108, 0, 117, 0, 109, 0, 110, 0, 123, 0, 48, 0, 125, 0, 91, 0, 123, 0, 49, 0, 125, 0, 93, 0, 83, 0, 116, 0, 114, 0, 111, 0, 110, 0, 103, 0, 78, 0, 97, 0, 109, 0, 101, 0, 83, 0, 105, 0, 103, 0, 110, 0, 97, 0, 116, 0, 117, 0, 114, 0, 101, 0, 79, 0, 102, 0, 102, 0, 115, 0, 101, 0, 116, 0, 84, 0, 76, 0, 83, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0, 32, 0, 100, 0, 105, 0, 114, 0, 101, 0, 99, 0, 116, 0, 111, 0, 114, 0, 121, 0, 32, 0, 115, 0, 116, 0, 114, 0, 117, 0, 99, 0, 116, 0, 117, 0, 114, 0, 101, 0, 83, 0, 101, 0, 99, 0, 116, 0, 105, 0, 111, 0, 110, 0, 115, 0, 78, 0, 105, 0, 110, 0, 101, 0, 82, 0, 97, 0, 121, 0, 115, 0, 46, 0, 73, 0, 110, 0, 118, 0, 101, 0, 115, 0, 116, 0, 105, 0, 103, 0, 97, 0, 116, 0, 111, 0, 114, 0, 46, 0, 78, 0, 101, 0, 116, 0, 82, 0, 101, 0, 115, 0, 101, 0, 114, 0, 118, 0, 101, 0, 100, 0, 82, 0, 101, 0, 115, 0, 111, 0, 117, 0, 114, 0, 99, 0, 101, 0, 115, 0, 82, 0, 86, 0, 65, 0, 58, 0, 48, 0, 120, 0, 123, 0, 48, 0, 58, 0, 120, 0, 52, 0, 125, 0, 44, 0, 32, 0, 83, 0, 105, 0, 122, 0, 101, 0, 58, 0, 48, 0, 120, 0, 123, 0, 49, 0, 58, 0, 120, 0, 52, 0, 125, 0, 68, 0, 101, 0, 98, 0, 117, 0, 103, 0, 78, 0, 84, 0, 32, 0, 72, 0, 101, 0, 97, 0, 100, 0, 101, 0, 114, 0, 115, 0, 48, 0, 120, 0, 123, 0, 48, 0, 58, 0, 120, 0, 50, 0, 125, 0, 69, 0, 118, 0, 97, 0, 108, 0, 117, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 32, 0, 118, 0, 101, 0, 114, 0, 115, 0, 105, 0, 111, 0, 110, 0, 82, 0, 117, 0, 110, 0, 116, 0, 105, 0, 109, 0, 101, 0, 72, 0, 101, 0, 97, 0, 100, 0, 101, 0, 114, 0, 77, 0, 97, 0, 110, 0, 97, 0, 103, 0, 101, 0, 100, 0, 78, 0, 97, 0, 116, 0, 105, 0, 118, 0, 101, 0, 72, 0, 101, 0, 97, 0, 100, 0, 101, 0, 114, 0, 68, 0, 79, 0, 83, 0, 32, 0, 72, 0, 101, 0, 97, 0, 100, 0, 101, 0, 114, 0, 66, 0, 97, 0, 115, 0, 101, 0, 82, 0, 101, 0, 108, 0, 111, 0, 99, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 84, 0, 97, 0, 98, 0, 108, 0, 101, 0};
            // Encoding.Unicode is UTF-16 little-endian, the byte order the windows assume.
            // GetString with an index and count decodes only that window and throws if the window
            // runs past the end of the array.
            TextEncoding = Encoding.Unicode;
        }
    }
}
