using System;

namespace App.Shared
{
	/// <summary>
	/// Conversions the assembly locator needs: folder names with environment variables, hex tokens.
	/// </summary>
	public static class ConversionUtilities
	{
		public static string ExpandEnvironmentVariables(string text)
		{
			return text == null ? null : Environment.ExpandEnvironmentVariables(text);
		}

		/// <summary>Two hex digits a byte; a text of odd length or with other characters throws.</summary>
		public static byte[] HexStringToByteArray(string hex)
		{
			if (hex.Length % 2 != 0)
			{
				throw new FormatException(hex);
			}
			byte[] result = new byte[hex.Length / 2];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
			}
			return result;
		}
	}
}
