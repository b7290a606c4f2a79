using System.CodeDom;
using System.Reflection;

namespace App.Resources
{
	/// <summary>
	/// The rest of the MC++ generator: its type header (access, kind), the nested namespace
	/// blocks, the qualified names of the second pass and the writer for hoisted temporaries.
	/// </summary>
	internal partial class CSharpCodeGenerator
	{
		private CodeModel.SourceWriter preambleWriter;
		private CodeModel.SourceWriter secondaryWriter;
		private bool nestedMode;

		private string GetTypePath()
		{
			return typePath;
		}

		private string GetCurrentTypeName()
		{
			return GetCurrentType() != null ? GetCurrentType().Name : string.Empty;
		}

		private void InitializeType(CodeTypeDeclaration2 type)
		{
			SetCurrentType(type);
			memberLevel = 0;
		}

		/// <summary>The temporaries hoisted while the type was written go out after it.</summary>
		private void FinishType()
		{
			Output.Write(preambleWriter.GetText());
			preambleWriter = new CodeModel.SourceWriter();
		}

		private string NewTempName()
		{
			return specialName + (pendingCount++).ToString();
		}

		private void SetNestedMode(bool value)
		{
			nestedMode = value;
		}

		private void GenerateNestedType(CodeInterfaceDeclaration nested)
		{
			GenerateCodeFromType(nested, Output, GetOptions());
		}

		/// <summary>Whether the access keyword goes before the attributes.</summary>
		private bool ModifiersFirst()
		{
			return !optionFlag;
		}

		private void WriteTypeAccess(TypeAttributes attributes)
		{
			TypeAttributes visibility = attributes & TypeAttributes.VisibilityMask;
			if (visibility == TypeAttributes.Public || visibility == TypeAttributes.NestedPublic)
				Output.WriteKeyword(StringTable.PublicKeyword());
			else
				Output.WriteKeyword(StringTable.PrivateKeyword());
		}

		private void WriteTypeKind(TypeAttributes attributes, bool isStruct, bool isEnum)
		{
			if (isEnum)
				Output.WriteKeyword(StringTable.EnumKeywordText());
			else if ((attributes & TypeAttributes.Interface) != 0)
				Output.WriteKeyword(StringTable.InterfaceKeywordText());
			else if (isStruct)
				Output.WriteKeyword(StringTable.StructureKeywordText());
			else
				Output.WriteKeyword(StringTable.ClassKeywordText());
		}

		/// <summary>Members of an MC++ class are private until a public: label.</summary>
		private void WriteTypePrologue(CodeTypeDeclaration2 type)
		{
			SetIndent(GetIndent() - 1);
			Output.WriteKeyword(StringTable.PublicKeyword());
			Output.WriteLine(StringTable.DecodeAt396Len2());
			SetIndent(GetIndent() + 1);
		}

		/// <summary>The constraints of a generic type's arguments (MC++ writes them as comments).</summary>
		private void WriteTypeConstraints(CodeTypeReference type)
		{
			foreach (CodeTypeReference argument in type.TypeArguments)
				Output.WriteComment(StringTable.DecodeTextAt36Len2() + GetTypeOutput(argument));
		}

		/// <summary>One namespace block per dotted part of the name; GenerateNamespaceEnd closes them.</summary>
		private void WriteNamespaceHeader(CodeNamespace ns)
		{
			if (ns.Name == null || ns.Name.Length == 0)
				return;
			foreach (string part in ns.Name.Split('.'))
			{
				Output.WriteKeyword(StringTable.NamespaceKeywordText());
				Output.WriteReference(part, null);
				Output.Write(StringTable.SegmentAt174Len2());
			}
			Output.BeginBlock(ns);
			Output.WriteLine();
			SetIndent(GetIndent() + 1);
		}

		private string GetBaseTypeName(CodeTypeReference type)
		{
			return GetTypeOutput(type);
		}

		/// <summary>A string literal.</summary>
		private string EscapeIdentifier(string text)
		{
			string quote = StringTable.DecodeAt3366Len2();
			return quote + text.Replace("\\", "\\\\").Replace(quote, "\\" + quote).Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + quote;
		}

		/// <summary>Fields and properties are declared in the class, on the first pass only.</summary>
		protected override void GenerateFieldDeclaration(CodeMemberField field)
		{
			if (currentPass == 1)
				base.GenerateFieldDeclaration(field);
		}

		protected override void GeneratePropertyDeclaration(CodeMemberProperty property, CodeTypeDeclaration2 type)
		{
			if (currentPass == 1)
				base.GeneratePropertyDeclaration(property, type);
		}
	}
}
