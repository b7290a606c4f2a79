using System;
using System.Collections.Generic;
using R   = System.Reflection;
using RE  = System.Reflection.Emit;
using SCG = System.CodeDom.Compiler;
using SC  = System.CodeDom.Compiler;
using CD  = System.CodeDom;
namespace App.Resources
{
	internal class CSharpCodeGenerator2 : CodeGeneratorBase
	{
	#region constructor

		internal CSharpCodeGenerator2 (CodeConverter converter) : base (converter) { }
	#endregion // constructor

		/// <summary>
		/// The numeric values are the sort order used by MemberOrderComparer. Renumbering them
		/// changes the order of members in the output.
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
		/// Also used as a sort key. Public sorts before Private, and Static and Instance sort after
		/// every access level.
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
		/// Sorts type members by the category stored in UserData, then by the access stored there.
		/// Both keys must be set on every member compared; if either is missing the unboxing cast
		/// throws. Members with equal category and access compare as 0, so their order is whatever
		/// the sort algorithm leaves.
		/// </summary>
		private class MemberOrderComparer : System.Collections.IComparer
		{
			public int Compare(Object x, Object y)
			{
				CD.CodeTypeMember left = (CD.CodeTypeMember)x;
				CD.CodeTypeMember right = (CD.CodeTypeMember)y;
				CSharpCodeGenerator2.MemberCategory leftCategory = (CSharpCodeGenerator2.MemberCategory)left.UserData[UserDataKey.MemberCategory];
				CSharpCodeGenerator2.MemberCategory rightCategory = (CSharpCodeGenerator2.MemberCategory)right.UserData[UserDataKey.MemberCategory];

				if (leftCategory != rightCategory)
				{
					// Category order follows the enum values, so fields come first and Others
					// last.
					return leftCategory.CompareTo(rightCategory);
				}

				CSharpCodeGenerator2.MemberAccess leftAccess = (CSharpCodeGenerator2.MemberAccess)left.UserData[UserDataKey.MemberAccess];
				CSharpCodeGenerator2.MemberAccess rightAccess = (CSharpCodeGenerator2.MemberAccess)right.UserData[UserDataKey.MemberAccess];
				return leftAccess.CompareTo(rightAccess);
			}
		}

		private const int MaxStringChunk = 80;

		bool skipImplementation = false;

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

		bool inImplementation = true;
		bool isNested = false;
		CodeTypeDeclaration2 outerType = null;

		protected override void GenerateCompileUnit(CD.CodeCompileUnit unit)
		{
			base.GenerateCompileUnit(unit);

			if (unit.AssemblyCustomAttributes.Count > 0)
			{
				__ne77b9a9ae9e30b0dbdb6f510(unit.AssemblyCustomAttributes, StringTable.LookupString3402Of20());
				aba().__nf2e769ae290ab0362404f159();
			}

			aba().__nf2e769ae290ab0362404f159();
		}

		protected override void GenerateNamespace3(CD.CodeNamespace ns)
		{
			aba(ns.Comments);
			GenerateNamespaceStart(ns);
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt142Len18());
			aba().__na274f94cd999e19790ed7c21(null);
			aba().__nf2e769ae290ab0362404f159();
			abs(ns);

			// The namespace is written twice. The first pass, with the flag false, emits
			// declarations only. The second pass, after the section keyword, emits bodies. Every
			// generator below branches on this flag.
			inImplementation = false;

			// Indent is raised around the first pass and lowered again before the second section
			// header, so each raise has a matching lowering. Leaving one out shifts every later
			// line.
			int num = abj();
			__nf299791cddd3d6664f667084 (num + 1);
			GenerateTypes(ns);
			aba().__nbd7c98c06ca6f38b49c5fbd2();

			aba().__nf2e769ae290ab0362404f159();

			num = abj();
			__nf299791cddd3d6664f667084(num - 1);

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.cxj());
			aba().__na274f94cd999e19790ed7c21(null);
			aba().__nf2e769ae290ab0362404f159();

			// The flag is left true when the method returns. Generators that run after this one
			// therefore see the body-emitting mode.
			inImplementation = true;
			GenerateTypes(ns);

			GenerateNamespaceEnd(ns);

