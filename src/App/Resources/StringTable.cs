/*
 * Serves fixed pieces of text from one UTF-16 byte buffer that the static constructor fills once.
 * Each accessor slices that buffer at a hard-coded byte offset and length, then decodes the slice
 * with the stored encoding. Both fields are typed as object and are cast back to byte[] and
 * System.Text.Encoding inside every accessor, so callers receive an object they must cast to
 * string. No result is cached, so each call decodes its slice again. Many accessors read
 * overlapping or adjacent ranges, so editing a run of bytes changes the text of every accessor
 * whose range covers it.
 */
namespace App.Resources
{
	internal sealed partial class StringTable
	{
		/// <summary>
		/// Holds the 3242-byte buffer built in the static constructor. It is typed as object, so
		/// every accessor casts it to byte[], and storing anything else would make that cast throw
		/// InvalidCastException. As a static readonly field it is assigned only in the static
		/// constructor, which the runtime runs before any accessor can read it.
		/// </summary>
		private static readonly object textData;

		/// <summary>
		/// Holds System.Text.Encoding.Unicode, which is UTF-16 little-endian, so every two bytes of
		/// textData form one char. Every offset and length in this class is even, which keeps each
		/// slice on a char boundary; an odd value would split a code unit and decode to different
		/// text.
		/// </summary>
		private static readonly object textEncoding;

		/// <summary>
		/// Decodes bytes 2540 through 2543 into two chars, starting where DecodeTextAt2526Length14
		/// ends (2526 + 14 = 2540) and ending where DecodeTextAt2544Length28 begins.
		/// </summary>
		internal static object DecodeTextAt2540Length4()
		{
			// GetString(bytes, index, count) throws ArgumentOutOfRangeException when index plus
			// count passes the array length, so any new accessor must keep offset + length at or
			// below 3242.
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2540, 4);
		}

