using System;
using System.Collections;
using System.Windows.Forms;
using App.Resources;
using Diagnostics.Tasks;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Info
{
	/// <summary>
	/// Shows the reports' tables: each in a grid (a ViewNode) that fills its document's holder.
	/// </summary>
	internal class Informer
	{
		public delegate object AddFlyGridDelegate(Control holder, ProjectNode source, FlyGridType type, Hashtable values);

		/// <summary>The report a grid shows: grouped values, flagged values, the project report.</summary>
		public enum FlyGridType
		{
			ClassesFieldsTablePage,
			ClassesTablePage,
			RefCtrlInfoTablePage,
		}

		private static readonly Guid GroupedValuesUid = new Guid("6c1f3a52-0d4e-4b7a-9e21-3f5a8c7d1b01");
		private static readonly Guid FlaggedValuesUid = new Guid("6c1f3a52-0d4e-4b7a-9e21-3f5a8c7d1b02");
		private static readonly Guid ProjectReportUid = new Guid("6c1f3a52-0d4e-4b7a-9e21-3f5a8c7d1b03");

		public Guid GetGroupedValuesBrowserUid()
		{
			return GroupedValuesUid;
		}

		public Guid GetFlaggedValuesBrowserUid()
		{
			return FlaggedValuesUid;
		}

		public Guid GetProjectReportBrowserUid()
		{
			return ProjectReportUid;
		}

		/// <summary>
		/// Adds the grid of a report to holder. Grouped values: each interface (sorted by name) over
		/// the types that implement it. Flagged values: each type with its flags and base type. The
		/// project report's grid comes with its columns only; HierarchyBuilder fills it.
		/// </summary>
		public object AddFlyGrid(Control holder, ProjectNode source, FlyGridType type, Hashtable values)
		{
			ViewNode grid = new ViewNode();
			grid.Dock = DockStyle.Fill;
			if (type == FlyGridType.ClassesFieldsTablePage)
			{
				grid.Columns.Items.AddRange(new Column[] { new HierachyColumn("Interface / type", "Name") { Width = 420 }, new Column("Token", "Token") { Width = 100 } });
				PeFile.MetadataReader metadata = source.GetModule().Metadata();
				foreach (DictionaryEntry entry in Sorted(metadata, values.Keys))
				{
					NodeBase group = new NodeBase(entry.Key, PeFile.MetadataReader.FormatToken((int)entry.Value));
					IList members = values[entry.Value] as IList ?? new object[] { values[entry.Value] };
					foreach (DictionaryEntry member in Sorted(metadata, members))
						group.Items.Add(new NodeBase(member.Key, PeFile.MetadataReader.FormatToken((int)member.Value)));
					grid.Rows.Items.Add(group);
					group.Expanded = true;
				}
			}
			else if (type == FlyGridType.ClassesTablePage)
			{
				grid.Columns.Items.AddRange(new Column[] { new HierachyColumn("Type", "Name") { Width = 300 }, new Column("Flags", "Flags") { Width = 300 }, new Column("Base type", "Base") { Width = 200 } });
				PeFile.MetadataReader metadata = source.GetModule().Metadata();
				PeFile.MetadataReader.MetadataTable types = metadata.GetTable(PeFile.MetadataReader.TableKind.TypeDef);
				foreach (DictionaryEntry entry in Sorted(metadata, values.Keys))
				{
					int flags = types.RowAt(PeFile.MetadataReader.GetRowIndex((int)entry.Value)).GetCell(0).AsInt32();
					grid.Rows.Items.Add(new NodeBase(entry.Key, ((System.Reflection.TypeAttributes)flags).ToString(), metadata.GetTypeName((int)values[entry.Value])));
				}
			}
			else
			{
				string[] captions = { "Assembly", "Types", "Methods", "Fields", "Properties", "Events", "References", "Resources" };
				for (int i = 0; i < captions.Length; ++i)
					grid.Columns.Items.Add(i == 0 ? new HierachyColumn(captions[i], captions[i]) { Width = 200 } : new Column(captions[i], captions[i]) { Width = 80 });
			}
			holder.Controls.Add(grid);
			return grid;
		}

		/// <summary>The tokens as (type name, token) pairs, sorted by name.</summary>
		private static ICollection Sorted(PeFile.MetadataReader metadata, ICollection tokens)
		{
			SortedList sorted = new SortedList(StringComparer.Ordinal);
			foreach (int token in tokens)
				sorted[metadata.GetTypeName(token) + "\0" + token] = token;
			ArrayList pairs = new ArrayList();
			foreach (DictionaryEntry entry in sorted)
				pairs.Add(new DictionaryEntry(((string)entry.Key).Split('\0')[0], entry.Value));
			return pairs;
		}
	}
}
