/*
 * Turns a CodeDom-style tree into source text in two passes for each namespace. GenerateNamespace
 * first calls GenerateTypes with inImplementation false and skipImplementation true, so
 * GenerateType writes only type and member declarations. It then runs GenerateTypes again with
 * inImplementation true, so the same types yield only member bodies. The fields inImplementation,
 * skipImplementation, isNested and outerType are instance state that the member and type
 * generators read to choose between a bare declaration, a name qualified by the owning type, and a
 * body written through WriteBody. Declarations are ordered by MemberOrderComparer from category
 * and access values kept in each member's UserData. The statement and expression overrides write
 * keywords and punctuation taken from StringTable and raise or lower the indent around nested
 * statement lists.
 */
using System;
using System.Collections.Generic;
using R   = System.Reflection;
using RE  = System.Reflection.Emit;
using SCG = System.CodeDom.Compiler;
using SC  = System.CodeDom.Compiler;
using CD  = System.CodeDom;
namespace App.Resources
{
	internal partial class CSharpCodeGenerator2 : CodeGeneratorBase
	{
	#region constructor

		internal CSharpCodeGenerator2 (CodeConverter converter) : base (converter) { }
	#endregion // constructor

		/// <summary>
		/// Primary sort key for member declarations: the numeric values set the order, so fields
		/// (0) come first and Others (7) last.
		/// </summary>
		private enum MemberCategory : int
		{
			Fields = 0,
			Constructors = 1,
			Properties = 2,
			Methods = 3,
			Events = 4,
			NestedTypes = 5,
			EnumMembers = 6,
			Others = 7
		}

		/// <summary>
		/// Secondary sort key, used only when two members share a MemberCategory; lower values sort
		/// first.
		/// </summary>
		private enum MemberAccess : int
		{
			Public = 0,
			Internal = 1,
			Protected = 2,
			ProtectedInternal = 3,
			Private = 4,
			PrivateProtected = 5,
			Static = 6,
			Instance = 7
		}

		/// <summary>
		/// Orders CodeTypeMember objects by the MemberCategory in their UserData, then by the
		/// MemberAccess in their UserData. Members that are equal on both keys compare as 0, and
		/// nothing further breaks the tie.
		/// </summary>
		private class MemberOrderComparer : System.Collections.IComparer
		{
			public int Compare(Object x, Object y)
			{
				CD.CodeTypeMember left = (CD.CodeTypeMember)x;
				CD.CodeTypeMember right = (CD.CodeTypeMember)y;
				// Unboxing needs a MemberCategory entry in UserData; a member without one makes
				// this cast throw instead of sorting.
				CSharpCodeGenerator2.MemberCategory leftCategory = (CSharpCodeGenerator2.MemberCategory)left.UserData[UserDataKey.MemberCategory];
				CSharpCodeGenerator2.MemberCategory rightCategory = (CSharpCodeGenerator2.MemberCategory)right.UserData[UserDataKey.MemberCategory];

				if (leftCategory != rightCategory)
				{
					return leftCategory.CompareTo(rightCategory);
				}

				CSharpCodeGenerator2.MemberAccess leftAccess = (CSharpCodeGenerator2.MemberAccess)left.UserData[UserDataKey.MemberAccess];
				CSharpCodeGenerator2.MemberAccess rightAccess = (CSharpCodeGenerator2.MemberAccess)right.UserData[UserDataKey.MemberAccess];
				return leftAccess.CompareTo(rightAccess);
			}
		}

		/// <summary>
		/// Chunk width for QuoteStringLiteral: after each character whose index is a positive
		/// multiple of 80, a separator is inserted into the literal.
		/// </summary>
		private const int MaxStringChunk = 80;

		/// <summary>
		/// When true, GenerateType does not follow a type's declaration with its implementation at
		/// once. GenerateNamespace sets it for its first pass so that all bodies come later in one
		/// section.
		/// </summary>
		bool skipImplementation = false;

		/// <summary>
		/// Base feature set. SupportsFeature also accepts ChainedConstructorArguments and
		/// NestedTypes on top of these flags.
		/// </summary>
		private const SCG.GeneratorSupport SupportedFeatures =
			SCG.GeneratorSupport.ArraysOfArrays |
			SCG.GeneratorSupport.EntryPointMethod |
			SCG.GeneratorSupport.GotoStatements |
			SCG.GeneratorSupport.MultidimensionalArrays |
			SCG.GeneratorSupport.StaticConstructors |
			SCG.GeneratorSupport.TryCatchStatements |
			SCG.GeneratorSupport.ReturnTypeAttributes |
			SCG.GeneratorSupport.DeclareValueTypes |
			SCG.GeneratorSupport.DeclareEnums |
			SCG.GeneratorSupport.DeclareDelegates |
			SCG.GeneratorSupport.DeclareInterfaces |
			SCG.GeneratorSupport.DeclareEvents |
			SCG.GeneratorSupport.AssemblyAttributes |
			SCG.GeneratorSupport.ParameterAttributes |
			SCG.GeneratorSupport.ReferenceParameters |
			SCG.GeneratorSupport.MultipleInterfaceMembers |
			SCG.GeneratorSupport.PublicStaticMembers |
			SCG.GeneratorSupport.ComplexExpressions |
			SCG.GeneratorSupport.Win32Resources;

		/// <summary>
		/// Selects the pass. False means signatures and modifiers are written; true means qualified
		/// names and bodies. It starts true, so a type generated outside GenerateNamespace goes
		/// straight to the body branch of GenerateType.
		/// </summary>
		bool inImplementation = true;
		/// <summary>
		/// When set, type, constructor and method names are written as outerType.Name plus a
		/// separator plus the inner name, so outerType must be non-null whenever this is true.
		/// </summary>
		bool isNested = false;
		CodeTypeDeclaration2 outerType = null;

		/// <summary>
		/// The base writes the unit's contents first. Assembly attributes follow only when there
		/// are any and are tagged with a target string, and a blank line always ends the unit.
		/// </summary>
		protected override void GenerateCompileUnit(CD.CodeCompileUnit unit)
		{
			base.GenerateCompileUnit(unit);

			if (unit.AssemblyCustomAttributes.Count > 0)
			{
				OutputAttributes(unit.AssemblyCustomAttributes, false, StringTable.LookupString3402Of20());
				Output.WriteLine();
			}

			Output.WriteLine();
		}

