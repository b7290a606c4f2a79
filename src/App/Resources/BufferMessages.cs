/*
 * Collects message text in a private StringBuilder instead of showing it. Every add path,
 * formatted or not, passes the text through DiagnosticsHost.ByteFormat.CleanName and drops any
 * syntax or color argument. IsRtf reports false.
 */
using System.Drawing;
using System.Text;
using JalveVex.Common;
using JalveVex.ILOMD;

namespace App.Resources
{
	public class BufferMessages : IILOMessages
	{
		public void Activate ()
		{
		}

		public void AddLine (string msg)
		{
			// A line is the cleaned message followed by whatever StringTable.hby() returns.
			Add(msg + StringTable.hby());
		}

		public void AddFormatted (string msg, SyntaxId id)
		{
			Add(msg);
		}

		public void AddFormatted (string msg, Color color)
		{
			Add(msg);
		}

		public void Add (string msg)
		{
			buffer.Append(DiagnosticsHost.ByteFormat.CleanName(msg));
		}

		public void Clear ()
		{
			// Clear swaps in a fresh builder rather than emptying the old one.
			buffer = new StringBuilder();
		}

		public bool IsRtf
		{
			get { return false; }
		}

		public void BeginUpdate ()
		{
		}

		public void EndUpdate ()
		{
		}

		private StringBuilder buffer = new StringBuilder();
	}
}
