using System.Collections;
using App.Resources;
using JalveVex.Windows.Forms.Data;

namespace Diagnostics.Tasks
{
	/// <summary>The grid of a report; the project report finds it again in its document.</summary>
	internal class ViewNode : JalveVex.Windows.Forms.AdvGrid
	{
	}

	/// <summary>The project report: what each assembly of the project holds.</summary>
	internal static class HierarchyBuilder
	{
		private static readonly PeFile.MetadataReader.TableKind[] Counted =
		{
			PeFile.MetadataReader.TableKind.TypeDef, PeFile.MetadataReader.TableKind.MethodDef, PeFile.MetadataReader.TableKind.FieldDef,
			PeFile.MetadataReader.TableKind.PropertyDef, PeFile.MetadataReader.TableKind.EventDef, PeFile.MetadataReader.TableKind.AssemblyRef,
			PeFile.MetadataReader.TableKind.ManifestResource,
		};

		/// <summary>Each source's name to its rows of types, methods, fields, properties, events, references and resources.</summary>
		public static Hashtable BuildForRcInfo(ProjectNode[] sources, ReportTaskBase task)
		{
			Hashtable result = new Hashtable();
			task.InitProgress(sources.Length);
			for (int i = 0; i < sources.Length; ++i)
			{
				PeFile.MetadataReader metadata = sources[i].GetModule().Metadata();
				int[] counts = new int[Counted.Length];
				for (int k = 0; k < counts.Length; ++k)
					counts[k] = metadata.GetTable(Counted[k]).RowCount();
				result[((ProjectItemNode)sources[i]).GetSourceName()] = counts;
				task.StepProgress(i + 1);
			}
			return result;
		}

		/// <summary>Puts one row a source into the view, sorted by name, in place of the rows it had.</summary>
		public static void UpdateRefCtrlInfoTablePage(ViewNode view, Hashtable values)
		{
			if (view == null)
				return;
			view.Rows.Items.Clear();
			foreach (DictionaryEntry entry in new SortedList(values, System.StringComparer.Ordinal))
			{
				ArrayList cells = new ArrayList();
				cells.Add(entry.Key);
				foreach (int count in (int[])entry.Value)
					cells.Add(count);
				view.Rows.Items.Add(new NodeBase(cells.ToArray()));
			}
		}
	}
}