		/// <summary>
		/// Order matters here: comments, namespace start, the declaration-section keyword and
		/// block, and imports must all precede the first GenerateTypes call, because that call
		/// writes into the open block.
		/// </summary>
		protected override void GenerateNamespace(CD.CodeNamespace ns)
		{
			GenerateComments(ns.Comments);
			GenerateNamespaceStart(ns);
			Output.WriteKeyword(StringTable.DecodeAt142Len18());
			Output.BeginBlock(null);
			Output.WriteLine();
			GenerateImports(ns);

			// Declaration pass: GenerateType now writes signatures only and sorts each type's
			// members.
			inImplementation = false;
			// The bodies follow once, after the section keyword below, not after each declaration.
			skipImplementation = true;

			// Types in the declaration block sit one level deeper. The matching decrement after
			// EndBlock returns the indent to where it was on entry.
			int num = GetIndent();
			SetIndent(num + 1);
			GenerateTypes(ns);
			Output.EndBlock();

			Output.WriteLine();

			num = GetIndent();
			SetIndent(num - 1);

			// Opens the implementation section, into which the second GenerateTypes call writes
			// every member body.
			Output.WriteKeyword(StringTable.cxj());
			Output.BeginBlock(null);
			Output.WriteLine();

			// Both flags are restored to their defaults, so any later standalone GenerateType call
			// writes a declaration followed by its implementation.
			inImplementation = true;
			skipImplementation = false;
			GenerateTypes(ns);

			// Runs before the final EndBlock, so a named namespace's closing keyword is written
			// inside the implementation block.
			GenerateNamespaceEnd(ns);

			Output.EndBlock();
		}

		/// <summary>
		/// A null or empty namespace name writes nothing here. Otherwise the indent drops one level
		/// before the closing keyword and block end are written.
		/// </summary>
		protected override void GenerateNamespaceEnd(CD.CodeNamespace ns)
		{
			if (ns.Name != null && ns.Name.Length > 0)
			{
				int num = GetIndent();
				SetIndent(num - 1);
				Output.WriteKeyword(StringTable.LookupString20174Of8());
				Output.WriteLine();
				Output.EndBlock();
			}
		}

		/// <summary>
		/// Writes a type header. It marks the declaration with its source symbol, writes a comment
		/// line naming the type (qualified by outerType when nested, plus a second comment line),
		/// then writes the keyword, the name and a separator.
		/// </summary>
		protected override void GenerateTypeStart(CodeTypeDeclaration2 type)
		{
			Output.MarkDeclaration(type.UserData[UserDataKey.Source]);
			Output.WriteLine();

			if (isNested)
			{
				Output.WriteComment(
					StringTable.czd() +
					outerType.Name +
					StringTable.SegmentAt106Len2() +
					type.Name +
					StringTable.LookupString9340Of16());
				Output.WriteLine();
				Output.WriteComment(StringTable.LookupString18202Of44());
			}
			else
			{
				Output.WriteComment
					(StringTable.czd() + type.Name + StringTable.LookupString9340Of16());
			}

			Output.WriteLine();

			Output.WriteKeyword(StringTable.LookupString8054Of10());

			if (isNested)
			{
				OutputIdentifier(outerType.Name + StringTable.SegmentAt106Len2() + type.Name,
					outerType.UserData[UserDataKey.Source], false);
			}
			else
			{
				OutputIdentifier(type.Name, type.UserData[UserDataKey.Source], false);
			}

			Output.Write(StringTable.DecodeAt20914Len6());

			// Write out base types
			//
			if (!type.IsStruct && !type.IsEnum)
			{
				WriteClassKind(type);

				if (type.TypeParameters().Count > 0)
				{
					OutputTypeParameters(type);
					OutputConstraints(type);
				}
				else
				{
					Output.Write(StringTable.DecodeTextAt380Len2());
					bool flag2 = true;

					foreach (CD.CodeTypeReference typeRef in
						type.BaseTypes)
					{
						if (flag2)
						{
							flag2 = false;
						}
						else
						{
							Output.Write(StringTable.SegmentAt416Len4());
						}

						OutputType(typeRef);
					}

					Output.Write(StringTable.DecodeTextAt394Len2());
				}
			}
			else if (type.IsEnum)
			{
				// Enums stop before BeginBlock, so no block is opened. The enum path in
				// GenerateType writes its own member list and terminator.
				return;
			}
			else if (type.IsStruct)
			{
				// Structs get their keyword and no base-type list before the block opens.
				Output.WriteKeyword(StringTable.cxv());
			}

			Output.BeginBlock(type);
		}

		/// <summary>
		/// Closes the block that GenerateTypeStart opened, with an end keyword and terminator. When
		/// the current type is a delegate, nothing is written and no EndBlock is called.
		/// </summary>
		protected override void GenerateTypeEnd(CodeTypeDeclaration2 type)
		{
			if (!IsCurrentDelegate())
			{
				Output.WriteLine();
				Output.WriteKeyword(StringTable.DecodeAt1718Len6());
				Output.WriteLine(StringTable.ctz());
				Output.EndBlock();
			}
		}

		/// <summary>
		/// Declaration pass for an enum: the header, then member names joined by the separator and
		/// a closing token. For example, members Red and Green give Red, separator, Green. This
		/// returns before SetCurrentType, so the enum never becomes the current type in this pass.
		/// </summary>
		protected override void GenerateType(CodeTypeDeclaration2 type)
		{
			// If it's an enumerated type short-circuit all other
			// Processing
			//
			if (type.IsEnum && !inImplementation)
			{
				GenerateTypeStart(type);
				Output.Write(StringTable.LookupString3326Of4());

				for (int i = 0; i < type.Members.Count; i++)
				{
					CD.CodeTypeMember mbr = type.Members[i];
					if (i != 0)
					{
						Output.Write(StringTable.SegmentAt416Len4());
					}

					Output.WriteReference(mbr.Name,
						mbr.UserData[UserDataKey.Source]);
				}

				Output.WriteLine(StringTable.LookupString8980Of6());
				return;
			}

			// Must come before any member output, because the member generators call
			// IsCurrentClass, IsCurrentStruct, IsCurrentInterface and GetCurrentType to decide
			// what to write.
			SetCurrentType(type);

			if (!inImplementation)
			{
				// Sorting happens only in the declaration pass, so declarations follow
				// MemberOrderComparer order. Bodies follow whatever order the members are in at
				// the later pass.
				SortMembers(type);
				GenerateComments(type.Comments);
				WriteTypeAttributes(type);
				GenerateTypeStart(type);

				int num = GetIndent();
				SetIndent(num + 1);
				GenerateMemberDeclarations(type);
				num = GetIndent();
				SetIndent(num - 1);

				GenerateTypeEnd(type);
				// Outside GenerateNamespace's first pass, the implementation keyword is written at
				// once and GenerateType recurses with inImplementation true. That call takes the
				// body branch, so the recursion goes exactly one level deep before the flag is
				// cleared again.
				if (!skipImplementation)
				{
					inImplementation = true;
					Output.WriteKeyword(StringTable.cxj());
					Output.WriteLine();
					GenerateType(type);
					inImplementation = false;
				}
			}
			else
			{
				WriteTypeAttributes(type);
				GenerateMemberBodies(type);
			}
		}