		/// <summary>
		/// Reads the last two bytes of the 1818..1853 range that DecodeTextAt1818Length36 covers,
		/// so its one char is the final char of that longer text.
		/// </summary>
		internal static object DecodeTextAt1848Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1848, 2);
		}

		/// <summary>
		/// Spans bytes 1008..1067, giving 30 chars. DecodeTextAt1008Length10 and
		/// DecodeTextAt1008Length12 start at the same byte and return its first 5 and 6 chars. The
		/// next slice, DecodeTextAt1068Length10, starts at 1068 = 1008 + 60.
		/// </summary>
		internal static object DecodeTextAt1008Length60()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1008, 60);
		}

		/// <summary>
		/// Bytes 2488..2491, two chars; 2456 + 32 lands on 2488, and the slice ends exactly where
		/// DecodeTextAt2492Length30 begins.
		/// </summary>
		internal static object DecodeTextAt2488Length4()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2488, 4);
		}

		/// <summary>
		/// Eight chars at 294..309. DecodeTextAt286Length8 ends at 294 and 294 + 16 = 310 starts
		/// DecodeTextAt310Length10.
		/// </summary>
		internal static object DecodeTextAt294Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 294, 16);
		}

		/// <summary>
		/// Bytes 2026..2041, eight chars. DecodeTextAt1994Length32 ends at 2026 and
		/// DecodeTextAt2042Length56 starts at 2042, so the three slices tile 1994..2097 with no
		/// gap.
		/// </summary>
		internal static object DecodeTextAt2026Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2026, 16);
		}

		/// <summary>
		/// Six chars from 524..535; DecodeTextAt452Length72 ends at 524 and DecodeTextAt536Length4
		/// starts at 536.
		/// </summary>
		internal static object DecodeTextAt524Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 524, 12);
		}

		/// <summary>
		/// 18 chars over 1818..1853. DecodeTextAt1848Length2 reads only its last code unit, so
		/// changing those two bytes alters both results.
		/// </summary>
		internal static object DecodeTextAt1818Length36()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1818, 36);
		}

		/// <summary>
		/// Seven chars at 238..251, just past the 134..237 range of DecodeTextAt134Length104.
		/// </summary>
		internal static object DecodeTextAt238Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 238, 14);
		}

		/// <summary>
		/// Ten chars at 114..133. DecodeTextAt76Length38 ends at 114 (76 + 38), so this slice
		/// begins where that one ends.
		/// </summary>
		internal static object DecodeTextAt114Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 114, 20);
		}

		/// <summary>
		/// Bytes 1410..1427, nine chars; DecodeTextAt1394Length16 ends at 1410 and this slice hands
		/// off to DecodeTextAt1428Length16.
		/// </summary>
		internal static object DecodeTextAt1410Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1410, 18);
		}

		internal static object DecodeTextAt2190Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2190, 14);
		}

		/// <summary>
		/// 13 chars from 1228; 1228 + 26 = 1254, the start of DecodeTextAt1254Length16.
		/// </summary>
		internal static object DecodeTextAt1228Length26()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1228, 26);
		}

		/// <summary>
		/// Two chars at 2522..2525, directly after the 2492..2521 range shared by
		/// DecodeTextAt2492Length30 and DecodeTextAt2494Length28.
		/// </summary>
		internal static object DecodeTextAt2522Length4()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2522, 4);
		}

		/// <summary>
		/// Fifteen chars from 2492. DecodeTextAt2494Length28 starts one char later and ends at the
		/// same byte 2522, so it returns this text minus its first char.
		/// </summary>
		internal static object DecodeTextAt2492Length30()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2492, 30);
		}

		/// <summary>
		/// 16 chars at 2662..2693; DecodeTextAt2654Length8 ends at 2662.
		/// </summary>
		internal static object DecodeTextAt2662Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2662, 32);
		}

		/// <summary>
		/// 17 chars at 3086..3119. It begins where the 158-byte slice at 2928 ends (2928 + 158 =
		/// 3086) and ends where DecodeTextAt3120Length76 starts.
		/// </summary>
		internal static object DecodeTextAt3086Length34()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 3086, 34);
		}

		/// <summary>
		/// 22 chars from 334 to 377. DecodeTextAt334Length32 returns its first 16 chars, and
		/// DecodeTextAt374Length2 reads its last char (374 + 2 = 378).
		/// </summary>
		internal static object DecodeTextAt334Length44()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 334, 44);
		}

		/// <summary>
		/// A 16-char prefix of the text at 334..377, ending before byte 366.
		/// </summary>
		internal static object DecodeTextAt334Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 334, 32);
		}

		/// <summary>
		/// 25 chars at 2322..2371. The preceding slice gives 2302 + 20 = 2322, and 2322 + 50 = 2372
		/// is where DecodeTextAt2372Length22 starts.
		/// </summary>
		internal static object DecodeTextAt2322Length50()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2322, 50);
		}

		/// <summary>
		/// 19 chars at 1270..1307, followed directly by DecodeTextAt1308Length8.
		/// </summary>
		internal static object DecodeTextAt1270Length38()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1270, 38);
		}

		internal static object DecodeTextAt1664Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1664, 22);
		}

		/// <summary>
		/// Eight chars, the first half of the 18 chars that DecodeTextAt2266Length36 returns from
		/// the same offset.
		/// </summary>
		internal static object DecodeTextAt2266Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2266, 16);
		}

		/// <summary>
		/// Four chars at 286..293, the tail of the 270..293 range read by DecodeTextAt270Length24;
		/// (286 − 270) / 2 = 8, so these are its chars 8 to 11.
		/// </summary>
		internal static object DecodeTextAt286Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 286, 8);
		}

		internal static object DecodeTextAt1468Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1468, 22);
		}

		/// <summary>
		/// One char at 162..163, inside the 134..237 range read by DecodeTextAt134Length104; (162 −
		/// 134) / 2 = 14, so it repeats char index 14 of that text.
		/// </summary>
		internal static object DecodeTextAt162Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 162, 2);
		}

		/// <summary>
		/// Five chars at 1854..1863, directly after the 1818..1853 range.
		/// </summary>
		internal static object DecodeTextAt1854Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1854, 10);
		}

		/// <summary>
		/// Eleven chars at 1772..1793; DecodeTextAt1752Length20 ends at 1772 and 1772 + 22 = 1794
		/// starts DecodeTextAt1794Length10.
		/// </summary>
		internal static object DecodeTextAt1772Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1772, 22);
		}

		/// <summary>
		/// 19 chars; 2112 + 38 = 2150, where DecodeTextAt2150Length28 begins.
		/// </summary>
		internal static object DecodeTextAt2112Length38()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2112, 38);
		}

		/// <summary>
		/// Seven chars at 2442..2455, between the 2394..2441 slice and the one at 2456.
		/// </summary>
		internal static object DecodeTextAt2442Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2442, 14);
		}

		internal static object DecodeTextAt2302Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2302, 20);
		}

		/// <summary>
		/// Eleven chars at 1704..1725; 1686 + 18 = 1704 and 1704 + 22 = 1726.
		/// </summary>
		internal static object DecodeTextAt1704Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1704, 22);
		}

		/// <summary>
		/// Nine chars at 30..47. DecodeTextAt32Length16 starts one char later and shares its end,
		/// so it returns this text without its first char.
		/// </summary>
		internal static object DecodeTextAt30Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 30, 18);
		}

		/// <summary>
		/// 17 chars at 1570..1603; 1550 + 20 = 1570 and 1570 + 34 = 1604.
		/// </summary>
		internal static object DecodeTextAt1570Length34()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1570, 34);
		}

		/// <summary>
		/// 20 chars at 1332..1371, after DecodeTextAt1326Length6 (1326 + 6 = 1332).
		/// </summary>
		internal static object DecodeTextAt1332Length40()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1332, 40);
		}

		/// <summary>
		/// 20 chars at 1078..1117; DecodeTextAt1118Length2 reads the single char that follows.
		/// </summary>
		internal static object DecodeTextAt1078Length40()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1078, 40);
		}

		/// <summary>
		/// 18 chars at 694..729; 680 + 14 = 694 and 694 + 36 = 730.
		/// </summary>
		internal static object DecodeTextAt694Length36()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 694, 36);
		}

		/// <summary>
		/// 36 chars at 452..523; DecodeTextAt412Length40 ends exactly at 452.
		/// </summary>
		internal static object DecodeTextAt452Length72()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 452, 72);
		}

		/// <summary>
		/// 36 chars at 2838..2909; 2824 + 14 = 2838 and 2838 + 72 = 2910, the start of
		/// DecodeTextAt2910Length18.
		/// </summary>
		internal static object DecodeTextAt2838Length72()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2838, 72);
		}

		/// <summary>
		/// 28 chars at 2042..2097, ending where DecodeTextAt2098Length14 begins.
		/// </summary>
		internal static object DecodeTextAt2042Length56()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2042, 56);
		}

		internal static object DecodeTextAt2372Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2372, 22);
		}

		/// <summary>
		/// Eight chars from 32 to 47, the suffix of the range that DecodeTextAt30Length18 reads.
		/// </summary>
		internal static object DecodeTextAt32Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 32, 16);
		}

		/// <summary>
		/// Nine chars at 2608..2625; 2592 + 16 = 2608 and 2608 + 18 = 2626.
		/// </summary>
		internal static object DecodeTextAt2608Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2608, 18);
		}

		internal static object DecodeTextAt2910Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2910, 18);
		}

		/// <summary>
		/// Nine chars at 432..449, inside the 412..451 range; (432 − 412) / 2 = 10, so they are
		/// chars 10 to 18 of that 20-char text.
		/// </summary>
		internal static object DecodeTextAt432Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 432, 18);
		}

		/// <summary>
		/// Four chars from 48. DecodeTextAt48Length28 starts at the same byte, so this text is the
		/// first four of its 14 chars.
		/// </summary>
		internal static object DecodeTextAt48Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 48, 8);
		}

		internal static object DecodeTextAt540Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 540, 18);
		}

		/// <summary>
		/// 20 chars at 412..451. DecodeTextAt422Length4 and DecodeTextAt432Length18 both read
		/// inside it.
		/// </summary>
		internal static object DecodeTextAt412Length40()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 412, 40);
		}

		/// <summary>
		/// 14 chars at 48..75, ending where DecodeTextAt76Length20 and DecodeTextAt76Length38 both
		/// begin.
		/// </summary>
		internal static object DecodeTextAt48Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 48, 28);
		}

		/// <summary>
		/// Five-char prefix of the 30-char text at 1008.
		/// </summary>
		internal static object DecodeTextAt1008Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1008, 10);
		}

		/// <summary>
		/// Seven chars at 680..693. DecodeTextAt680Length12 is its first six, and
		/// DecodeTextAt678Length16 covers the same bytes plus one char before.
		/// </summary>
		internal static object DecodeTextAt680Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 680, 14);
		}

		internal static object DecodeTextAt2218Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2218, 16);
		}

		/// <summary>
		/// Nine chars at 96..113, the last nine of the 19-char text at 76; (96 − 76) / 2 = 10 skips
		/// its first ten.
		/// </summary>
		internal static object DecodeTextAt96Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 96, 18);
		}

		/// <summary>
		/// Ten chars at 76..95. DecodeTextAt76Length38 starts at the same byte and runs 18 bytes
		/// further, and DecodeTextAt94Length2 reads this slice's last char.
		/// </summary>
		internal static object DecodeTextAt76Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 76, 20);
		}

		/// <summary>
		/// 19 chars at 2786..2823; 2724 + 62 = 2786.
		/// </summary>
		internal static object DecodeTextAt2786Length38()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2786, 38);
		}

		internal static object DecodeTextAt1532Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1532, 18);
		}

		internal static object DecodeTextAt1456Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1456, 12);
		}

		internal static object DecodeTextAt1316Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1316, 10);
		}

		/// <summary>
		/// Seven chars at 1214; 1212 + 2 from DecodeTextAt1212Length2 gives this start, and 1214 +
		/// 14 = 1228 gives the next.
		/// </summary>
		internal static object DecodeTextAt1214Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1214, 14);
		}

		internal static object DecodeTextAt1120Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1120, 20);
		}

		/// <summary>
		/// The first nine chars of the 18-char text at 602..637.
		/// </summary>
		internal static object DecodeTextAt602Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 602, 18);
		}

		internal static object DecodeTextAt1618Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1618, 14);
		}

		/// <summary>
		/// Six chars at 940..951; 932 + 8 = 940 and 940 + 12 = 952.
		/// </summary>
		internal static object DecodeTextAt940Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 940, 12);
		}

		internal static object DecodeTextAt784Length26()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 784, 26);
		}

		/// <summary>
		/// Three chars at 666..671, right after the 638..665 range.
		/// </summary>
		internal static object DecodeTextAt666Length6()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 666, 6);
		}

		internal static object DecodeTextAt536Length4()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 536, 4);
		}

		/// <summary>
		/// 16 chars at 2456..2487; DecodeTextAt2442Length14 ends at 2456.
		/// </summary>
		internal static object DecodeTextAt2456Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2456, 32);
		}

		internal static object DecodeTextAt752Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 752, 12);
		}

		/// <summary>
		/// One char at 94..95. It is the final char of the 76..95 slice and char index 9 of the
		/// 76..113 slice.
		/// </summary>
		internal static object DecodeTextAt94Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 94, 2);
		}

		/// <summary>
		/// One char at 1152..1153, the last char of the 1140..1153 range that
		/// DecodeTextAt1140Length14 reads.
		/// </summary>
		internal static object DecodeTextAt1152Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1152, 2);
		}

		internal static object DecodeTextAt2178Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2178, 12);
		}

		/// <summary>
		/// One char at 1118..1119, after the 1078..1117 range and before DecodeTextAt1120Length20.
		/// </summary>
		internal static object DecodeTextAt1118Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1118, 2);
		}

		internal static object DecodeTextAt2150Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2150, 28);
		}

		internal static object DecodeTextAt1994Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1994, 32);
		}

		/// <summary>
		/// Seven chars at 1804..1817; 1794 + 10 = 1804, and the slice ends where the 1818 slices
		/// begin.
		/// </summary>
		internal static object DecodeTextAt1804Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1804, 14);
		}

		internal static object DecodeTextAt2234Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2234, 32);
		}

		internal static object DecodeTextAt310Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 310, 10);
		}

		/// <summary>
		/// Nine chars at 252..269; 238 + 14 = 252 and 252 + 18 = 270.
		/// </summary>
		internal static object DecodeTextAt252Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 252, 18);
		}

		/// <summary>
		/// The last slice in the buffer: 3220 + 22 = 3242, the array length, so its eleven chars
		/// end on the buffer's final byte.
		/// </summary>
		internal static object DecodeTextAt3220Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 3220, 22);
		}

		internal static object DecodeTextAt2824Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2824, 14);
		}

		internal static object DecodeTextAt2712Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2712, 12);
		}

		internal static object DecodeTextAt2654Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2654, 8);
		}

		internal static object DecodeTextAt2584Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2584, 8);
		}

		/// <summary>
		/// Two chars at 422..425, inside 412..451; (422 − 412) / 2 = 5 makes them chars 5 and 6 of
		/// that text.
		/// </summary>
		internal static object DecodeTextAt422Length4()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 422, 4);
		}

		/// <summary>
		/// 16 chars from 752. DecodeTextAt752Length12 is its first six, and 752 + 32 = 784 is where
		/// DecodeTextAt784Length26 begins.
		/// </summary>
		internal static object DecodeTextAt752Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 752, 32);
		}

		internal static object DecodeTextAt558Length38()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 558, 38);
		}

		/// <summary>
		/// 19 chars at 76..113, extending the 76..95 slice by nine chars and ending where
		/// DecodeTextAt114Length20 starts.
		/// </summary>
		internal static object DecodeTextAt76Length38()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 76, 38);
		}

		internal static object DecodeTextAt2526Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2526, 14);
		}

		/// <summary>
		/// The last nine chars of 602..637, since 602 + 18 = 620 and 620 + 18 = 638.
		/// </summary>
		internal static object DecodeTextAt620Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 620, 18);
		}

		internal static object DecodeTextAt1428Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1428, 16);
		}

		internal static object DecodeTextAt602Length36()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 602, 36);
		}

		internal static object DecodeTextAt1948Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1948, 10);
		}

		/// <summary>
		/// 15 chars from 1948. DecodeTextAt1948Length10 returns its first five, and 1948 + 30 =
		/// 1978 is where DecodeTextAt1978Length16 starts.
		/// </summary>
		internal static object DecodeTextAt1948Length30()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1948, 30);
		}

		internal static object DecodeTextAt1726Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1726, 18);
		}

		internal static object DecodeTextAt1308Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1308, 8);
		}

		/// <summary>
		/// Twelve chars at 1154..1177; 1140 + 14 = 1154, and the slice ends where the two 1178
		/// slices begin.
		/// </summary>
		internal static object DecodeTextAt1154Length24()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1154, 24);
		}

		internal static object DecodeTextAt2572Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2572, 12);
		}

		internal static object DecodeTextAt1686Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1686, 18);
		}

		/// <summary>
		/// Eight chars at 678..693, which is the 680..693 text with one leading char. That leading
		/// char, at 678..679, is also the last char of DecodeTextAt672Length8.
		/// </summary>
		internal static object DecodeTextAt678Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 678, 16);
		}

		internal static object DecodeTextAt1604Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1604, 14);
		}

		internal static object DecodeTextAt1500Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1500, 10);
		}

		/// <summary>
		/// One char at 374..375, the last char of the 334..377 range.
		/// </summary>
		internal static object DecodeTextAt374Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 374, 2);
		}

		internal static object DecodeTextAt1444Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1444, 12);
		}

		internal static object DecodeTextAt972Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 972, 16);
		}

		/// <summary>
		/// 18 chars at 972..1007. DecodeTextAt972Length16 is its first eight, and the slice ends at
		/// 1008, where the three 1008 slices begin.
		/// </summary>
		internal static object DecodeTextAt972Length36()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 972, 36);
		}

		internal static object DecodeTextAt680Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 680, 12);
		}

		internal static object DecodeTextAt2098Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2098, 14);
		}

		internal static object DecodeTextAt1886Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1886, 10);
		}

		/// <summary>
		/// 15 chars from 1886. DecodeTextAt1886Length10 is its first five, and 1886 + 30 = 1916
		/// starts DecodeTextAt1916Length8.
		/// </summary>
		internal static object DecodeTextAt1886Length30()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1886, 30);
		}

		/// <summary>
		/// 16 chars from 1178; DecodeTextAt1178Length34 reads one char more, ending at 1212.
		/// </summary>
		internal static object DecodeTextAt1178Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1178, 32);
		}

		internal static object DecodeTextAt2724Length62()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2724, 62);
		}

		/// <summary>
		/// 38 chars at 3120..3195, followed by DecodeTextAt3196Length24.
		/// </summary>
		internal static object DecodeTextAt3120Length76()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 3120, 76);
		}

		internal static object DecodeTextAt1326Length6()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1326, 6);
		}

		/// <summary>
		/// One char at 1212..1213, the char right after the range of DecodeTextAt1178Length34.
		/// </summary>
		internal static object DecodeTextAt1212Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1212, 2);
		}

		internal static object DecodeTextAt1140Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1140, 14);
		}

		internal static object DecodeTextAt1068Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1068, 10);
		}

		internal static object DecodeTextAt932Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 932, 8);
		}

		internal static object DecodeTextAt810Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 810, 12);
		}

		/// <summary>
		/// Four chars at 672..679; 666 + 6 = 672, and its last char overlaps the start of
		/// DecodeTextAt678Length16.
		/// </summary>
		internal static object DecodeTextAt672Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 672, 8);
		}

		internal static object DecodeTextAt596Length6()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 596, 6);
		}

		/// <summary>
		/// 16 chars from 1632. DecodeTextAt1632Length12 is its first six, and 1632 + 32 = 1664.
		/// </summary>
		internal static object DecodeTextAt1632Length32()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1632, 32);
		}

		/// <summary>
		/// Six-char prefix of the text at 1008, one char longer than DecodeTextAt1008Length10.
		/// </summary>
		internal static object DecodeTextAt1008Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1008, 12);
		}

		internal static object DecodeTextAt1632Length12()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1632, 12);
		}

		internal static object DecodeTextAt1916Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1916, 8);
		}

		internal static object DecodeTextAt1794Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1794, 10);
		}

		internal static object DecodeTextAt1752Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1752, 20);
		}

		/// <summary>
		/// 18 chars at 2266..2301; the following slice starts at 2302.
		/// </summary>
		internal static object DecodeTextAt2266Length36()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2266, 36);
		}

		/// <summary>
		/// Seven chars at 652..665, the last seven of the 14-char text at 638..665, since (652 −
		/// 638) / 2 = 7.
		/// </summary>
		internal static object DecodeTextAt652Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 652, 14);
		}

		internal static object DecodeTextAt2592Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2592, 16);
		}

		/// <summary>
		/// 24 chars at 2394..2441; 2372 + 22 = 2394.
		/// </summary>
		internal static object DecodeTextAt2394Length48()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2394, 48);
		}

		internal static object DecodeTextAt1978Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1978, 16);
		}

		internal static object DecodeTextAt1924Length24()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1924, 24);
		}

		internal static object DecodeTextAt1744Length8()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1744, 8);
		}

		/// <summary>
		/// Twelve chars at 270..293. DecodeTextAt286Length8 reads its last four, and
		/// DecodeTextAt294Length16 follows it.
		/// </summary>
		internal static object DecodeTextAt270Length24()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 270, 24);
		}

		internal static object DecodeTextAt1510Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1510, 22);
		}

		internal static object DecodeTextAt1394Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1394, 16);
		}

		internal static object DecodeTextAt1254Length16()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1254, 16);
		}

		internal static object DecodeTextAt2694Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2694, 18);
		}

		internal static object DecodeTextAt952Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 952, 20);
		}

		internal static object DecodeTextAt730Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 730, 22);
		}

		/// <summary>
		/// 14 chars at 638..665, whose tail is shared with DecodeTextAt652Length14.
		/// </summary>
		internal static object DecodeTextAt638Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 638, 28);
		}

		/// <summary>
		/// Five chars at 402..411; 378 + 24 = 402 and 402 + 10 = 412.
		/// </summary>
		internal static object DecodeTextAt402Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 402, 10);
		}

		/// <summary>
		/// Seven chars at 320..333; 310 + 10 = 320, and the slice ends where the two 334 slices
		/// begin.
		/// </summary>
		internal static object DecodeTextAt320Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 320, 14);
		}

		internal static object DecodeTextAt1550Length20()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1550, 20);
		}

		internal static object DecodeTextAt3196Length24()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 3196, 24);
		}

		internal static object DecodeTextAt378Length24()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 378, 24);
		}

		internal static object DecodeTextAt2626Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2626, 28);
		}

		internal static object DecodeTextAt2544Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2544, 28);
		}

		/// <summary>
		/// 17 chars at 1178..1211, one char more than DecodeTextAt1178Length32.
		/// </summary>
		internal static object DecodeTextAt1178Length34()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1178, 34);
		}

		/// <summary>
		/// 55 chars at 822..931; 810 + 12 = 822 gives its start and 822 + 110 = 932 gives the start
		/// of DecodeTextAt932Length8.
		/// </summary>
		internal static object DecodeTextAt822Length110()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 822, 110);
		}

		/// <summary>
		/// The only slice starting at byte 0: 15 chars ending at 30, where DecodeTextAt30Length18
		/// begins.
		/// </summary>
		internal static object DecodeTextAt0Length30()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 0, 30);
		}

		internal static object DecodeTextAt1490Length10()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1490, 10);
		}

		internal static object DecodeTextAt1372Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1372, 22);
		}

		/// <summary>
		/// 14 chars at 2494..2521, which is the text at 2492..2521 without its first char.
		/// </summary>
		internal static object DecodeTextAt2494Length28()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2494, 28);
		}

		internal static object DecodeTextAt2204Length14()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2204, 14);
		}

		/// <summary>
		/// The longest slice, 158 bytes or 79 chars, at 2928..3085, after DecodeTextAt2910Length18.
		/// </summary>
		internal static object DecodeTextAt2928Length158()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 2928, 158);
		}

		internal static object DecodeTextAt1864Length22()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 1864, 22);
		}

		/// <summary>
		/// 52 chars at 134..237. The slices at 134 (18 bytes), 150, 162 and 204 all lie inside it,
		/// so each returns a part of this text.
		/// </summary>
		internal static object DecodeTextAt134Length104()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 134, 104);
		}

		/// <summary>
		/// Nine-char prefix of the 134..237 text; DecodeTextAt150Length2 reads its last char, since
		/// (150 − 134) / 2 = 8.
		/// </summary>
		internal static object DecodeTextAt134Length18()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 134, 18);
		}

		/// <summary>
		/// One char at 150..151, char index 8 of both texts that start at 134.
		/// </summary>
		internal static object DecodeTextAt150Length2()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 150, 2);
		}

		/// <summary>
		/// 17 chars at 204..237, the tail of the 134..237 range; it starts at char index (204 −
		/// 134) / 2 = 35 of that 52-char text.
		/// </summary>
		internal static object DecodeTextAt204Length34()
		{
			return ((System.Text.Encoding)textEncoding).GetString((byte[])textData, 204, 34);
		}

		/// <summary>
		/// Runs once before any static member is used, so both readonly fields are set before any
		/// accessor decodes. If it threw, every later use of StringTable would throw
		/// TypeInitializationException.
		/// </summary>
		static StringTable()
		{
			// The declared size 3242 must match the initializer's byte count or compilation fails,
			// and the largest slice end reaches exactly 3242. Offsets are fixed numbers, so
			// inserting or removing bytes shifts the text of every accessor whose range lies after
			// the edit.
			textData = new byte[3242]
			{
				67, 0, 117, 0, 115, 0, 116, 0, 111, 0, 109, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0,
				38, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 101, 0, 114, 0,
				84, 0, 121, 0, 112, 0, 101, 0,
				65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				112, 0, 114, 0, 111, 0, 116, 0, 101, 0, 99, 0, 116, 0, 101, 0, 100, 0, 32, 0,
				105, 0, 110, 0, 116, 0, 101, 0, 114, 0, 110, 0, 97, 0, 108, 0, 32, 0,
				70, 0, 105, 0, 108, 0, 108, 0, 32, 0, 38, 0, 73, 0, 110, 0, 102, 0, 111, 0,
				83, 0, 111, 0, 102, 0, 116, 0, 119, 0, 97, 0, 114, 0, 101, 0, 92, 0,
				86, 0, 101, 0, 120, 0, 97, 0, 108, 0, 46, 0, 78, 0, 101, 0, 116, 0, 92, 0,
				86, 0, 101, 0, 120, 0, 97, 0, 108, 0, 46, 0, 83, 0, 112, 0, 105, 0, 99, 0, 101, 0, 115, 0, 46, 0, 78, 0, 101, 0, 116, 0, 92, 0,
				73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 101, 0, 114, 0, 46, 0, 79, 0, 112, 0, 116, 0, 105, 0, 111, 0, 110, 0, 115, 0,
				102, 0, 105, 0, 108, 0, 108, 0, 66, 0, 116, 0, 110, 0,
				91, 0, 114, 0, 101, 0, 116, 0, 118, 0, 97, 0, 108, 0, 93, 0, 32, 0,
				73, 0, 110, 0, 116, 0, 101, 0, 114, 0, 110, 0, 97, 0, 108, 0, 78, 0, 97, 0, 109, 0, 101, 0,
				105, 0, 110, 0, 102, 0, 111, 0, 76, 0, 105, 0, 115, 0, 116, 0,
				91, 0, 105, 0, 110, 0, 93, 0, 32, 0,
				80, 0, 97, 0, 116, 0, 99, 0, 104, 0, 101, 0, 100, 0,
				73, 0, 110, 0, 104, 0, 101, 0, 114, 0, 105, 0, 116, 0, 97, 0, 110, 0, 99, 0, 101, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0, 32, 0, 91, 0, 123, 0, 48, 0, 125, 0, 93, 0,
				83, 0, 112, 0, 101, 0, 99, 0, 105, 0, 97, 0, 108, 0, 66, 0, 117, 0, 105, 0, 108, 0, 100, 0,
				68, 0, 101, 0, 98, 0, 117, 0, 103, 0,
				66, 0, 97, 0, 115, 0, 101, 0, 115, 0, 32, 0, 65, 0, 110, 0, 100, 0, 32, 0, 73, 0, 110, 0, 116, 0, 101, 0, 114, 0, 102, 0, 97, 0, 99, 0, 101, 0, 115, 0,
				49, 0, 66, 0, 65, 0, 68, 0, 70, 0, 67, 0, 50, 0, 65, 0, 45, 0, 68, 0, 56, 0, 56, 0, 50, 0, 45, 0, 52, 0, 99, 0, 49, 0, 52, 0, 45, 0, 66, 0, 57, 0, 65, 0, 66, 0, 45, 0, 70, 0, 53, 0, 48, 0, 66, 0, 57, 0, 70, 0, 66, 0, 48, 0, 67, 0, 70, 0, 66, 0, 54, 0,
				108, 0, 97, 0, 98, 0, 101, 0, 108, 0, 49, 0,
				44, 0, 32, 0,
				78, 0, 97, 0, 109, 0, 101, 0, 115, 0, 112, 0, 97, 0, 99, 0, 101, 0,
				80, 0, 97, 0, 114, 0, 97, 0, 109, 0, 101, 0, 116, 0, 101, 0, 114, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				91, 0, 93, 0, 123, 0,
				97, 0, 98, 0, 115, 0, 116, 0, 114, 0, 97, 0, 99, 0, 116, 0, 32, 0, 111, 0, 118, 0, 101, 0, 114, 0, 114, 0, 105, 0, 100, 0, 101, 0, 32, 0,
				80, 0, 114, 0, 111, 0, 100, 0, 117, 0, 99, 0, 116, 0, 86, 0, 101, 0, 114, 0, 115, 0, 105, 0, 111, 0, 110, 0,
				32, 0, 58, 0, 32, 0,
				110, 0, 101, 0, 119, 0, 32, 0, 112, 0, 117, 0, 98, 0, 108, 0, 105, 0, 99, 0, 32, 0,
				86, 0, 101, 0, 120, 0, 97, 0, 108, 0, 46, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 101, 0, 114, 0, 46, 0, 78, 0, 101, 0, 116, 0,
				80, 0, 114, 0, 111, 0, 100, 0, 117, 0, 99, 0, 116, 0, 78, 0, 97, 0, 109, 0, 101, 0,
				77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 32, 0, 80, 0, 97, 0, 114, 0, 97, 0, 109, 0, 101, 0, 116, 0, 101, 0, 114, 0,
				83, 0, 121, 0, 115, 0, 116, 0, 101, 0, 109, 0, 46, 0, 79, 0, 98, 0, 106, 0, 101, 0, 99, 0, 116, 0,
				111, 0, 98, 0, 106, 0, 101, 0, 99, 0, 116, 0,
				83, 0, 121, 0, 115, 0, 116, 0, 101, 0, 109, 0, 46, 0, 82, 0, 117, 0, 110, 0, 116, 0, 105, 0, 109, 0, 101, 0, 46, 0, 67, 0, 111, 0, 109, 0, 112, 0, 105, 0, 108, 0, 101, 0, 114, 0, 83, 0, 101, 0, 114, 0, 118, 0, 105, 0, 99, 0, 101, 0, 115, 0, 46, 0, 83, 0, 117, 0, 112, 0, 112, 0, 114, 0, 101, 0, 115, 0, 115, 0, 73, 0, 108, 0, 100, 0, 97, 0, 115, 0, 109, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0,
				116, 0, 114, 0, 117, 0, 101, 0,
				99, 0, 108, 0, 97, 0, 115, 0, 115, 0, 32, 0,
				84, 0, 114, 0, 97, 0, 100, 0, 101, 0, 109, 0, 97, 0, 114, 0, 107, 0, 115, 0,
				80, 0, 114, 0, 111, 0, 112, 0, 101, 0, 114, 0, 116, 0, 121, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 32, 0, 123, 0, 48, 0, 125, 0, 32, 0, 105, 0, 110, 0, 32, 0, 116, 0, 104, 0, 101, 0, 32, 0, 123, 0, 49, 0, 125, 0, 32, 0, 110, 0, 111, 0, 116, 0, 32, 0, 102, 0, 111, 0, 117, 0, 110, 0, 100, 0,
				102, 0, 97, 0, 108, 0, 115, 0, 101, 0,
				77, 0, 101, 0, 109, 0, 98, 0, 101, 0, 114, 0, 115, 0, 32, 0, 85, 0, 115, 0, 97, 0, 103, 0, 101, 0, 32, 0, 38, 0, 83, 0, 116, 0, 97, 0, 116, 0, 115, 0,
				41, 0,
				105, 0, 110, 0, 116, 0, 101, 0, 114, 0, 102, 0, 97, 0, 99, 0, 101, 0, 32, 0,
				116, 0, 121, 0, 112, 0, 101, 0, 111, 0, 102, 0, 40, 0,
				68, 0, 101, 0, 102, 0, 97, 0, 117, 0, 108, 0, 116, 0, 86, 0, 97, 0, 108, 0, 117, 0, 101, 0,
				67, 0, 117, 0, 115, 0, 116, 0, 111, 0, 109, 0, 32, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				39, 0,
				115, 0, 116, 0, 114, 0, 117, 0, 99, 0, 116, 0, 32, 0,
				84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 101, 0, 114, 0,
				76, 0, 97, 0, 110, 0, 103, 0, 117, 0, 97, 0, 103, 0, 101, 0,
				73, 0, 109, 0, 112, 0, 108, 0, 101, 0, 109, 0, 101, 0, 110, 0, 116, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0,
				110, 0, 117, 0, 108, 0, 108, 0,
				101, 0, 110, 0, 117, 0, 109, 0, 32, 0,
				32, 0, 61, 0, 32, 0,
				73, 0, 38, 0, 109, 0, 112, 0, 108, 0, 101, 0, 109, 0, 101, 0, 110, 0, 116, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0,
				32, 0, 112, 0, 114, 0, 111, 0, 112, 0, 101, 0, 114, 0, 116, 0, 105, 0, 101, 0, 115, 0,
				70, 0, 105, 0, 108, 0, 101, 0, 78, 0, 97, 0, 109, 0, 101, 0,
				102, 0, 111, 0, 108, 0, 108, 0, 111, 0, 119, 0, 66, 0, 116, 0, 110, 0,
				118, 0, 105, 0, 114, 0, 116, 0, 117, 0, 97, 0, 108, 0, 32, 0,
				123, 0, 115, 0, 101, 0, 116, 0, 59, 0, 125, 0,
				73, 0, 110, 0, 118, 0, 111, 0, 107, 0, 101, 0,
				85, 0, 115, 0, 97, 0, 103, 0, 101, 0, 32, 0, 67, 0, 111, 0, 117, 0, 110, 0, 116, 0,
				69, 0, 100, 0, 105, 0, 116, 0, 32, 0,
				32, 0, 115, 0, 101, 0, 116, 0, 59, 0,
				68, 0, 101, 0, 115, 0, 99, 0, 114, 0, 105, 0, 112, 0, 116, 0, 105, 0, 111, 0, 110, 0,
				100, 0, 101, 0, 108, 0, 101, 0, 103, 0, 97, 0, 116, 0, 101, 0, 32, 0,
				80, 0, 114, 0, 101, 0, 82, 0, 101, 0, 108, 0, 101, 0, 97, 0, 115, 0, 101, 0,
				38, 0, 73, 0, 110, 0, 104, 0, 101, 0, 114, 0, 105, 0, 116, 0, 97, 0, 110, 0, 99, 0, 101, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0,
				32, 0, 123, 0, 32, 0, 103, 0, 101, 0, 116, 0, 59, 0,
				115, 0, 101, 0, 97, 0, 108, 0, 101, 0, 100, 0, 32, 0,
				77, 0, 111, 0, 100, 0, 117, 0, 108, 0, 101, 0, 32, 0, 82, 0, 101, 0, 102, 0, 101, 0, 114, 0, 101, 0, 110, 0, 99, 0, 101, 0,
				77, 0, 101, 0, 109, 0, 98, 0, 101, 0, 114, 0, 32, 0, 84, 0, 121, 0, 112, 0, 101, 0,
				114, 0, 101, 0, 97, 0, 100, 0, 111, 0, 110, 0, 108, 0, 121, 0, 32, 0,
				38, 0, 84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 32, 0, 105, 0, 110, 0, 102, 0, 111, 0,
				73, 0, 110, 0, 105, 0, 116, 0, 86, 0, 97, 0, 108, 0, 117, 0, 101, 0,
				68, 0, 97, 0, 116, 0, 101, 0,
				71, 0, 101, 0, 110, 0, 101, 0, 114, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0,
				83, 0, 101, 0, 108, 0, 101, 0, 99, 0, 116, 0, 32, 0, 38, 0, 65, 0, 108, 0, 108, 0,
				69, 0, 110, 0, 99, 0, 73, 0, 68, 0,
				78, 0, 101, 0, 119, 0, 83, 0, 108, 0, 111, 0, 116, 0,
				84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 32, 0, 86, 0, 97, 0, 108, 0, 117, 0, 101, 0, 32, 0, 40, 0, 104, 0, 101, 0, 120, 0, 41, 0, 58, 0,
				38, 0, 67, 0, 111, 0, 112, 0, 121, 0,
				85, 0, 115, 0, 97, 0, 103, 0, 101, 0, 32, 0, 83, 0, 116, 0, 97, 0, 116, 0, 115, 0,
				69, 0, 118, 0, 101, 0, 110, 0, 116, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				77, 0, 86, 0, 73, 0, 68, 0,
				83, 0, 105, 0, 122, 0, 101, 0, 32, 0, 40, 0, 98, 0, 121, 0, 116, 0, 101, 0, 115, 0, 41, 0,
				70, 0, 105, 0, 101, 0, 108, 0, 100, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				76, 0, 111, 0, 99, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0,
				86, 0, 116, 0, 97, 0, 98, 0, 108, 0, 101, 0, 76, 0, 97, 0, 121, 0, 111, 0, 117, 0, 116, 0, 77, 0, 97, 0, 115, 0, 107, 0,
				116, 0, 111, 0, 107, 0, 101, 0, 110, 0, 84, 0, 120, 0, 116, 0,
				38, 0, 65, 0, 100, 0, 100, 0, 32, 0, 97, 0, 115, 0, 115, 0, 101, 0, 109, 0, 98, 0, 108, 0, 121, 0, 32, 0, 116, 0, 111, 0, 32, 0, 116, 0, 104, 0, 101, 0, 32, 0, 80, 0, 114, 0, 111, 0, 106, 0, 101, 0, 99, 0, 116, 0,
				32, 0, 101, 0, 118, 0, 101, 0, 110, 0, 116, 0, 32, 0,
				83, 0, 112, 0, 105, 0, 99, 0, 101, 0, 115, 0, 46, 0, 73, 0, 110, 0, 118, 0, 101, 0, 115, 0, 116, 0, 105, 0, 103, 0, 97, 0, 116, 0, 111, 0, 114, 0,
				68, 0, 101, 0, 99, 0, 108, 0, 97, 0, 114, 0, 105, 0, 110, 0, 103, 0, 32, 0, 84, 0, 121, 0, 112, 0, 101, 0,
				118, 0, 97, 0, 114, 0, 97, 0, 114, 0, 103, 0,
				38, 0, 70, 0, 111, 0, 108, 0, 108, 0, 111, 0, 119, 0,
				85, 0, 110, 0, 107, 0, 110, 0, 111, 0, 119, 0, 110, 0,
				112, 0, 114, 0, 105, 0, 118, 0, 97, 0, 116, 0, 101, 0, 32, 0,
				77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 65, 0, 116, 0, 116, 0, 114, 0, 105, 0, 98, 0, 117, 0, 116, 0, 101, 0, 115, 0,
				65, 0, 115, 0, 115, 0, 101, 0, 109, 0, 98, 0, 108, 0, 121, 0, 32, 0, 82, 0, 101, 0, 102, 0, 101, 0, 114, 0, 101, 0, 110, 0, 99, 0, 101, 0,
				69, 0, 118, 0, 97, 0, 108, 0, 117, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0,
				73, 0, 109, 0, 112, 0, 108, 0, 101, 0, 109, 0, 101, 0, 110, 0, 116, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 32, 0, 86, 0, 105, 0, 101, 0, 119, 0, 32, 0, 91, 0, 123, 0, 48, 0, 125, 0, 93, 0,
				32, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 97, 0, 105, 0, 111, 0, 110, 0,
				70, 0, 105, 0, 108, 0, 101, 0, 47, 0, 86, 0, 101, 0, 114, 0, 115, 0, 105, 0, 111, 0, 110, 0, 32, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0,
				67, 0, 111, 0, 110, 0, 116, 0, 101, 0, 120, 0, 116, 0,
				77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 32, 0, 82, 0, 101, 0, 102, 0, 101, 0, 114, 0, 101, 0, 110, 0, 99, 0, 101, 0,
				120, 0, 56, 0,
				32, 0, 84, 0, 111, 0, 107, 0, 101, 0, 110, 0, 32, 0, 73, 0, 110, 0, 102, 0, 111, 0, 114, 0, 109, 0, 101, 0, 114, 0,
				120, 0, 52, 0,
				115, 0, 116, 0, 97, 0, 116, 0, 105, 0, 99, 0, 32, 0,
				48, 0, 120, 0,
				83, 0, 112, 0, 101, 0, 99, 0, 105, 0, 97, 0, 108, 0, 86, 0, 101, 0, 114, 0, 115, 0, 105, 0, 111, 0, 110, 0,
				99, 0, 111, 0, 110, 0, 115, 0, 116, 0, 32, 0,
				114, 0, 101, 0, 102, 0, 32, 0,
				70, 0, 117, 0, 108, 0, 108, 0, 78, 0, 97, 0, 109, 0, 101, 0,
				78, 0, 111, 0, 116, 0, 32, 0, 102, 0, 111, 0, 117, 0, 110, 0, 100, 0,
				80, 0, 114, 0, 105, 0, 118, 0, 97, 0, 116, 0, 101, 0, 86, 0, 101, 0, 114, 0, 115, 0, 105, 0, 111, 0, 110, 0,
				111, 0, 117, 0, 116, 0, 32, 0,
				85, 0, 115, 0, 97, 0, 103, 0, 101, 0, 32, 0, 83, 0, 116, 0, 97, 0, 116, 0, 115, 0, 91, 0, 123, 0, 48, 0, 125, 0, 93, 0,
				67, 0, 111, 0, 112, 0, 121, 0, 114, 0, 105, 0, 103, 0, 104, 0, 116, 0,
				91, 0, 111, 0, 117, 0, 116, 0, 93, 0, 32, 0,
				86, 0, 97, 0, 108, 0, 117, 0, 101, 0, 32, 0, 123, 0, 48, 0, 125, 0, 32, 0, 105, 0, 110, 0, 32, 0, 123, 0, 49, 0, 125, 0, 32, 0, 69, 0, 110, 0, 117, 0, 109, 0, 32, 0, 78, 0, 111, 0, 116, 0, 32, 0, 70, 0, 111, 0, 117, 0, 110, 0, 100, 0,
				105, 0, 110, 0, 116, 0, 101, 0, 114, 0, 110, 0, 97, 0, 108, 0, 32, 0, 112, 0, 114, 0, 111, 0, 116, 0, 101, 0, 99, 0, 116, 0, 101, 0, 100, 0, 32, 0,
				91, 0, 108, 0, 99, 0, 105, 0, 100, 0, 93, 0, 32, 0,
				68, 0, 66, 0, 50, 0, 67, 0, 69, 0, 57, 0, 54, 0, 52, 0, 45, 0, 49, 0, 55, 0, 53, 0, 69, 0, 45, 0, 52, 0, 48, 0, 97, 0, 51, 0, 45, 0, 66, 0, 50, 0, 51, 0, 67, 0, 45, 0, 70, 0, 54, 0, 56, 0, 48, 0, 50, 0, 51, 0, 65, 0, 55, 0, 68, 0, 50, 0, 69, 0, 69, 0,
				66, 0, 97, 0, 115, 0, 101, 0, 32, 0, 84, 0, 121, 0, 112, 0, 101, 0,
				68, 0, 111, 0, 32, 0, 121, 0, 111, 0, 117, 0, 32, 0, 119, 0, 97, 0, 110, 0, 116, 0, 32, 0, 116, 0, 111, 0, 32, 0, 97, 0, 110, 0, 97, 0, 108, 0, 121, 0, 122, 0, 101, 0, 32, 0, 102, 0, 117, 0, 108, 0, 108, 0, 32, 0, 112, 0, 114, 0, 111, 0, 106, 0, 101, 0, 99, 0, 116, 0, 32, 0, 40, 0, 99, 0, 108, 0, 105, 0, 99, 0, 107, 0, 32, 0, 89, 0, 101, 0, 115, 0, 41, 0, 32, 0, 111, 0, 114, 0, 32, 0, 99, 0, 117, 0, 114, 0, 114, 0, 101, 0, 110, 0, 116, 0, 32, 0, 97, 0, 115, 0, 115, 0, 101, 0, 109, 0, 98, 0, 108, 0, 121, 0, 32, 0, 40, 0, 99, 0, 108, 0, 105, 0, 99, 0, 107, 0, 32, 0, 78, 0, 111, 0, 41, 0, 63, 0,
				85, 0, 115, 0, 97, 0, 103, 0, 101, 0, 32, 0, 83, 0, 116, 0, 97, 0, 116, 0, 105, 0, 115, 0, 116, 0, 105, 0, 116, 0, 99, 0, 115, 0,
				84, 0, 114, 0, 97, 0, 110, 0, 115, 0, 108, 0, 97, 0, 116, 0, 101, 0, 69, 0, 110, 0, 117, 0, 109, 0, 86, 0, 97, 0, 108, 0, 117, 0, 101, 0, 58, 0, 32, 0, 91, 0, 101, 0, 110, 0, 117, 0, 109, 0, 84, 0, 121, 0, 112, 0, 101, 0, 93, 0, 32, 0, 105, 0, 115, 0, 32, 0, 110, 0, 117, 0, 108, 0, 108, 0,
				80, 0, 114, 0, 105, 0, 118, 0, 97, 0, 116, 0, 101, 0, 66, 0, 117, 0, 105, 0, 108, 0, 100, 0,
				91, 0, 111, 0, 112, 0, 116, 0, 105, 0, 111, 0, 110, 0, 97, 0, 108, 0, 93, 0, 32, 0
			};
			// Little-endian UTF-16 takes the first byte of each pair as the low byte of the char.
			// Any other encoding would change every decoded text and the meaning of each byte
			// length above.
			textEncoding = System.Text.Encoding.Unicode;
		}
	}
}
