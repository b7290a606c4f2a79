using JalveVex.Utils;
using System;

#pragma warning disable 1591
namespace App.Resources
{
	#region ValueBoxer
	public partial class ValueBoxer
	{
		#region ValueReader
		public partial class ValueReader : DiagnosticsHost.ReaderBase
		{
			#region Values

			/// <summary>
			/// No check is made; null is stored as given.
			/// </summary>
			public DiagnosticsHost.ValueSource Source
			{
				get { return this.source; }
				set { this.source = value; }
			}

			/// <summary>
			/// A stored value of another type throws InvalidCastException here; null passes
			/// through.
			/// </summary>
			public Version GetVersion(string key)
			{
				return (Version)this.ReadValue(key, ValueBoxer.ValueReader.ValueKind.Version);
			}

			public string GetString(string key)
			{
				return (string)this.ReadValue(key, ValueBoxer.ValueReader.ValueKind.String);
			}

			#endregion
		}
		#endregion
	}

	#endregion
}
#pragma warning restore 1591