		/// <summary>
		/// Writes the modifier keywords that follow a method's signature in the declaration pass.
		/// It needs the TypeDefinition kept under UserDataKey.Source; the cast throws if that entry
		/// is some other type.
		/// </summary>
		private void GenerateMethodModifiers(CodeMethodDeclaration method)
		{
			CodeModel.TypeDefinition definition =
				(CodeModel.TypeDefinition)
					method.UserData[UserDataKey.Source];
			// A method the converter made no definition for (a lambda's) has no modifiers.
			if (definition == null)
			{
				return;
			}

			// Counts the methods on the declaring type that share this method's name, stopping at
			// two. For example, methods Foo, Foo and Bar give i = 2 at the second Foo, the loop
			// breaks, and the overload keyword is written.
			CodeModel.TypeSymbol declaringType =
				((CodeModel.SymbolSource) definition
					).GetDeclaringType();

			if (declaringType != null)
			{
				CodeModel.TypeDefinition[] methods =
					declaringType.GetMethods();
				int i = 0;
				foreach (CodeModel.TypeDefinition item in methods)
				{
					if (((CodeModel.NamedItem)
						item).GetName() == method.Name)
					{
						++i;
						if (i > 1)
							break;
					}
				}

				if (i > 1)
				{
					Output.WriteKeyword(StringTable.LookupString14198Of20());
				}
			}

			if (definition.IsStatic())
			{
				Output.WriteKeyword(StringTable.LookupString13754Of16());
			}

			R.MethodAttributes attrs = definition.GetMethodAttributes();

			// When the Final, Virtual and NewSlot bits (VtableLayoutMask equals NewSlot) are all
			// set, attrs is reset to PrivateScope (0). That clears the Virtual bit, so the switch
			// below writes no virtual-kind keyword for such a method.
			if((attrs & R.MethodAttributes.Final) != 0
				&& (attrs & R.MethodAttributes.Virtual) != 0
				& ((attrs & R.MethodAttributes.VtableLayoutMask)) != 0)
			{
				attrs = R.MethodAttributes.PrivateScope;
			}

			// Only virtual methods on a type that is not an interface get a keyword here. The four
			// cases cover every combination of the NewSlot and Abstract bits; for example, Virtual
			// with NewSlot and without Abstract takes the VtableLayoutMask case.
			if ((attrs & R.MethodAttributes.Virtual) != 0
				&& ((CodeModel.SymbolSource)definition
					).GetDeclaringType() != null
				&& !((CodeModel.SymbolSource)definition
					).GetDeclaringType().IsInterface()
				)
			{
				switch (attrs & (R.MethodAttributes.VtableLayoutMask |
					R.MethodAttributes.Abstract))
				{
				case R.MethodAttributes.PrivateScope:
					Output.WriteKeyword(StringTable.LookupString6706Of20());
					break;
				case R.MethodAttributes.VtableLayoutMask:
					Output.WriteKeyword(StringTable.LookupString12324Of18());
					break;
				case R.MethodAttributes.Abstract:
					Output.WriteKeyword(StringTable.LookupString6706Of40());
					break;
				case R.MethodAttributes.VtableLayoutMask |
					R.MethodAttributes.Abstract:
					Output.WriteKeyword(StringTable.LookupString12324Of40());
					break;
				}
			}

			// For static methods, a second keyword is chosen by whether the CodeDom method has
			// statements: an empty statement list selects a different keyword from a non-empty
			// one.
			if (definition.IsStatic())
			{
				if (method.Statements.Count == 0)
				{
					Output.WriteKeyword(StringTable.LookupString23420Of20());
				}
				else
				{
					Output.WriteKeyword(StringTable.LookupString13754Of16());
				}
			}
		}

		/// <summary>
		/// Writes one method: attributes, the kind keyword, a name prefixed according to the pass,
		/// parameters, the return type and the terminator. It then writes the body in the
		/// implementation pass or the trailing modifiers in the declaration pass.
		/// </summary>
		protected override void GenerateMemberSignature
			(CodeMethodDeclaration method, CodeTypeDeclaration2 type, CodeGeneratorBase.GeneratorFlags flags = default(CodeGeneratorBase.GeneratorFlags))
		{

			// Members are emitted only inside a class, a struct, or the context that IsCurrentInterface()
			// reports. Anything else returns before any output.
			if (!IsCurrentClass() && !IsCurrentStruct() && !IsCurrentInterface())
			{
				return;
			}

			// Return-type attributes are written before the method's own attributes and carry a
			// target string so they apply to the return value.
			if (method.ReturnTypeCustomAttributes.Count > 0)
			{
				OutputAttributes(
					method.ReturnTypeCustomAttributes, false, StringTable.LookupString12604Of16());
			}

			if (method.CustomAttributes.Count > 0)
			{
				OutputAttributes(method.CustomAttributes, false);
			}

			// This is null for methods without a TypeDefinition symbol. Every later use of
			// definition or msig checks for null and falls back to the CodeDom data.
			CodeModel.TypeDefinition definition =
				method.GetSymbol() as CodeModel.TypeDefinition;

			Output.WriteLine();
			Output.MarkDeclaration(method.UserData[UserDataKey.Source]);
			// Without a definition (a lambda's method) the CodeDom return type picks the keyword.
			if (definition != null)
			{
				GenerateMethodKind(definition);
			}
			else
			{
				Output.WriteKeyword(IsVoid(method.ReturnType) ? StringTable.LookupString9154Of20() : StringTable.LookupString2258Of18());
			}

			string name = string.Empty;

			// Declaration pass: only an explicit implementation gets a prefix, namely the
			// implemented type and a separator. Implementation pass: the owning type's name and a
			// separator, for example type Foo and method Bar give Foo, separator, Bar.
			if (!inImplementation)
			{
				// If the member is actually an explicit implementation
				// of another type or interface we need to emit the specialization
				// on to the actual declaring name
				//
				if (method.PrivateImplementationType != null)
				{
					name += GetTypeOutput(method.PrivateImplementationType);
					name += StringTable.SegmentAt106Len2();
				}
			}
			else if (type != null)
			{
				if (isNested)
				{
					name += outerType.Name + StringTable.SegmentAt106Len2() + type.Name;
				}
				else
				{
					name += type.Name;
				}

				name += StringTable.SegmentAt106Len2();
			}

			// A lambda (written inline, with no type) is an anonymous method: no name.
			if (flags != CodeGeneratorBase.GeneratorFlags.Inline)
			{
				name += method.Name;
			}
			// With the Inline flag, name holds only the prefix built above, which is empty in the
			// declaration pass when there is no PrivateImplementationType.
			OutputIdentifier(name, method.GetSymbol(), false);

			if (method.TypeParameters().Count > 0)
			{
				OutputTypeParameters(method);
			}

			// A static method with no statements gets no parameter list, constraints or return
			// type. Every other method gets all three where they apply.
			if ((method.Attributes & CD.MemberAttributes.Static)
					!= CD.MemberAttributes.Static ||
				method.Statements.Count != 0)
			{
				CodeModel.TypeDefinition msig =
					method.GetSymbol() as CodeModel.TypeDefinition;

				// Brackets appear only when there are parameters or the symbol is vararg, so a
				// parameterless method is written without brackets at all.
				if (method.Parameters.Count > 0 || (msig != null && msig.IsVarArg()))
				{
					Output.Write(StringTable.cud());
					OutputParameters(method.Parameters);

					// The vararg item goes last, after a separator when real parameters came before it.
					if (msig != null && msig.IsVarArg())
					{
						if (method.Parameters.Count > 0)
						{
							Output.Write(StringTable.SegmentAt416Len4());
						}

						Output.WriteKeyword(StringTable.DecodeAt11548Len20());
					}

					Output.Write(StringTable.DecodeTextAt394Len2());
				}

				if (method.TypeParameters().Count > 0)
				{
					OutputConstraints(method);
				}

				// With a symbol, the return type is written unless its name equals the void-name
				// string. Without a symbol, the CodeDom ReturnType is tested with IsVoid instead.
				if (msig != null ? ((CodeModel.NamedItem)
						msig.GetReturnType()
						).GetName() != StringTable.DecodeTextAt21478Len22() : !IsVoid(method.ReturnType))
				{
					Output.Write(StringTable.cul());
					OutputType(method.ReturnType);
				}
			}

			Output.Write(StringTable.ctz());

			// Bodies are written only in the implementation pass, and only for methods that are
			// not on an interface, not abstract, and not static with an empty statement list.
			if (inImplementation)
			{
				if (!IsCurrentInterface())
				{
					if ((method.Attributes & CD.MemberAttributes.ScopeMask)
						!= CD.MemberAttributes.Abstract
						&&
						((method.Attributes & CD.MemberAttributes.Static)
							!= CD.MemberAttributes.Static ||
							method.Statements.Count != 0))
					{
						// Enter statements
						//
						WriteBody(method.Statements, method);
					}
				}
			}
			else
			{
				GenerateMethodModifiers(method);
			}
		}

