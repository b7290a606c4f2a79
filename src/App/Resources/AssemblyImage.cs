using System.Text;

namespace App.Resources
{
	/// <summary>How the call tree names a method: its type's and its own name with the parameter types.</summary>
	public enum NameFormat
	{
		/// <summary>"Type --> Module.dll\Namespace.Type.Method(Param, …)", the form of a pasted trace line.</summary>
		FullName,
		/// <summary>"Namespace.Type.Method(Param, …)".</summary>
		Signature,
	}

	/// <summary>
	/// What the call tree (MethodTreeControl, where a loaded assembly is an AssemblyImage) asks of a
	/// loaded assembly beyond the reader's own members.
	/// </summary>
	public partial class BoxedValue
	{
		public static string FormatName(TableEntry member, NameFormat format)
		{
			MemberItem item = member as MemberItem;
			MetadataType type = item != null ? item.OuterType() : null;
			if (type == null)
			{
				return member.Name();
			}
			StringBuilder text = new StringBuilder(TypeName(type)).Append('.').Append(member.Name()).Append('(');
			MethodEntity method = member as MethodEntity;
			ParameterItem[] parameters = method != null ? method.GetParameters() : null;
			for (int i = 0; parameters != null && i < parameters.Length; i++)
			{
				text.Append(i == 0 ? string.Empty : ", ").Append(parameters[i].ParameterType() != null ? parameters[i].ParameterType().Name() : "?");
			}
			text.Append(')');
			return format == NameFormat.Signature ? text.ToString() : type.Name() + " --> " + System.IO.Path.GetFileName(member.Module().Location()) + "\\" + text;
		}

		private static string TypeName(MetadataType type)
		{
			if (type.IsNested() && type.OuterType() != null)
			{
				return TypeName(type.OuterType()) + "+" + type.Name();
			}
			return string.IsNullOrEmpty(type.Namespace()) ? type.Name() : type.Namespace() + "." + type.Name();
		}

		/// <summary>The item that the token names in this assembly; null for a token of no row.</summary>
		public TableEntry ResolveToken(int token)
		{
			PeFile.MetadataReader.MetadataTable table = MetadataReader().Metadata().GetTable(PeFile.MetadataReader.GetTableKind(token));
			int row = PeFile.MetadataReader.GetRowIndex(token);
			return table != null && row >= 0 && row < table.RowCount() ? GetItem(token) : null;
		}
	}
}
