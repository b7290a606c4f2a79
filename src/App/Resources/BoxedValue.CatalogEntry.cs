using JalveVex.Utils;
using System;
using System.Reflection.Emit;
using System.Windows.Forms;

#pragma warning disable 1591
namespace App.Resources
{
	#region BoxedValue
	public partial class BoxedValue : TableEntry, IDisposable
	{
		#region CatalogEntry

		public partial class CatalogEntry : DiagnosticsHost.SectionBase
		{
			/// <summary>
			/// Stores the array reference itself, so later changes made by the caller are visible
			/// here.
			/// </summary>
			public CatalogEntry(string app, string[] items, MessageWriter writer) : base(app, (string)StringTable.CatalogTitle())
			{
				values = items;
				messageWriter = writer;
			}

			/// <summary>
			/// Runs once, before first use of the type. If a StringTable call throws, every later
			/// use of CatalogEntry throws TypeInitializationException.
			/// </summary>
			static CatalogEntry()
			{
				label1 = (string)StringTable.CatalogText1();
				label2 = (string)StringTable.CatalogText2();
				label3 = (string)StringTable.CatalogText3();
				label4 = (string)StringTable.CatalogText4();
				label5 = (string)StringTable.CatalogText5();
				label6 = (string)StringTable.CatalogText6();
				label7 = (string)StringTable.CatalogText7();
				label8 = (string)StringTable.CatalogText8();
				label9 = (string)StringTable.CatalogText8();
				label10 = (string)StringTable.CatalogText8();
				label11 = (string)StringTable.CatalogText9();
				label12 = (string)StringTable.CatalogText10();
				label13 = (string)StringTable.CatalogText11();
				label14 = (string)StringTable.CatalogText12();
				label15 = (string)StringTable.CatalogText13();
				label16 = (string)StringTable.CommonText1();
				label17 = (string)StringTable.CatalogText14();
				label18 = (string)StringTable.CatalogText15();
				label19 = (string)StringTable.CatalogText16();
				label20 = (string)StringTable.CommonText2();
				label21 = (string)StringTable.CatalogText17();
				resolved = false;
			}
		}
		#endregion
	}
	#endregion
}
#pragma warning restore 1591