		/// <summary>
		/// Writes the keyword that introduces a method. Special-name methods are matched against a
		/// table of name pairs. The mapped name itself is never written; it only shows whether any
		/// pair matched.
		/// </summary>
		private void GenerateMethodKind(CodeModel.TypeDefinition definition)
		{
			string name = ((CodeModel.NamedItem)
					definition).GetName();

			// Each test compares against the current value of name, so a replacement string that
			// equals a later key would be mapped again by that later test.
			if (definition.IsSpecialName())
			{
				if (name == StringTable.DecodeTextAt22324Len24())
				{
					name = StringTable.LookupString10938Of16();
				}
				if (name == StringTable.DecodeTextAt2600Len22())
				{
					name = StringTable.DecodeTextAt2470Len6();
				}
				if (name == StringTable.DecodeTextAt28230Len24())
				{
					name = StringTable.LookupString7054Of6();
				}
				if (name == StringTable.DecodeTextAt22988Len32())
				{
					name = StringTable.LookupString10488Of16();
				}
				if (name == StringTable.DecodeTextAt23508Len28())
				{
					name = StringTable.DecodeTextAt10022Len16();
				}
				if (name == StringTable.DecodeTextAt1244Len24())
				{
					name = StringTable.LookupString1250Of6();
				}
				if (name == StringTable.DecodeTextAt24996Len22())
				{
					name = StringTable.DecodeTextAt9742Len16();
				}
				if (name == StringTable.DecodeTextAt17816Len22())
				{
					name = StringTable.DecodeTextAt9356Len12();
				}
				if (name == StringTable.DecodeTextAt25506Len20())
				{
					name = StringTable.LookupString9042Of14();
				}
				if (name == StringTable.LookupString2110Of26())
				{
					name = StringTable.LookupString2116Of20();
				}
				if (name == StringTable.LookupString10588Of24())
				{
					name = StringTable.LookupString10594Of18();
				}
				if (name == StringTable.LookupString0Of28())
				{
					name = StringTable.LookupString17640Of18();
				}
				if (name == StringTable.LookupString7716Of22())
				{
					name = StringTable.LookupString7490Of20();
				}
				if (name == StringTable.LookupString24568Of34())
				{
					name = StringTable.LookupString2022Of20();
				}
				if (name == StringTable.LookupString27422Of24())
				{
					name = StringTable.LookupString6752Of18();
				}
				if (name == StringTable.LookupString23978Of26())
				{
					name = StringTable.LookupString6406Of20();
				}
				if (name == StringTable.DecodeTextAt296Len22())
				{
					name = StringTable.DecodeTextAt302Len10();
				}
				if (name == StringTable.DecodeTextAt27930Len26())
				{
					name = StringTable.DecodeTextAt5688Len16();
				}
				if (name == StringTable.DecodeTextAt28986Len42())
				{
					name = StringTable.DecodeTextAt3268Len36();
				}
				if (name == StringTable.DecodeTextAt26362Len36())
				{
					name = StringTable.DecodeTextAt4576Len30();
				}
				if (name == StringTable.DecodeTextAt28986Len28())
				{
					name = StringTable.DecodeTextAt3268Len22();
				}
				if (name == StringTable.DecodeTextAt26362Len22())
				{
					name = StringTable.DecodeTextAt3600Len16();
				}
				if (name == StringTable.LookupString23106Of14())
				{
					name = StringTable.SegmentAt2820Len8();
				}
				if (name == StringTable.LookupString28014Of16())
				{
					name = StringTable.SegmentAt2674Len10();
				}
				if (name == StringTable.DecodeTextAt21820Len22())
				{
					name = StringTable.LookupString5922Of16();
				}
				if (name == StringTable.DecodeTextAt30512Len22())
				{
					name = StringTable.LookupString4794Of16();
				}
			}

			if (definition.IsStatic())
			{
				Output.WriteKeyword(StringTable.cvs());
			}

			// Any match above selects one keyword. Otherwise the keyword depends on whether the
			// return type's name equals the void-name string, the same test
			// GenerateMemberSignature uses.
			if (name != ((CodeModel.NamedItem)
					definition).GetName())
			{
				Output.WriteKeyword(StringTable.LookupString7378Of18());
			}
			else if (((CodeModel.NamedItem)
					definition.GetReturnType()).GetName()
					== StringTable.DecodeTextAt21478Len22())
			{
				Output.WriteKeyword(StringTable.LookupString9154Of20());
			}
			else
			{
				Output.WriteKeyword(StringTable.LookupString2258Of18());
			}
		}

