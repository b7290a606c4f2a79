using JalveVex.Utils;
using System.Collections;

namespace App.Resources
{
	internal partial class TableSource : DiagnosticsHost.SectionBase
	{
		/// <summary>
		/// Keeps the caller's Hashtable reference, so later changes by the caller show through.
		/// </summary>
		public TableSource(Hashtable entries) : base((string)StringTable.TableSourceText(), (string)StringTable.TableSourceText())
		{
			table = entries;
		}
	}
}
