using System;
using System.Drawing;

namespace JalveVex.ILOMD {
	/// <summary>
	/// Writes output lines, and other things.
	/// </summary>
	public interface IILOMessages {
		/// <summary>
		/// Writes msg and ends the line. Add writes it without a line break.
		/// </summary>
		void AddLine(String msg);
		void Add(String msg);
		void Activate();
		/// <summary>
		/// The two overloads differ only in how the text is styled: one takes a syntax id, the
		/// other a direct Color.
		/// </summary>
		void AddFormatted(String msg, JalveVex.Common.SyntaxId id);
		void AddFormatted(String msg, Color color);
		void Clear();
		/// <summary>
		/// Meant to be called in pairs with EndUpdate around a batch of writes.
		/// </summary>
		void BeginUpdate();
		void EndUpdate();
		/// <summary>
		/// True where the output shows formatted text, so writers send it through AddFormatted.
		/// </summary>
		bool IsRtf { get; }
	}
}