		/// <summary>
		/// Writes a constructor in classes and structs only. In the implementation pass the name is
		/// prefixed with the escaped type name (outer.inner when nested) and a separator, and the
		/// body follows.
		/// </summary>
		protected override void GenerateMethod(CodeConstructorDeclaration constructor, CodeTypeDeclaration2 type)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
			{
				return;
			}

			if (constructor.CustomAttributes.Count > 0)
			{
				OutputAttributes(constructor.CustomAttributes, false);
			}

			// A direct cast: a UserData source that is not a TypeDefinition throws, while a
			// missing entry passes null through to WriteReference.
			CodeModel.TypeDefinition msig =
				(CodeModel.TypeDefinition)
					constructor.UserData[UserDataKey.Source];

			Output.WriteLine();

			Output.WriteKeyword(StringTable.LookupString1322Of24());
			string name = string.Empty;

			if (inImplementation)
			{
				if (isNested)
				{
					name += EscapeString(outerType.Name + StringTable.SegmentAt106Len2() + type.Name);
				}
				else
				{
					name += EscapeString(type.Name);
				}

				name += EscapeString(StringTable.SegmentAt106Len2());
			}

			name += EscapeString(StringTable.czw());
			Output.WriteReference(name, msig);

			// As with methods, a constructor without parameters gets no brackets at all.
			if (constructor.Parameters.Count > 0)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(constructor.Parameters);
				Output.Write(StringTable.DecodeTextAt394Len2());
			}

			Output.Write(StringTable.ctz());