			aba().__nbd7c98c06ca6f38b49c5fbd2();
		}

		protected override void GenerateNamespaceEnd(CD.CodeNamespace ns)
		{
			if (ns.Name != null && ns.Name.Length > 0)
			{
				int num = abj();
				__nf299791cddd3d6664f667084 (num - 1);
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString20174Of8());
				aba().__nf2e769ae290ab0362404f159();
				aba().__nbd7c98c06ca6f38b49c5fbd2();
			}
		}

		protected override void GenerateTypeStart(CodeTypeDeclaration2 type)
		{
			aba().__n5acf209c0d5f1fb12a057b95(type.UserData[UserDataKey.Definition]);
			aba().__nf2e769ae290ab0362404f159();

			// A nested type is written qualified by the single outerType. Only one level of
			// nesting is represented, so deeper nesting gets just the innermost outer name.
			if (isNested)
			{
				aba().__n7c047ccf5fd05a52727e8caf(
					StringTable.czd() +
					outerType.Name +
					StringTable.SegmentAt106Len2() +
					type.Name +
					StringTable.LookupString9340Of16());
				aba().__nf2e769ae290ab0362404f159();
				aba().__n7c047ccf5fd05a52727e8caf(StringTable.LookupString18202Of44());
			}
			else
			{
				aba().__n7c047ccf5fd05a52727e8caf
					(StringTable.czd() + type.Name + StringTable.LookupString9340Of16());
			}

			aba().__nf2e769ae290ab0362404f159();

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString8054Of10());

			if (isNested)
			{
				this.aba (outerType.Name + StringTable.SegmentAt106Len2() + type.Name,
					outerType.UserData[UserDataKey.Definition], false);
			}
			else
			{
				this.aba (type.Name, type.UserData[UserDataKey.Definition], false);
			}

			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt20914Len6());

			// Write out base types
			//
			if (!type.IsStruct && !type.IsEnum)
			{
				aaj(type);

				// When the type has type parameters, those are written instead of the base-type
				// list. Its base types are then not listed in this branch.
				if (type.__nd791cafbed37a8b612f3ac36().Count > 0)
				{
					__n4a64a107f0cb32536e5bce6c(type);
					__ne77b9a9ae9e30b0dbdb6f510(type);
				}
				else
				{
					aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
					bool flag2 = true;

					foreach (CD.CodeTypeReference typeRef in
						type.BaseTypes)
					{
						// This flag suppresses the separator before the first base type only.
						if (flag2)
						{
							flag2 = false;
						}
						else
						{
							aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
						}

						abt(typeRef);
					}

					aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
				}
			}
			else if (type.IsEnum)
			{
				// Enums return here before the body is opened. The matching close in
				// GenerateTypeEnd is therefore never paired with an open for them.
				return;
			}
			else if (type.IsStruct)
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.cxv());
			}

			aba().__na274f94cd999e19790ed7c21(type);
		}

		protected override void GenerateTypeEnd(CodeTypeDeclaration2 type)
		{
			// Delegates get no closing line. Every other type gets an end keyword, a terminator
			// and a dedent.
			if (!IsCurrentDelegate())
			{
				aba().__nf2e769ae290ab0362404f159();
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt1718Len6());
				aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
				aba().__nbd7c98c06ca6f38b49c5fbd2();
			}
		}

		protected override void GenerateType(CodeTypeDeclaration2 type)
		{
			// If it's an enumerated type short-circuit all other
			// Processing
			//
			if (type.IsEnum && !inImplementation)
			{
				GenerateTypeStart(type);
				aba().__nbae96c78479befbc108efd01(StringTable.LookupString3326Of4());

				for (int i = 0; i < type.Members.Count; i++)
				{
					CD.CodeTypeMember mbr = type.Members[i];
					// The separator goes before every member except the first, so an enum with no
					// members produces an empty list.
					if (i != 0)
					{
						aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
					}

					aba().__n78637190a76f7f845d99d5e6(mbr.Name,
						mbr.UserData[UserDataKey.Definition]);
				}

				aba().__n0d2bda9c30f22bd76923512c(StringTable.LookupString8980Of6());
				return;
			}

			aad (type);

			if (!inImplementation)
			{
				__n83891d7fe85c33e52c8b4e58(type);
				aba(type.Comments);
				aae(type);
				GenerateTypeStart(type);

				int num = abj();
				__nf299791cddd3d6664f667084 (num + 1);
				aag(type);
				num = abj();
				__nf299791cddd3d6664f667084 (num - 1);

				GenerateTypeEnd(type);
				// In declaration mode the type is generated a second time with the flag forced on,
				// so its bodies follow straight after. The flag is then forced back to false
				// rather than restored, so this relies on it having been false on entry, which the
				// enclosing branch guarantees.
				if (!skipImplementation)
				{
					inImplementation = true;
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.cxj());
					aba().__nf2e769ae290ab0362404f159();
					GenerateType(type);
					inImplementation = false;
				}
			}
			else
			{
				aae(type);
				aaf(type);
			}
		}

		private void GenerateMethodModifiers(CodeMethodDeclaration method)
		{
			CodeModel.TypeDefinition definition =
				(CodeModel.TypeDefinition)
					method.UserData[UserDataKey.Definition];

			CodeModel.__n67df21b268fabeed13b2f2e4 declaringType =
				((CodeModel.SymbolSource) definition
					).__n2f0fd1e89b8de1d57292742e();

			if (declaringType != null)
			{
				CodeModel.TypeDefinition[] methods =
					declaringType.__n084fed08b978af4d7d196a74();
				// Counts members of the declaring type that share this method's name, stopping at
				// 2. Two or more means the name is overloaded and the overload modifier is
				// emitted.
				int i = 0;
				foreach (CodeModel.TypeDefinition item in methods)
				{
					if (((CodeModel.NamedItem)
						item).__nc555eab45d08845ae9f10d45() == method.Name)
					{
						++i;
						if (i > 1)
							break;
					}
				}

				if (i > 1)
				{
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString14198Of20());
				}
			}

			if (definition.__n15a0a278f5e015f33f6b783f())
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString13754Of16());
			}

			R.MethodAttributes attrs = definition.__nc555eab45d08845ae9f10d45();

			// Final together with Virtual and a vtable-layout bit counts as sealed. Attributes are
			// then cleared to PrivateScope, which is 0, so the virtual switch below is skipped.
			// Note that the third operand is joined with the non-short-circuit '&'.
			if((attrs & R.MethodAttributes.Final) != 0
				&& (attrs & R.MethodAttributes.Virtual) != 0
				& ((attrs & R.MethodAttributes.VtableLayoutMask)) != 0)
			{
				attrs = R.MethodAttributes.PrivateScope;
			}

			if ((attrs & R.MethodAttributes.Virtual) != 0
				&& ((CodeModel.SymbolSource)definition
					).__n2f0fd1e89b8de1d57292742e() != null
				&& !((CodeModel.SymbolSource)definition
					).__n2f0fd1e89b8de1d57292742e().__n90a7b3b525076dc48b30c8d5()
				)
			{
				// The case is chosen by the vtable-layout bits together with Abstract, which
				// separates a plain virtual, a new slot, abstract, and new-slot abstract. It
				// applies only when the declaring type exists and fails the check made on it here.
				switch (attrs & (R.MethodAttributes.VtableLayoutMask |
					R.MethodAttributes.Abstract))
				{
				case R.MethodAttributes.PrivateScope:
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString6706Of20());
					break;
				case R.MethodAttributes.VtableLayoutMask:
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString12324Of18());
					break;
				case R.MethodAttributes.Abstract:
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString6706Of40());
					break;
				case R.MethodAttributes.VtableLayoutMask |
					R.MethodAttributes.Abstract:
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString12324Of40());
					break;
				}
			}

			// This check runs after the earlier one on the same condition, so that modifier can be
			// written twice. The text here depends on whether the method has any statements.
			if (definition.__n15a0a278f5e015f33f6b783f())
			{
				if (method.Statements.Count == 0)
				{
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString23420Of20());
				}
				else
				{
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString13754Of16());
				}
			}
		}

		protected override void GenerateMemberSignature
			(CodeMethodDeclaration method, CodeTypeDeclaration2 type, CodeGeneratorBase.GeneratorFlags flags = default(CodeGeneratorBase.GeneratorFlags))
		{

			// Members are emitted only inside a class, a struct, or the context that abe()
			// reports. Anything else returns before any output.
			if (!IsCurrentClass() && !IsCurrentStruct() && !abe())
			{
				return;
			}

			if (method.ReturnTypeCustomAttributes.Count > 0)
			{
				__ne77b9a9ae9e30b0dbdb6f510(
					method.ReturnTypeCustomAttributes, StringTable.LookupString12604Of16());
			}

			if (method.CustomAttributes.Count > 0)
			{
				__ne77b9a9ae9e30b0dbdb6f510(method.CustomAttributes);
			}

			CodeModel.TypeDefinition definition =
				method.adq() as CodeModel.TypeDefinition;

			aba().__nf2e769ae290ab0362404f159();
			aba().__n5acf209c0d5f1fb12a057b95(method.UserData[UserDataKey.Definition]);
			GenerateMethodKind(definition);

			string name = string.Empty;

			// In the declaration pass only an explicit interface implementation gets a qualifier.
			// In the body pass the name is always qualified with the type, and with outer.inner
			// for a nested type.
			if (!inImplementation)
			{
				// If the member is actually an explicit implementation
				// of another type or interface we need to emit the specialization
				// on to the actual declaring name
				//
				if (method.PrivateImplementationType != null)
				{
					name += aaj(method.PrivateImplementationType.BaseType);
					name += StringTable.SegmentAt106Len2();
				}
			}
			else
			{
				if (isNested)
				{
					name += aba (outerType) + StringTable.SegmentAt106Len2() + aba (type);
				}
				else
				{
					name += aba (type);
				}

				name += StringTable.SegmentAt106Len2();
			}

			name += method.Name;
			this.aba (name, method.adq(), false);

			if (method.__nd791cafbed37a8b612f3ac36().Count > 0)
			{
				__n4a64a107f0cb32536e5bce6c(method);
			}

			// A static method with no statements skips its parameter list and return type. The
			// same test decides below whether a body is emitted.
			if ((method.Attributes & CD.MemberAttributes.Static)
					!= CD.MemberAttributes.Static ||
				method.Statements.Count != 0)
			{
				CodeModel.TypeDefinition msig =
					method.adq() as CodeModel.TypeDefinition;

				// The parentheses are written when there are parameters or when the signature flag
				// is set. The extra item is preceded by a separator only when real parameters came
				// before it.
				if (method.Parameters.Count > 0 || msig.__ne30b35860c1937b8b4ea2e5b())
				{
					aba().__nbae96c78479befbc108efd01(StringTable.cud());
					this.aba(method.Parameters);

					if (method.Parameters.Count > 0)
					{
						aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
					}

					aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt11548Len20());

					aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
				}

				if (method.__nd791cafbed37a8b612f3ac36().Count > 0)
				{
					__ne77b9a9ae9e30b0dbdb6f510(method);
				}

				// The return type is written only when the signature's return type name differs
				// from the compared name, which separates functions from procedures.
				if (((CodeModel.NamedItem)
						msig.__n5feceb66ffc86f38d952786c()
						).__nc555eab45d08845ae9f10d45() != StringTable.DecodeTextAt21478Len22())
				{
					aba().__nbae96c78479befbc108efd01(StringTable.cul());
					abt(method.ReturnType);
				}
			}

			aba().__nbae96c78479befbc108efd01(StringTable.ctz());

			if (inImplementation)
			{
				if (!abe())
				{
					// In the body pass, abstract members and static members without statements get
					// no block.
					if ((method.Attributes & CD.MemberAttributes.ScopeMask)
						!= CD.MemberAttributes.Abstract
						&&
						((method.Attributes & CD.MemberAttributes.Static)
							!= CD.MemberAttributes.Static ||
							method.Statements.Count != 0))
					{
						// Enter statements
						//
						aba().__na274f94cd999e19790ed7c21(method);
						__ne77b9a9ae9e30b0dbdb6f510(method.Statements);
						aba().__nbd7c98c06ca6f38b49c5fbd2();
					}
				}
			}
			else
			{
				GenerateMethodModifiers(method);
			}
		}

		private void GenerateMethodKind(CodeModel.TypeDefinition definition)
		{
			string name = ((CodeModel.NamedItem)
					definition).__nc555eab45d08845ae9f10d45();

			// When the definition carries the flag tested here, a known metadata name is swapped
			// for its display spelling. The checks are independent ifs, so a replacement that
			// equals a later key would be rewritten again.
			if (definition.__nd59eced1ded07f84c145592f())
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

			if (definition.__n15a0a278f5e015f33f6b783f())
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.cvs());
			}

			// A renamed method was mapped above and takes that keyword. Otherwise the return type
			// picks one of the two remaining keywords.
			if (name != ((CodeModel.NamedItem)
					definition).__nc555eab45d08845ae9f10d45())
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString7378Of18());
			}
			else if (((CodeModel.NamedItem)
					definition.__n5feceb66ffc86f38d952786c()).__nc555eab45d08845ae9f10d45()
					== StringTable.DecodeTextAt21478Len22())
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString9154Of20());
			}
			else
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString2258Of18());
			}
		}

		protected override void GenerateMethod(CodeConstructorDeclaration constructor, CodeTypeDeclaration2 type)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
			{
				return;
			}

			if (constructor.CustomAttributes.Count > 0)
			{
				__ne77b9a9ae9e30b0dbdb6f510(constructor.CustomAttributes);
			}

			CodeModel.TypeDefinition msig =
				(CodeModel.TypeDefinition)
					constructor.UserData[UserDataKey.Definition];

			aba().__nf2e769ae290ab0362404f159();

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString1322Of24());
			string name = string.Empty;

			if (inImplementation)
			{
				if (isNested)
				{
					name += aaj(outerType.Name + StringTable.SegmentAt106Len2() + type.Name);
				}
				else
				{
					name += aaj(type.Name);
				}

				// The qualifier and separator are written only in the body pass, so the
				// declaration shows just the constructor name.
				name += aaj(StringTable.SegmentAt106Len2());
			}

			name += aaj(StringTable.czw());
			aba().__n78637190a76f7f845d99d5e6(name, msig);

			if (constructor.Parameters.Count > 0)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
				this.aba(constructor.Parameters);
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}

			aba().__nbae96c78479befbc108efd01(StringTable.ctz());

			if (inImplementation)
			{
				aba().__na274f94cd999e19790ed7c21(constructor);
				__ne77b9a9ae9e30b0dbdb6f510(constructor.Statements);
				aba().__nbd7c98c06ca6f38b49c5fbd2();
			}
		}

		protected override void GenerateTypeMember(CodeStaticConstructorDeclaration constructor)
		{
			if (!IsCurrentClass() && !IsCurrentStruct())
			{
				return;
			}

			aba().__nf2e769ae290ab0362404f159();
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString29136Of36());
			// The static constructor's name is qualified by the current type only in the body
			// pass. As in the type header, nesting is limited to one outer level.
			if (inImplementation)
			{
				if (isNested)
				{
					this.aba(outerType.Name + StringTable.SegmentAt106Len2() +
						aba().Name, constructor.UserData[UserDataKey.Definition], false);
				}
				else
				{
					aba().__n78637190a76f7f845d99d5e6
						(aba().Name, constructor.UserData[UserDataKey.Definition]);
				}
				aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
			}
			aba().__n78637190a76f7f845d99d5e6(StringTable.czw(), constructor.UserData[UserDataKey.Definition]);

			if (constructor.Parameters.Count > 0)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
				this.aba(constructor.Parameters);
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}

			aba().__nbae96c78479befbc108efd01(StringTable.ctz());

			if (inImplementation)
			{
				aba().__na274f94cd999e19790ed7c21(constructor);
				__ne77b9a9ae9e30b0dbdb6f510(constructor.Statements);
				aba().__nbd7c98c06ca6f38b49c5fbd2();
			}
		}

		protected override void __n9798ef90eccce993e243ccf6(
			CD.CodeLinePragma pragma)
		{
			aba().__nf2e769ae290ab0362404f159();
			aba().__n7c047ccf5fd05a52727e8caf(StringTable.LookupString18692Of12());
			aba().__n7c047ccf5fd05a52727e8caf(pragma.LineNumber.ToString());
			aba().__n7c047ccf5fd05a52727e8caf(StringTable.DecodeAt17914Len4());
			aba().__n7c047ccf5fd05a52727e8caf(pragma.FileName);
			aba().__n7c047ccf5fd05a52727e8caf(StringTable.DecodeAt3366Len2());
			aba().__nf2e769ae290ab0362404f159();
		}

		protected override void EndLinePragma(
			CD.CodeLinePragma pragma)
		{
			aba().__nf2e769ae290ab0362404f159();
			aba().__n7c047ccf5fd05a52727e8caf(StringTable.LookupString25966Of26());
			aba().__n7c047ccf5fd05a52727e8caf(StringTable.LookupString20182Of24());
		}

		protected string QuoteStringLiteral(string text)
		{
			// A null text throws here. Callers must pass a string, which may be empty and then
			// yields just the two quote marks.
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

				// Every 80th character (i = 80, 160, ...) gets a separator appended after it, so a
				// 200-character text is cut after characters 81 and 161. Index 0 is skipped so a
				// one-character text gets no separator. The separator goes after the character,
				// and after its escape when it was replaced.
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

		protected override void GenerateBlock(
			CodeArrayCreateExpression array)
		{
			CodeExpressionList initializers = array.ro();

			if (initializers.Count > 0)
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.cyg());
				abt(array.rn());
				aba().__nbae96c78479befbc108efd01(StringTable.LookupString27414Of8());
				aba().__nf2e769ae290ab0362404f159();

				int num = abj();
				__nf299791cddd3d6664f667084(num + 1);
				abc(initializers, false, 8, array.rn());

				num = abj();
				__nf299791cddd3d6664f667084(num - 1);

				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}
			else
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString27316Of12());
				aba().__nbae96c78479befbc108efd01(StringTable.LookupString23642Of8());

				if (array.rr() != null)
				{
					CodePrimitiveExpression prim =
						array.rr() as CodePrimitiveExpression;
					if (prim != null)
					{
						// A literal size is written as an upper bound of size − 1, so a length of
						// 10 gives 0..9. The value must convert to Int64, or Convert throws.
						long l = Convert.ToInt64(prim.wb());
						aba().__nbae96c78479befbc108efd01(
							string.Format(StringTable.LookupString174Of6(), l - 1));
					}
					else
					{
						// A size that is not a literal is written as an expression followed by a
						// suffix, which stands in for the computed bound.
						abc ((CD.CodeExpression)array.rr());
						aba().__nbae96c78479befbc108efd01(StringTable.LookupString26880Of6());
						aba().__n04fac9fa126c800ef5320855(StringTable.LookupString124Of2());
					}
				}
				else
				{
					aba().__nbae96c78479befbc108efd01(string.Format(
						StringTable.LookupString174Of6(), array.rp() - 1));
				}

				aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4030Len2());

				aba().__ncf7830cc4612d9c578ae5b67(StringTable.LookupString904Of8());
				__ne77b9a9ae9e30b0dbdb6f510(array.rn());
			}
		}

		protected override void GenerateLoop(
			CodeObjectCreateExpression creation)
		{
			abt(creation.ua());
			aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
			aba().__n78637190a76f7f845d99d5e6
				(StringTable.czw(), creation.UserData[UserDataKey.Definition]);
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
			abc((CD.CodeExpression)creation.__n21281585af3a0258ae81cfb2());
			aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
			this.aba(creation.uc(), null, false);
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateAssignment(
			CodeDelegateInvokeExpression invoke)
		{
			if (invoke.__n21281585af3a0258ae81cfb2() != null)
			{
				abc((CD.CodeExpression)invoke.__n21281585af3a0258ae81cfb2());
				if (!(invoke.__n21281585af3a0258ae81cfb2() is CodeDefaultValueExpression))
				{
					aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
				}
			}
			this.aba(invoke.vb(), invoke.UserData[UserDataKey.Definition], false);
		}

		protected override void __nedf7e7408aadbd74d75dce5d(
			CodeVariableReference reference)
		{
			this.aba(reference.rf(), null, false);
		}

		protected override void GenerateMethodInvoke(
			ConstructorInvoke invoke)
		{
			abc((CD.CodeExpression)invoke.__n21281585af3a0258ae81cfb2());
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4024Len2());

			bool first = true;
			foreach (CD.CodeExpression index in invoke.wx())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
				}
				abc(index);
			}

			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateCast(
			CodeArrayIndexerExpression indexer)
		{
			abc((CD.CodeExpression)indexer.__n21281585af3a0258ae81cfb2());
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4024Len2());

			bool first = true;
			foreach (CD.CodeExpression index in indexer.ru())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
				}
				abc(index);
			}

			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4030Len2());
		}

		protected override void GenerateThrow(
			SnippetExpression snippet)
		{
			aba().__nbae96c78479befbc108efd01(snippet.wk());
		}

		protected override void __nade104c63f539dbc7867955b(
			AttributeList list)
		{
			GenerateOperatorExpression(list.vf());

			if (list.vg().Count > 0)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
				abc((System.Collections.IEnumerable)list.vg());
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}
		}

		protected override void GenerateOperatorExpression(
			AttributeArgument argument)
		{
			if (argument.__n21281585af3a0258ae81cfb2() != null)
			{
				if (argument.__n21281585af3a0258ae81cfb2() is AttributeArgument)
				{
					aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
					abc((CD.CodeExpression)argument.__n21281585af3a0258ae81cfb2());
					aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
				}
				else
				{
					if (argument.__n21281585af3a0258ae81cfb2() is ag)
					{
						aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
						abc((CD.CodeExpression)argument.__n21281585af3a0258ae81cfb2());
						aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
					}
					else
					{
						abc((CD.CodeExpression)argument.__n21281585af3a0258ae81cfb2());
					}
					if (!(argument.__n21281585af3a0258ae81cfb2() is
							CodeDefaultValueExpression))
					{
						aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
					}
				}
			}

			// Both the instance and the static constructor metadata names are shown under the
			// single constructor name.
			if (argument.vk() == R.ConstructorInfo.ConstructorName
				|| argument.vk() == R.ConstructorInfo.TypeConstructorName)
			{
				this.aba(StringTable.czw(), argument.UserData[UserDataKey.Definition], false);
				return;
			}

			this.aba(argument.vk(), argument.UserData[UserDataKey.Definition], false);
		}

		protected override void GenerateCatch(
			CodeIndexerReference reference)
		{
			if (reference.__n21281585af3a0258ae81cfb2() != null)
			{
				abc((CD.CodeExpression)reference.__n21281585af3a0258ae81cfb2());
			}

			if (reference.ug().Count > 0)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
				abc((System.Collections.IEnumerable)reference.ug());
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}
		}

		protected override void GenerateGoto(
			ArrayCreate creation)
		{
			abt(creation.vv());
			aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());

			aba().__n78637190a76f7f845d99d5e6
				(StringTable.czw(), null);

			if (creation.vx().Count > 0)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
				abc((System.Collections.IEnumerable)creation.vx());
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt394Len2());
			}
		}

		protected override void GenerateTypeDeclaration(
			CodeExpressionStatement statement)
		{
			abc((CD.CodeExpression)statement.akc());

			// The terminator is added only outside a method body. Inside a method, the statement
			// writer is expected to add its own.
			if (!IsInsideMethod)
			{
				aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
			}
		}

		protected override void GenerateIterationStatement (DoWhileStatement statement)
		{
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.cxw());
			aba().__nf2e769ae290ab0362404f159();

			int num = abj();
			__nf299791cddd3d6664f667084 (num + 1);

			this.aba((System.Collections.IEnumerable)statement.akp());

			num = abj();
			__nf299791cddd3d6664f667084 (num - 1);

			aba().__nf2e769ae290ab0362404f159();

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.czo());
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
			if (statement.akq() != null)
			{
				abc((CD.CodeExpression)statement.akq());
			}
			else
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.czn());
			}
			aba().__n0d2bda9c30f22bd76923512c(StringTable.DecodeTextAt394Len2());
		}

		protected override void GenerateEventReference(
			CodeReturnStatement statement)
		{
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.cze());

			if (statement.amu() != null)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt36Len2());
				abc((CD.CodeExpression)statement.amu());
			}
			else
			{
				aba().__n78637190a76f7f845d99d5e6(StringTable.czf(), null);
			}
			aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
		}

		protected override void GenerateComment(CD.CodeComment comment)
		{
			string text = comment.Text;

			// Comments with no occurrence of the looked-up marker get a line prefix. Otherwise the
			// text is wrapped in block delimiters so that it stays valid.
			if (text.IndexOf(StringTable.DecodeTextAt454Len2()) == -1)
			{
				aba().__n7c047ccf5fd05a52727e8caf(StringTable.czc());
			}
			else
			{
				text = StringTable.czd() + text + StringTable.cuh();
			}

			aba().__n7c047ccf5fd05a52727e8caf(text);

			aba().__nf2e769ae290ab0362404f159();
		}

		protected override void GenerateProperty(
			ReturnStatementSource statement)
		{
			if (statement.amo() != null)
			{
				cw node = statement;
				CodeStatementList list = null;

				// Walks up the parents to the nearest statement list other than the statement's
				// own. It ends at the root when there is none, and list may then still hold the
				// statement's own list.
				while (node.__naa3c4974f4190d978a8e2914() != null)
				{
					node = node.__naa3c4974f4190d978a8e2914();
					if (node is CodeStatementList)
					{
						list = node as CodeStatementList;
						if ((object)list != (object)statement.aim())
						{
							break;
						}
					}
				}

				aba().__ncf7830cc4612d9c578ae5b67(StringTable.czb());
				aba().__nbae96c78479befbc108efd01(StringTable.cyu());
				abc((CD.CodeExpression)statement.amo());
				aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());

				// The trailing exit is left out only when the statement is the last entry of its
				// direct parent list. A return anywhere else must leave explicitly.
				if (list == null
					|| (object)list != (object)statement.__naa3c4974f4190d978a8e2914()
					|| statement.__nd5405f4c6d4bc4d774deb62a()
					!= (list.Count - 1))
				{
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt24220Len8());
					aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
				}
			}
			else
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt24220Len8());
				aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
			}
		}

		protected override void GenerateParameter(
			CodeWhileStatement statement)
		{
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.ctx());
			abc((CD.CodeExpression)statement.anr());

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.cyy());
			aba().__nf2e769ae290ab0362404f159();

			int num = abj();
			__nf299791cddd3d6664f667084 (num + 1);
			this.aba((System.Collections.IEnumerable)statement.ant());

			if (statement.anq().Count > 0)
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt8714Len8());
				aba().__nf2e769ae290ab0362404f159();

				num = abj();
				__nf299791cddd3d6664f667084 (num + 1);
				this.aba((System.Collections.IEnumerable)statement.anq());

				num = abj();
				__nf299791cddd3d6664f667084 (num - 1);
			}

			num = abj();
			__nf299791cddd3d6664f667084 (num - 1);
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt1718Len6());
			aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
		}

		protected override void GenerateField(
			TryStatementSource statement)
		{
			aba().__nf2e769ae290ab0362404f159();

			// A try that has both handlers and a finally is written as two nested try blocks, each
			// opening one more indent level. The finally branch below lowers that extra level and
			// closes the inner block.
			if (statement.anb().Count > 0
				&& statement.ana().Count > 0)
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt11966Len6());
				aba().__nf2e769ae290ab0362404f159();
				int num = abj();
				__nf299791cddd3d6664f667084 (num + 1);
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt11966Len6());
			}
			else
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt11966Len6());
			}

			aba().__nf2e769ae290ab0362404f159();

			int num_ = abj();
			__nf299791cddd3d6664f667084 (num_ + 1);
			this.aba((System.Collections.IEnumerable)statement.amz());

			num_ = abj();
			__nf299791cddd3d6664f667084 (num_ - 1);

			if (statement.ana().Count > 0)
			{
				aba().__ncf7830cc4612d9c578ae5b67(StringTable.cxg());
				num_ = abj();
				__nf299791cddd3d6664f667084 (num_ + 1);
				aba().__nf2e769ae290ab0362404f159();

				foreach (CatchClauseSource clause in
					statement.ana())
				{
					// A catch that has no type, or catches the root type named here, and has no
					// variable name, is written with no clause header. Its body then sits directly
					// under the except keyword.
					bool catchAll = clause.ajn() == null ||
						clause.ajn().BaseType == StringTable.DecodeTextAt14330Len26();
					bool noName = clause.ajk() == null ||
						clause.ajk().Length == 0;

					if (!catchAll || !noName)
					{
						aba().__ncf7830cc4612d9c578ae5b67(StringTable.cyv());
						abt(clause.ajn());
						aba().__ncf7830cc4612d9c578ae5b67(StringTable.cyw());
					}

					if (!catchAll || !noName)
					{
						__nb5fdf3f56ae63088b9030ed7();
					}

					num_ = abj();
					__nf299791cddd3d6664f667084 (num_ + 1);
					this.aba((System.Collections.IEnumerable)clause.ajp());
					num_ = abj();
					__nf299791cddd3d6664f667084 (num_ - 1);
					if (!catchAll || !noName)
					{
						aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt1718Len6());
						aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
					}
				}

				num_ = abj();
				__nf299791cddd3d6664f667084 (num_ - 1);
			}

			if (statement.anb().Count > 0)
			{
				if (statement.ana().Count > 0)
				{
					num_ = abj();
					__nf299791cddd3d6664f667084 (num_ - 1);
					aba().__ncf7830cc4612d9c578ae5b67(StringTable.cyx());
					aba().__nf2e769ae290ab0362404f159();
				}

				aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt1746Len14());
				aba().__nf2e769ae290ab0362404f159();

				num_ = abj();
				__nf299791cddd3d6664f667084 (num_ + 1);
				this.aba((System.Collections.IEnumerable)statement.anb());

				num_ = abj();
				__nf299791cddd3d6664f667084 (num_ - 1);
			}

			aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt1718Len6());
			aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
		}

		protected override void GenerateEnumMember(
			CodePropertyAssignment assignment)
		{
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.SegmentAt21392Len14());
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeTextAt380Len2());
			GenerateBinaryOperator(assignment.aiv());
			aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt416Len4());
			abc((CD.CodeExpression)assignment.aix());
			aba().__n0d2bda9c30f22bd76923512c(StringTable.cue());
		}

		protected override void GenerateIndexer(
			GotoStatementSource statement)
		{
			aba().__ncf7830cc4612d9c578ae5b67(StringTable.DecodeAt14930Len10());
			aba().__nbae96c78479befbc108efd01(statement.akf());
			aba().__n0d2bda9c30f22bd76923512c(StringTable.ctz());
		}

		protected override void GenerateAttribute(ExpressionStatementSource statement)
		{
			// Labels are written one level outdented, and the level is restored before the labeled
			// statement.
			int num = abj();
			__nf299791cddd3d6664f667084 (num - 1);

			aba().__nbae96c78479befbc108efd01(statement.ame());
			aba().__n0d2bda9c30f22bd76923512c(StringTable.DecodeAt396Len2());

			num = abj();
			__nf299791cddd3d6664f667084 (num + 1);

			if (statement.amg() != null)
			{
				abc(statement.amg());
			}
		}

		protected override void GenerateTypeParameter(
			DeclarationStatementSource statement)
		{
			aba().__nf2e769ae290ab0362404f159();
			this.aba(statement.anj(), null, false);

			aba().__nbae96c78479befbc108efd01(StringTable.cyp());

			abt(statement.anl());

			if (statement.anh() != null)
			{
				aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt20914Len6());
				abc((CD.CodeExpression)statement.anh());
			}

			aba().__nbae96c78479befbc108efd01(StringTable.ctz());
		}

		protected override void GenerateSnippetMember(
			CD.CodeSnippetTypeMember member)
		{
			aba().__nbae96c78479befbc108efd01(member.Text);
		}

		protected override void GenerateFloat(float value)
		{
			aba().__n04fac9fa126c800ef5320855(value.ToString());
		}

		protected override void GenerateLabel(
			VariableReference reference)
		{
			if (reference.__n21281585af3a0258ae81cfb2() != null)
			{
				abc((CD.CodeExpression)reference.__n21281585af3a0258ae81cfb2());
				if (!(reference.__n21281585af3a0258ae81cfb2() is
						CodeDefaultValueExpression))
				{
					aba().__nbae96c78479befbc108efd01(StringTable.SegmentAt106Len2());
				}
			}
			this.aba(reference.wf(), reference.UserData[UserDataKey.Definition], false);
		}

		protected override void GenerateAttributes(CD.CodeAttributeDeclarationCollection attributes)
		{
			aba().__nf2e769ae290ab0362404f159();
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4024Len2());
		}

		protected override void GenerateReturnTypeAttributes(CD.CodeAttributeDeclarationCollection attributes)
		{
			aba().__nbae96c78479befbc108efd01(StringTable.DecodeAt4030Len2());
		}

		protected override bool SupportsFeature(SCG.GeneratorSupport feature)
		{
			// The requested feature is supported only if every bit it asks for is within the
			// declared set. Requesting nested types or chained constructor arguments, in addition
			// to that set, also succeeds.
			return (feature & (SupportedFeatures
				| SCG.GeneratorSupport.ChainedConstructorArguments
				| SCG.GeneratorSupport.NestedTypes)) == feature;
		}

		protected override bool IsKeyword(string identifier)
		{
			// Null and empty identifiers are rejected before any character is read.
			if (identifier == null || identifier.Length == 0)
			{
				return false;
			}

			// A leading '&' marks an identifier that was escaped on purpose. It is checked without
			// the prefix and without the reserved-word test.
			if (identifier[0] == '&')
			{
				identifier = identifier.Substring(1);
			}
			else if (__n4e07408562bedb8b60ce05c1(identifier))
			{
				return false;
			}

			return SCG.CodeGenerator.IsValidLanguageIndependentIdentifier(identifier);
		}

		protected override string EscapeString(string identifier)
		{
			if (__n4e07408562bedb8b60ce05c1(identifier))
			{
				return StringTable.DecodeAt4Len2() + identifier;
			}
			return identifier;
		}

		protected override string QuoteIdentifier(string identifier)
		{
			if (__n4e07408562bedb8b60ce05c1(identifier))
			{
				return StringTable.SegmentAt1778Len2() + identifier;
			}
			return identifier;
		}
	}
}
