namespace App.Resources
{
	public partial class EventDefinition
	{
		/// <summary>
		/// Column 0 of an Event row.
		/// </summary>
		public System.Reflection.EventAttributes GetEventAttributes()
		{
			return (System.Reflection.EventAttributes)(ushort)Row.GetCell(0).AsInt16();
		}

		/// <summary>
		/// The delegate type named by column 2.
		/// </summary>
		public MetadataType GetEventType()
		{
			return Module2.GetItem(Row.GetCell(2).AsInt32()) as MetadataType;
		}

		/// <summary>
		/// The add, remove, fire and other methods of the event, from its MethodSemantics rows.
		/// </summary>
		public MethodSemanticsPair[] GetMethodSemantics()
		{
			PeFile.MetadataReader.MetadataTable table = Module2.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodSemantics);
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			for (int i = 0; i < table.RowCount(); i++)
			{
				PeFile.MetadataReader.TableRow row = table.RowAt(i);
				if (row.GetCell(2).AsInt32() == MetadataToken())
				{
					result.Add(new MethodSemanticsPair(Module2.GetItemByToken(OuterType(), row.GetCell(1).AsInt32()) as MethodEntity, (PermissionFlags)row.GetCell(0).AsInt32()));
				}
			}
			return (MethodSemanticsPair[])result.ToArray(typeof(MethodSemanticsPair));
		}

		/// <summary>
		/// Column 1 of an Event row.
		/// </summary>
		public override string Name()
		{
			return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
		}

		public override MetadataKind Kind()
		{
			return MetadataKind.Event;
		}
	}
}