			if (inImplementation)
			{
				WriteBody(constructor.Statements, constructor);
			}
		}

		/// <summary>
		/// Static constructor: in the implementation pass the owning type comes from
		/// GetCurrentType, which GenerateType set before it generated the members.
		/// </summary>
		protected override void GenerateTypeMember(CodeStaticConstructorDeclaration constructor)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
			{
				return;
			}

			Output.WriteLine();
			Output.WriteKeyword(StringTable.LookupString29136Of36());
			if (inImplementation)
			{
				if (isNested)
				{
					OutputIdentifier(outerType.Name + StringTable.SegmentAt106Len2() +
						GetCurrentType().Name, constructor.UserData[UserDataKey.Source], false);
				}
				else
				{
					Output.WriteReference
						(GetCurrentType().Name, constructor.UserData[UserDataKey.Source]);
				}
				Output.Write(StringTable.SegmentAt106Len2());
			}
			Output.WriteReference(StringTable.czw(), constructor.UserData[UserDataKey.Source]);

			if (constructor.Parameters.Count > 0)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputParameters(constructor.Parameters);
				Output.Write(StringTable.DecodeTextAt394Len2());
			}

			Output.Write(StringTable.ctz());

			if (inImplementation)
			{
				WriteBody(constructor.Statements, constructor);
			}
		}

		/// <summary>
		/// Brackets the line number and file name between fixed comment fragments, with newlines
		/// before and after, so the marker stands on its own line.
		/// </summary>
		protected override void StartLinePragma(
			CD.CodeLinePragma pragma)
		{
			Output.WriteLine();
			Output.WriteComment(StringTable.LookupString18692Of12());
			Output.WriteComment(pragma.LineNumber.ToString());
			Output.WriteComment(StringTable.DecodeAt17914Len4());
			Output.WriteComment(pragma.FileName);
			Output.WriteComment(StringTable.DecodeAt3366Len2());
			Output.WriteLine();
		}

		protected override void EndLinePragma(
			CD.CodeLinePragma pragma)
		{
			Output.WriteLine();
			Output.WriteComment(StringTable.LookupString25966Of26());
			Output.WriteComment(StringTable.LookupString20182Of24());
		}

		/// <summary>
		/// Builds a quoted literal. Five characters (CR, tab, single quote, NUL and LF) are
		/// replaced by StringTable sequences, and all others are copied as they are. A null text
		/// throws at ToCharArray.
		/// </summary>
		protected string QuoteStringLiteral(string text)
		{
			char[] value = text.ToCharArray();
			System.Text.StringBuilder builder = new System.Text.StringBuilder
				(text.Length + 5);
			builder.Append(StringTable.cqd());
			for (int i = 0; i < value.Length; i++)
			{
				switch (value[i])
				{
					case '\r':
						builder.Append(StringTable.czr());
						break;
					case '\t':
						builder.Append(StringTable.czs());
						break;
					case '\'':
						builder.Append(StringTable.czt());
						break;
					case '\0':
						builder.Append(StringTable.czu());
						break;
					case '\n':
						builder.Append(StringTable.czv());
						break;
					default:
						builder.Append(value[i]);
						break;
				}

				// Checked after character i is appended. For a 200-character string, i = 80 and i
				// = 160 match, so separators follow the 81st and 161st characters.
				if (i > 0 && ((i % MaxStringChunk) == 0))
				{
					// Split up massively long strings
					//
					builder.Append(StringTable.LookupString7600Of14());
				}
			}

			builder.Append(StringTable.cqd());
			return builder.ToString();
		}

		protected override string FormatName(string text)
		{
			return QuoteStringLiteral(text);
		}

		/// <summary>
		/// With initializers, the element type and an indented expression list are written. Without
		/// them, an upper bound is written: a primitive size of 10 is formatted as 9, and a size of
		/// 0 as -1.
		/// </summary>
		protected override void GenerateBlock(
			CodeArrayCreateExpression array)
		{
			CodeExpressionList initializers = array.GetInitializers();

			if (initializers.Count > 0)
			{
				Output.WriteKeyword(StringTable.cyg());
				OutputType(array.GetCreateType());
				Output.Write(StringTable.LookupString27414Of8());
				Output.WriteLine();

				int num = GetIndent();
				SetIndent(num + 1);
				OutputExpressionList(initializers, false, 8, array.GetCreateType());

				num = GetIndent();
				SetIndent(num - 1);

				Output.Write(StringTable.DecodeTextAt394Len2());
			}
			else
			{
				Output.WriteKeyword(StringTable.LookupString27316Of12());
				Output.Write(StringTable.LookupString23642Of8());

				if (array.GetSizeExpression() != null)
				{
					CodePrimitiveExpression prim =
						array.GetSizeExpression() as CodePrimitiveExpression;
					if (prim != null)
					{
						// Convert.ToInt64 throws if the primitive value is not convertible to a
						// number, for example a non-numeric string.
						long l = Convert.ToInt64(prim.GetValue());
						Output.Write(
							string.Format(StringTable.LookupString174Of6(), l - 1));
					}
					else
					{
						// A size that is not a constant is written as the expression followed by
						// fixed text and a number, so the bound is computed in the output instead.
						GenerateExpression((CD.CodeExpression)array.GetSizeExpression());
						Output.Write(StringTable.LookupString26880Of6());
						Output.WriteNumber(StringTable.LookupString124Of2());
					}
				}
				else
				{
					Output.Write(string.Format(
						StringTable.LookupString174Of6(), array.GetSize() - 1));
				}

				Output.Write(StringTable.DecodeAt4030Len2());

				Output.WriteKeyword(StringTable.LookupString904Of8());
				OutputType(array.GetCreateType());
			}
		}

		/// <summary>
		/// Writes the created type, a separator and the constructor name, then the target
		/// expression and member name inside brackets.
		/// </summary>
		protected override void GenerateLoop(
			CodeObjectCreateExpression creation)
		{
			OutputType(creation.GetCreateType());
			Output.Write(StringTable.SegmentAt106Len2());
			Output.WriteReference
				(StringTable.czw(), creation.UserData[UserDataKey.Source]);
			Output.Write(StringTable.DecodeTextAt380Len2());
			GenerateExpression((CD.CodeExpression)creation.GetTargetObject());
			Output.Write(StringTable.SegmentAt106Len2());
			OutputIdentifier(creation.GetMemberName(), null, false);
			Output.Write(StringTable.DecodeTextAt394Len2());
		}

		/// <summary>
		/// A CodeDefaultValueExpression target is written without the member separator; any other
		/// non-null target is followed by the separator before the member name.
		/// </summary>
		protected override void GenerateAssignment(
			CodeDelegateInvokeExpression invoke)
		{
			if (invoke.GetTargetObject() != null)
			{
				GenerateExpression((CD.CodeExpression)invoke.GetTargetObject());
				if (!(invoke.GetTargetObject() is CodeDefaultValueExpression))
				{
					Output.Write(StringTable.SegmentAt106Len2());
				}
			}
			OutputIdentifier(invoke.GetMemberName(), invoke.UserData[UserDataKey.Source], false);
		}

		protected override void GenerateVariableReference(
			CodeVariableReference reference)
		{
			OutputIdentifier(reference.GetVariableName(), null, false);
		}

		/// <summary>
		/// Target followed by bracketed, separator-joined arguments; an empty argument list still
		/// writes both brackets.
		/// </summary>
		protected override void GenerateMethodInvoke(
			ConstructorInvoke invoke)
		{
			GenerateExpression((CD.CodeExpression)invoke.GetTargetObject());
			Output.Write(StringTable.DecodeAt4024Len2());

			bool first = true;
			foreach (CD.CodeExpression index in invoke.GetArguments())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					Output.Write(StringTable.SegmentAt416Len4());
				}
				GenerateExpression(index);
			}

			Output.Write(StringTable.DecodeAt4030Len2());
		}

		/// <summary>
		/// Same layout as GenerateMethodInvoke but with the indexer's indices.
		/// </summary>
		protected override void GenerateCast(
			CodeArrayIndexerExpression indexer)
		{
			GenerateExpression((CD.CodeExpression)indexer.GetTargetObject());
			Output.Write(StringTable.DecodeAt4024Len2());

			bool first = true;
			foreach (CD.CodeExpression index in indexer.GetIndices())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					Output.Write(StringTable.SegmentAt416Len4());
				}
				GenerateExpression(index);
			}

			Output.Write(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateThrow(
			SnippetExpression snippet)
		{
			Output.Write(snippet.GetText());
		}

		/// <summary>
		/// Arguments and their brackets appear only when the argument list is non-empty.
		/// </summary>
		protected override void GenerateCallExpression(
			AttributeList list)
		{
			GenerateOperatorExpression(list.GetMethod());

			if (list.GetArguments().Count > 0)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputExpressionList((System.Collections.IEnumerable)list.GetArguments());
				Output.Write(StringTable.DecodeTextAt394Len2());
			}
		}

		/// <summary>
		/// Targets that are an AttributeArgument or a BinaryOperatorExpression are wrapped in
		/// brackets so the member access binds to the whole expression. After a bracketed
		/// AttributeArgument target, no member separator is written.
		/// </summary>
		protected override void GenerateOperatorExpression(
			AttributeArgument argument)
		{
			if (argument.GetTargetObject() != null)
			{
				if (argument.GetTargetObject() is AttributeArgument)
				{
					Output.Write(StringTable.DecodeTextAt380Len2());
					GenerateExpression((CD.CodeExpression)argument.GetTargetObject());
					Output.Write(StringTable.DecodeTextAt394Len2());
				}
				else
				{
					if (argument.GetTargetObject() is BinaryOperatorExpression)
					{
						Output.Write(StringTable.DecodeTextAt380Len2());
						GenerateExpression((CD.CodeExpression)argument.GetTargetObject());
						Output.Write(StringTable.DecodeTextAt394Len2());
					}
					else
					{
						GenerateExpression((CD.CodeExpression)argument.GetTargetObject());
					}
					if (!(argument.GetTargetObject() is
							CodeDefaultValueExpression))
					{
						Output.Write(StringTable.SegmentAt106Len2());
					}
				}
			}

			// The reflection constructor names (ConstructorInfo.ConstructorName and
			// TypeConstructorName) are replaced by the output's constructor name.
			if (argument.GetMemberName() == R.ConstructorInfo.ConstructorName
				|| argument.GetMemberName() == R.ConstructorInfo.TypeConstructorName)
			{
				OutputIdentifier(StringTable.czw(), argument.UserData[UserDataKey.Source], false);
				return;
			}

			OutputIdentifier(argument.GetMemberName(), argument.UserData[UserDataKey.Source], false);
		}

		protected override void GenerateCatch(
			CodeIndexerReference reference)
		{
			if (reference.GetTargetObject() != null)
			{
				GenerateExpression((CD.CodeExpression)reference.GetTargetObject());
			}

			// Indices and their brackets are written only when at least one index exists; the
			// target is optional.
			if (reference.GetIndices().Count > 0)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputExpressionList((System.Collections.IEnumerable)reference.GetIndices());
				Output.Write(StringTable.DecodeTextAt394Len2());
			}
		}

		protected override void GenerateGoto(
			ArrayCreate creation)
		{
			OutputType(creation.GetCreateType());
			Output.Write(StringTable.SegmentAt106Len2());

			Output.WriteReference
				(StringTable.czw(), null);

			if (creation.GetArguments().Count > 0)
			{
				Output.Write(StringTable.DecodeTextAt380Len2());
				OutputExpressionList((System.Collections.IEnumerable)creation.GetArguments());
				Output.Write(StringTable.DecodeTextAt394Len2());
			}
		}

		/// <summary>
		/// The terminator is written only outside a method body, according to IsInsideMethod.
		/// </summary>
		protected override void GenerateTypeDeclaration(
			CodeExpressionStatement statement)
		{
			GenerateExpression((CD.CodeExpression)statement.GetExpression());

			if (!IsInsideMethod)
			{
				Output.WriteLine(StringTable.ctz());
			}
		}

		/// <summary>
		/// The body is one level deeper than the keywords. A null condition is replaced by a fixed
		/// keyword, so the closing line is always complete.
		/// </summary>
		protected override void GenerateDoWhile (DoWhileStatement statement)
		{
			Output.WriteKeyword(StringTable.cxw());
			Output.WriteLine();

			int num = GetIndent();
			SetIndent(num + 1);

			GenerateStatements((System.Collections.IEnumerable)statement.GetStatements());

			num = GetIndent();
			SetIndent(num - 1);

			Output.WriteLine();

			Output.WriteKeyword(StringTable.czo());
			Output.Write(StringTable.DecodeTextAt380Len2());
			if (statement.GetCondition() != null)
			{
				GenerateExpression((CD.CodeExpression)statement.GetCondition());
			}
			else
			{
				Output.WriteKeyword(StringTable.czn());
			}
			Output.WriteLine(StringTable.DecodeTextAt394Len2());
		}

		/// <summary>
		/// With an expression, a separator and the expression follow the keyword; without one, a
		/// fixed reference is written instead. Both forms end with the terminator.
		/// </summary>
		protected override void GenerateEventReference(
			CodeReturnStatement statement)
		{
			Output.WriteKeyword(StringTable.cze());

			if (statement.GetExpression() != null)
			{
				Output.Write(StringTable.DecodeTextAt36Len2());
				GenerateExpression((CD.CodeExpression)statement.GetExpression());
			}
			else
			{
				Output.WriteReference(StringTable.czf(), null);
			}
			Output.WriteLine(StringTable.ctz());
		}

		/// <summary>
		/// Text without the marker string is written after a separate prefix comment. Text that
		/// contains it is wrapped between two delimiters instead. A null Text throws at IndexOf.
		/// </summary>
		protected override void GenerateComment(CD.CodeComment comment)
		{
			string text = comment.Text;

			if (text.IndexOf(StringTable.DecodeTextAt454Len2()) == -1)
			{
				Output.WriteComment(StringTable.czc());
			}
			else
			{
				text = StringTable.czd() + text + StringTable.cuh();
			}

			Output.WriteComment(text);

			Output.WriteLine();
		}

		protected override void GenerateProperty(
			ReturnStatementSource statement)
		{
			if (statement.GetExpression() != null)
			{
				IModelNode node = statement;
				CodeStatementList list = null;

				// Walks up the parents, recording each CodeStatementList met. It stops at the
				// first one that is not the statement's owner list. If it reaches the root first,
				// list keeps the last list recorded, or null.
				while (node.GetParent() != null)
				{
					node = node.GetParent();
					if (node is CodeStatementList)
					{
						list = node as CodeStatementList;
						if ((object)list != (object)statement.GetOwnerList())
						{
							break;
						}
					}
				}

				Output.WriteKeyword(StringTable.czb());
				Output.Write(StringTable.cyu());
				GenerateExpression((CD.CodeExpression)statement.GetExpression());
				Output.WriteLine(StringTable.ctz());

				// The exit keyword is skipped only when the recorded list is the statement's
				// direct parent and the statement is its last item. For example, with Count 3 and
				// index 2 it is skipped; with index 1 it is written.
				if (list == null
					|| (object)list != (object)statement.GetParent()
					|| statement.GetIndex()
					!= (list.Count - 1))
				{
					Output.WriteKeyword(StringTable.DecodeAt24220Len8());
					Output.WriteLine(StringTable.ctz());
				}
			}
			else
			{
				Output.WriteKeyword(StringTable.DecodeAt24220Len8());
				Output.WriteLine(StringTable.ctz());
			}
		}

		/// <summary>
		/// The true statements are one level deeper than the if keyword. The else keyword is
		/// written at that same deeper level, and the false statements one level deeper still,
		/// before both levels are undone.
		/// </summary>
		protected override void GenerateParameter(
			IfStatementSource statement)
		{
			Output.WriteKeyword(StringTable.ctx());
			GenerateExpression((CD.CodeExpression)statement.GetCondition());

			Output.WriteKeyword(StringTable.cyy());
			Output.WriteLine();

			int num = GetIndent();
			SetIndent(num + 1);
			GenerateStatements((System.Collections.IEnumerable)statement.GetTrueStatements());

			if (statement.GetFalseStatements().Count > 0)
			{
				Output.WriteKeyword(StringTable.DecodeAt8714Len8());
				Output.WriteLine();

				num = GetIndent();
				SetIndent(num + 1);
				GenerateStatements((System.Collections.IEnumerable)statement.GetFalseStatements());

				num = GetIndent();
				SetIndent(num - 1);
			}

			num = GetIndent();
			SetIndent(num - 1);
			Output.WriteKeyword(StringTable.DecodeAt1718Len6());
			Output.WriteLine(StringTable.ctz());
		}

		protected override void GenerateField(
			TryStatementSource statement)
		{
			Output.WriteLine();

			// With both catch clauses and a finally block, the try keyword is written twice with
			// an indent between, so the catch part sits inside an inner try and the finally wraps
			// it. The extra indent is undone before the finally keyword.
			if (statement.GetFinallyStatements().Count > 0
				&& statement.GetCatchClauses().Count > 0)
			{
				Output.WriteKeyword(StringTable.DecodeAt11966Len6());
				Output.WriteLine();
				int num = GetIndent();
				SetIndent(num + 1);
				Output.WriteKeyword(StringTable.DecodeAt11966Len6());
			}
			else
			{
				Output.WriteKeyword(StringTable.DecodeAt11966Len6());
			}

			Output.WriteLine();

			int num_ = GetIndent();
			SetIndent(num_ + 1);
			GenerateStatements((System.Collections.IEnumerable)statement.GetTryStatements());

			num_ = GetIndent();
			SetIndent(num_ - 1);

			if (statement.GetCatchClauses().Count > 0)
			{
				Output.WriteKeyword(StringTable.cxg());
				num_ = GetIndent();
				SetIndent(num_ + 1);
				Output.WriteLine();

				foreach (CatchClauseSource clause in
					statement.GetCatchClauses())
				{
					// A clause counts as catch-all when it has no type or its BaseType equals a
					// fixed type-name string. Unnamed means a null or empty variable name.
					bool catchAll = clause.GetCatchType() == null ||
						clause.GetCatchType().BaseType == StringTable.DecodeTextAt14330Len26();
					bool noName = clause.GetVariableName() == null ||
						clause.GetVariableName().Length == 0;

					// Only a clause that is typed or named gets a header and closing keyword. An
					// untyped, unnamed clause writes just its statements at the handler indent.
					if (!catchAll || !noName)
					{
						Output.WriteKeyword(StringTable.cyv());
						OutputType(clause.GetCatchType());
						Output.WriteKeyword(StringTable.cyw());
					}

					if (!catchAll || !noName)
					{
						Output.WriteLine();
					}

					num_ = GetIndent();
					SetIndent(num_ + 1);
					GenerateStatements((System.Collections.IEnumerable)clause.GetStatements());
					num_ = GetIndent();
					SetIndent(num_ - 1);
					if (!catchAll || !noName)
					{
						Output.WriteKeyword(StringTable.DecodeAt1718Len6());
						Output.WriteLine(StringTable.ctz());
					}
				}

				num_ = GetIndent();
				SetIndent(num_ - 1);
			}

			if (statement.GetFinallyStatements().Count > 0)
			{
				if (statement.GetCatchClauses().Count > 0)
				{
					num_ = GetIndent();
					SetIndent(num_ - 1);
					Output.WriteKeyword(StringTable.cyx());
					Output.WriteLine();
				}

				Output.WriteKeyword(StringTable.DecodeAt1746Len14());
				Output.WriteLine();

				num_ = GetIndent();
				SetIndent(num_ + 1);
				GenerateStatements((System.Collections.IEnumerable)statement.GetFinallyStatements());

				num_ = GetIndent();
				SetIndent(num_ - 1);
			}

			Output.WriteKeyword(StringTable.DecodeAt1718Len6());
			Output.WriteLine(StringTable.ctz());
		}

		/// <summary>
		/// Keyword, then target and value joined by the separator inside brackets, closed by its
		/// own end token.
		/// </summary>
		protected override void GenerateEnumMember(
			CodePropertyAssignment assignment)
		{
			Output.WriteKeyword(StringTable.SegmentAt21392Len14());
			Output.Write(StringTable.DecodeTextAt380Len2());
			GenerateExpression(assignment.GetTarget());
			Output.Write(StringTable.SegmentAt416Len4());
			GenerateExpression((CD.CodeExpression)assignment.GetValue());
			Output.WriteLine(StringTable.cue());
		}

		protected override void GenerateIndexer(
			GotoStatementSource statement)
		{
			Output.WriteKeyword(StringTable.DecodeAt14930Len10());
			Output.Write(statement.GetLabel());
			Output.WriteLine(StringTable.ctz());
		}

		/// <summary>
		/// The label is written one level shallower than the current indent, which is restored
		/// before the optional statement that follows it.
		/// </summary>
		protected override void GenerateAttribute(ExpressionStatementSource statement)
		{
			int num = GetIndent();
			SetIndent(num - 1);

			Output.Write(statement.GetLabel());
			Output.WriteLine(StringTable.DecodeAt396Len2());

			num = GetIndent();
			SetIndent(num + 1);

			if (statement.GetStatement() != null)
			{
				GenerateStatement(statement.GetStatement());
			}
		}

		/// <summary>
		/// Writes name, type separator and type, with the initializer only when present.
		/// </summary>
		protected override void GenerateTypeParameter(
			DeclarationStatementSource statement)
		{
			OutputIdentifier(statement.GetVariableName(), null, false);

			Output.Write(StringTable.cyp());

			OutputType(statement.GetVariableType());

			if (statement.GetInitExpression() != null)
			{
				Output.Write(StringTable.DecodeAt20914Len6());
				GenerateExpression((CD.CodeExpression)statement.GetInitExpression());
			}

			// On its own line: the statement after it starts where it ends.
			Output.WriteLine(StringTable.ctz());
		}

		protected override void GenerateSnippetMember(
			CD.CodeSnippetTypeMember member)
		{
			Output.Write(member.Text);
		}

		/// <summary>
		/// float.ToString() uses the current thread culture's number format.
		/// </summary>
		protected override void GenerateFloat(float value)
		{
			Output.WriteNumber(value.ToString());
		}

		protected override void GenerateLabel(
			VariableReference reference)
		{
			if (reference.GetTargetObject() != null)
			{
				GenerateExpression((CD.CodeExpression)reference.GetTargetObject());
				if (!(reference.GetTargetObject() is
						CodeDefaultValueExpression))
				{
					Output.Write(StringTable.SegmentAt106Len2());
				}
			}
			OutputIdentifier(reference.GetMemberName(), reference.UserData[UserDataKey.Source], false);
		}

		/// <summary>
		/// Opens the attribute bracket on a new line; GenerateReturnTypeAttributes writes the
		/// matching close.
		/// </summary>
		protected override void GenerateAttributes(CD.CodeAttributeDeclarationCollection attributes)
		{
			Output.WriteLine();
			Output.Write(StringTable.DecodeAt4024Len2());
		}

		protected override void GenerateReturnTypeAttributes(CD.CodeAttributeDeclarationCollection attributes)
		{
			Output.Write(StringTable.DecodeAt4030Len2());
		}

		/// <summary>
		/// True only when every requested flag is in the combined set. For example,
		/// ArraysOfArrays|NestedTypes gives true, while adding any flag outside the set makes the
		/// masked value differ, so the result is false.
		/// </summary>
		protected override bool SupportsFeature(SCG.GeneratorSupport feature)
		{
			return (feature & (SupportedFeatures
				| SCG.GeneratorSupport.ChainedConstructorArguments
				| SCG.GeneratorSupport.NestedTypes)) == feature;
		}

		/// <summary>
		/// Null or empty gives false. A leading '&amp;' is removed and the rest is checked only for
		/// identifier validity. Otherwise a reserved word gives false before the validity check
		/// runs.
		/// </summary>
		protected override bool IsKeyword(string identifier)
		{
			if (identifier == null || identifier.Length == 0)
			{
				return false;
			}

			if (identifier[0] == '&')
			{
				identifier = identifier.Substring(1);
			}
			else if (IsReservedWord(identifier))
			{
				return false;
			}

			return SCG.CodeGenerator.IsValidLanguageIndependentIdentifier(identifier);
		}

		/// <summary>
		/// Reserved words gain a fixed prefix so they can stand as names; every other identifier is
		/// returned unchanged.
		/// </summary>
		protected override string EscapeString(string identifier)
		{
			if (IsReservedWord(identifier))
			{
				return StringTable.DecodeAt4Len2() + identifier;
			}
			return identifier;
		}

		/// <summary>
		/// Same test as EscapeString, but with a different prefix string.
		/// </summary>
		protected override string QuoteIdentifier(string identifier)
		{
			if (IsReservedWord(identifier))
			{
				return StringTable.SegmentAt1778Len2() + identifier;
			}
			return identifier;
		}
	}
}
