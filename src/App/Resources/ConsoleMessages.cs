/*
 * Writes messages straight to the console, cleaning them with DiagnosticsHost.ByteFormat.CleanName
 * unless constructed with convertText false. Syntax-formatted text is colored by setting
 * Console.ForegroundColor before the write and resetting it afterwards, unless suppressed is set.
 * Color-based formatting ignores the color. IsRtf reports true even though output is plain console
 * text.
 */
using System;
using System.Drawing;
using JalveVex.Common;
using JalveVex.ILOMD;

namespace App.Resources
{
	public class ConsoleMessages : IILOMessages
	{
		private bool suppressed;

		/// <summary>
		/// Keyword, XmlAttribute and NoStringString give yellow, Type green, XmlValue red, and
		/// Comment and String blue. Anything else, including SyntaxId.Null, gives white.
		/// </summary>
		internal static void SetConsoleColor (SyntaxId id)
		{
			switch (id) {
				case SyntaxId.Type:
					System.Console.ForegroundColor = ConsoleColor.Green;
					break;
				case SyntaxId.Keyword:
					System.Console.ForegroundColor = ConsoleColor.Yellow;
					break;
				case SyntaxId.XmlAttribute:
					System.Console.ForegroundColor = ConsoleColor.Yellow;
					break;
				case SyntaxId.XmlValue:
					System.Console.ForegroundColor = ConsoleColor.Red;
					break;
				case SyntaxId.Comment:
				case SyntaxId.String:
					System.Console.ForegroundColor = ConsoleColor.Blue;
					break;
				case SyntaxId.NoStringString:
					System.Console.ForegroundColor = ConsoleColor.Yellow;
					break;
				default:
					System.Console.ForegroundColor = ConsoleColor.White;
					break;
			}
		}
		private bool convert = true;

		public ConsoleMessages ()
		{
		}

		/// <summary>
		/// Passing false writes messages unchanged, skipping CleanName.
		/// </summary>
		public ConsoleMessages (bool convertText)
		{

			convert = convertText;
		}

		public bool GetSuppressed ()
		{
			return suppressed;
		}

		public void SetSuppressed (bool value)
		{
			suppressed = value;
		}

		public void Activate ()
		{
		}

		public void AddLine (string msg)
		{
			Console.WriteLine(convert ? DiagnosticsHost.ByteFormat.CleanName(msg) : msg);
		}

		public void AddFormatted (string msg, SyntaxId id)
		{
			// Suppression only skips coloring; the text is still written.
			if (!suppressed) {
				SetConsoleColor(id);
			}
			Add(msg);
			if (!suppressed) {
				// The reset goes through the default branch, so the color ends as White, not as
				// whatever it was before.
				SetConsoleColor(SyntaxId.Null);
			}
		}

		public void AddFormatted (string msg, Color color)
		{
			Add(msg);
		}

		public void Add (string msg)
		{
			Console.Write(convert ? DiagnosticsHost.ByteFormat.CleanName(msg) : msg);
		}

		public void Clear ()
		{
		}

		public bool IsRtf
		{
			get { return true; }
		}

		public void BeginUpdate ()
		{
		}

		public void EndUpdate ()
		{
		}
	}
}
