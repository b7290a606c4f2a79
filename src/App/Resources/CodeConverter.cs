using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.CodeDom;
using System.CodeDom.Compiler;
using JalveVex.ILOMD;
using CodeModel;

namespace App.Resources
{
	/// <summary>
	/// Converts assembly metadata into a CodeDom tree and writes it out through a language generator.
	/// </summary>
	public partial class CodeConverter
	{
		#region fields

		/// <summary>
		/// HasNoCode matches the end of each custom attribute's type name against this suffix, and
		/// the static constructor also places it inside noCodeCommentFormat.
		/// </summary>
		private static string noCodeAttributeSuffix;
		internal static string FallbackNamespace;
		/// <summary>
		/// Format string passed to string.Format with a single argument, which is a method or
		/// assembly name; it writes the comment shown in place of code that HasNoCode reports as
		/// unavailable.
		/// </summary>
		private static string noCodeCommentFormat;
		/// <summary>
		/// AddNamespaceTypes compares type full names against this value, but only in the global
		/// namespace, and leaves out the matching type.
		/// </summary>
		private static string moduleTypeName;
		internal bool includeHidden;
		/// <summary>
		/// Bits set while a member is being converted: ConvertTypeReference adds MarshalTypeUsed
		/// and ConvertMember adds RedirectedBody. ConvertMethodBody reads RedirectedBody, and
		/// ConvertMember resets the whole value to None once each member is finished.
		/// </summary>
		internal CodeDomTypeReferences outputFlags;
		internal NamingConventions namingConventions;
		/// <summary>
		/// Set by AddMembers while one type's members are converted and cleared to null afterwards.
		/// CreateAndInitialiseMemberField reads it to decide whether enum-typed constants should be
		/// turned into enum values.
		/// </summary>
		private CodeTypeDeclaration2 currentType;
		/// <summary>
		/// Names taken by fields through a name hint attribute. AddMembers clears it for each type,
		/// and AddProperties uses it to suppress properties that have the same name.
		/// </summary>
		private ArrayList usedNames;
		/// <summary>
		/// Declaration currently being built by ConvertMember. Any outer declaration is pushed onto
		/// memberStack while a nested conversion runs.
		/// </summary>
		internal CodeTypeMember currentMember;
		internal static string GeneratedTag;
		/// <summary>
		/// Becomes true the first time AddNamespaceTypes emits a namespace and is not reset in this
		/// class. AddParameters only adds the param-array import after this has happened.
		/// </summary>
		private bool namespaceEmitted;
		private bool commentOnly;
		/// <summary>
		/// Created on first use by CreateGenerator from a LanguageType. ConvertAssemblyTypes and
		/// CreateCompileUnit do not create it, so they depend on an earlier call that did.
		/// </summary>
		private CodeGeneratorBase generator;
		/// <summary>
		/// Namespaces gathered from type references while converting. AddImport rejects null, empty
		/// and duplicate entries.
		/// </summary>
		private ArrayList imports = new ArrayList();
		internal bool optimizeCode = true;
		private bool extractVariableNames = true;
		private bool decompileNestedClasses = true;
		/// <summary>
		/// Below Full, the Simplify passes are skipped. At None, ConvertTypeReference does not
		/// record the HiddenType flag.
		/// </summary>
		internal DetailLevel detailLevel = DetailLevel.Full;
		/// <summary>
		/// Outer declarations saved by ConvertMember while a nested member is being converted, so
		/// currentMember can be restored afterwards.
		/// </summary>
		private Stack<CodeTypeMember> memberStack = new Stack<CodeTypeMember>();

		/// <summary>
		/// Fills the static strings from the string table once, before first use.
		/// noCodeCommentFormat is built as one segment, then the attribute suffix, then another
		/// segment.
		/// </summary>
		static CodeConverter()
		{
			noCodeAttributeSuffix = StringTable.DecodeSegment39();
			FallbackNamespace = StringTable.DecodeSegment40();
			noCodeCommentFormat = StringTable.DecodeSegment41() + noCodeAttributeSuffix + StringTable.DecodeSegment42();
			moduleTypeName = StringTable.DecodeSegment43();
			GeneratedTag = StringTable.DecodeSegment44();
		}
		#endregion

		#region ctors

		/// <summary>
		/// Each option bit becomes one boolean. The constructor overwrites the true defaults set by
		/// the field initializers, so any flag missing from options ends up false. detailLevel
		/// stays Full, and generator stays null until something creates it.
		/// </summary>
		public CodeConverter(DecompilerOptions options, NamingConventions conventions, bool includeHidden)
		{
			optimizeCode = (options & DecompilerOptions.OptimizeCode) != 0;
			decompileNestedClasses = (options & DecompilerOptions.DecompileNestedClasses) != 0;
			extractVariableNames = (options & DecompilerOptions.ExtractVariablesFromPDB) != 0;
			namingConventions = conventions;
			this.includeHidden = includeHidden;
		}
		#endregion

		#region imports

		/// <summary>
		/// Sorts the gathered imports in place with ImportComparer and copies them into the
		/// namespace. The list is not cleared here, so a namespace emitted later also receives
		/// every import gathered for earlier ones.
		/// </summary>
		private void AddImports(CodeNamespace codeNamespace)
		{
			imports.Sort(new ImportComparer());
			foreach (string ns in imports)
			{
				codeNamespace.Imports.Add(new CodeNamespaceImport(ns));
			}
		}

		/// <summary>
		/// Returns false for a null list. The field initializer normally guarantees the list
		/// exists.
		/// </summary>
		internal bool HasImport(string ns)
		{
			if (imports == null) return false;
			return imports.Contains(ns);
		}

		/// <summary>
		/// Keeps first-seen order until AddImports sorts. Null, empty and already present
		/// namespaces are ignored.
		/// </summary>
		internal void AddImport(string ns)
		{
			if (ns != null && ns != string.Empty && !imports.Contains(ns)) imports.Add(ns);
		}
		#endregion

		#region modifiers

		/// <summary>
		/// returns true if the type or one of its base types declares another method with the name of 'method'
		/// </summary>
		private bool IsThereOverrideBy(TypeSymbol type, TypeDefinition method)
		{
			// A null method or null type returns false without searching.
			if (method != null && type != null)
			{
				// replace the type with its base symbol
				ExecutableSymbol wrapper = type as ExecutableSymbol;
				// If the type is an ExecutableSymbol, the search starts at its base symbol instead
				// of the type itself.
				if (wrapper != null)
				{
					TypeSymbol baseSymbol = wrapper.GetBaseSymbol();
					if (baseSymbol != null) type = baseSymbol;
				}
				if (type != null)
				{
					TypeDefinition[] methods = type.GetMethods();
					if (methods != null)
					{
						string name = ((NamedItem)method).GetName();
						foreach (TypeDefinition candidate in methods)
						{
							// A match needs the same name and a different metadata token, so an
							// overload with another signature counts too. The method does not
							// compare signatures.
							if (((NamedItem)candidate).GetToken() != ((NamedItem)method).GetToken() && ((NamedItem)candidate).GetName() == name) return true;
						}
					}
					// continue with the base type
					TypeSymbol baseType = type.GetBaseType();
					// Continues up the base chain recursively and returns false once no base type
					// remains.
					if (baseType != null) return IsThereOverrideBy(baseType, method);
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from no flags and ORs in flags by member kind. Member kinds other than the five
		/// handled here return 0. Later code such as IsThereOverrideBy and the Overloaded checks
		/// depends on generator being set.
		/// </summary>
		public MemberAttributes GetMemberAttributes(SymbolSource member)
		{
			MemberAttributes attributes = 0;
			switch (((NamedItem)member).GetMemberKind())
			{
				case MemberKind.Type:
					TypeSymbol type = member as TypeSymbol;
					// A static class is both abstract and sealed in metadata, so it receives both
					// Abstract and Final.
					if ((type.GetAttributes() & TypeAttributes.Abstract) != 0) attributes |= MemberAttributes.Abstract;
					if ((type.GetAttributes() & TypeAttributes.Sealed) != 0) attributes |= MemberAttributes.Final;

					// Type visibility gives exactly one access flag; a top-level internal type gets none.
					if (type.IsPublic() || type.IsNestedPublic()) attributes |= MemberAttributes.Public;
					else if (type.IsNestedAssembly()) attributes |= MemberAttributes.Assembly;
					else if (type.IsNestedFamily()) attributes |= MemberAttributes.Family;
					else if (type.IsNestedFamilyAndAssembly()) attributes |= MemberAttributes.FamilyAndAssembly;
					else if (type.IsNestedFamilyOrAssembly()) attributes |= MemberAttributes.FamilyOrAssembly;
					else if (!type.IsNotPublic()) attributes |= MemberAttributes.Private;
					break;
				case MemberKind.Field:
					// get access level
					SourceMetadata field = member as SourceMetadata;
					// Maps the field access mask one to one. A value matching no case, such as
					// compiler-controlled access, adds no access flag.
					switch (field.GetFieldAttributes() & FieldAttributes.FieldAccessMask)
					{
						case FieldAttributes.Public:
							attributes |= MemberAttributes.Public;
							break;
						case FieldAttributes.Private:
							attributes |= MemberAttributes.Private;
							break;
						case FieldAttributes.Assembly:
							attributes |= MemberAttributes.Assembly;
							break;
						case FieldAttributes.Family:
							attributes |= MemberAttributes.Family;
							break;
						case FieldAttributes.FamORAssem:
							attributes |= MemberAttributes.FamilyOrAssembly;
							break;
						case FieldAttributes.FamANDAssem:
							attributes |= MemberAttributes.FamilyAndAssembly;
							break;
					}
					// A literal field receives Const but not Static, even though metadata also
					// marks it static, because a const is implicitly static.
					if ((field.GetFieldAttributes() & FieldAttributes.Literal) != 0)
					{
						attributes |= MemberAttributes.Const;
					}
					else if ((field.GetFieldAttributes() & FieldAttributes.Static) != 0)
					{
						attributes |= MemberAttributes.Static;
					}
					break;
				// Properties and events have no access of their own, so their flags come from one
				// accessor method, and the method switch below is shared by all three kinds.
				case MemberKind.Method:
				case MemberKind.Property:
				case MemberKind.Event:
					TypeDefinition method = null;
					if (((NamedItem)member).GetMemberKind() == MemberKind.Property)
					{
						// When there are two accessors, the one with the larger MemberAccessMask
						// value wins. Private is 1 and Public is 6, so a private setter next to a
						// public getter yields Public. Only the first two accessors are compared.
						AttributeSource[] accessors = (member as ParameterSource).GetMethodSemantics();
						if (accessors.Length != 0)
						{
							method = accessors[0].Method;
							MethodAttributes access = method.GetMethodAttributes() & MethodAttributes.MemberAccessMask;
							// take the more accessible accessor
							if (accessors.Length == 2 && (accessors[1].Method.GetMethodAttributes() & MethodAttributes.MemberAccessMask) > access)
							{
								method = accessors[1].Method;
							}
						}
					}
					else if (((NamedItem)member).GetMemberKind() == MemberKind.Event)
					{
						// An event takes its flags from its first accessor alone.
						AttributeSource[] accessors = (member as EventDefinition).GetMethodSemantics();
						if (accessors.Length != 0)
						{
							method = accessors[0].Method;
						}
					}
					else
					{
						method = member as TypeDefinition;
					}
					// get access level
					switch (method.GetMethodAttributes() & MethodAttributes.MemberAccessMask)
					{
						case MethodAttributes.Public:
							attributes |= MemberAttributes.Public;
							break;
						case MethodAttributes.Private:
							attributes |= MemberAttributes.Private;
							break;
						case MethodAttributes.Family:
							attributes |= MemberAttributes.Family;
							break;
						case MethodAttributes.Assembly:
							attributes |= MemberAttributes.Assembly;
							break;
						case MethodAttributes.FamANDAssem:
							attributes |= MemberAttributes.FamilyAndAssembly;
							break;
						case MethodAttributes.FamORAssem:
							attributes |= MemberAttributes.FamilyOrAssembly;
							break;
					}
					// Exactly one of four branches applies: abstract, final or non-virtual
					// instance, static, or else the virtual analysis. A non-virtual instance
					// method therefore becomes Final, and a non-virtual static method reaches
					// Static.
					if (method.IsAbstract())
					{
						attributes |= MemberAttributes.Abstract;
					}
					// A method that is not virtual can't be overridden either: final too.
					else if (method.IsFinal() && !method.IsNewSlot() || !method.IsVirtual() && !method.IsStatic())
					{
						attributes |= MemberAttributes.Final;
					}
					else if (method.IsStatic())
					{
						attributes |= MemberAttributes.Static;
					}
					else
					{
						// Only virtual instance methods that are neither abstract nor
						// sealed-and-reusing-a-slot reach this branch.
						MethodAttributes methodAttributes = method.GetMethodAttributes();
						TypeSymbol declaringType = ((SymbolSource)method).GetDeclaringType();
						// A hide-by-signature method with a base method starts as New. The
						// override check below may replace that.
						if (!method.IsExtern() && (methodAttributes & MethodAttributes.HideBySig) != 0 && method.GetBaseMethod() != null)
						{
							attributes |= MemberAttributes.New;
						}
						if ((methodAttributes & MethodAttributes.Virtual) != 0 && declaringType != null && !declaringType.IsInterface())
						{
							// A virtual method that reuses its slot with HideBySig is an override,
							// so New is cleared and Override is set. A new-slot method with
							// HideBySig stays New only if it has a base method. Without HideBySig
							// the method is marked Overloaded.
							if (!method.IsNewSlot() && (methodAttributes & MethodAttributes.HideBySig) != 0)
							{
								attributes = (attributes & ~MemberAttributes.New) | MemberAttributes.Override;
							}
							else if (method.IsNewSlot() && (methodAttributes & MethodAttributes.HideBySig) != 0)
							{
								if (method.GetBaseMethod() != null)
								{
									attributes |= MemberAttributes.New;
								}
							}
							else
							{
								attributes |= MemberAttributes.Overloaded;
							}
							// When the generator marks overloads, an override whose declaring type
							// or a base type also has another method with the same name is marked
							// Overloaded as well.
							if ((attributes & MemberAttributes.Overloaded) == 0 && (attributes & MemberAttributes.Override) != 0 &&
								generator.MarksOverloads() &&
								IsThereOverrideBy(((SymbolSource)method).GetDeclaringType(), method))
							{
								attributes |= MemberAttributes.Overloaded;
							}
						}
						// Constructors are excluded. Any other method is marked Overloaded if a
						// same-named method with a different signature exists along the type
						// chain, or if it is not extern and has a base method.
						if (!method.IsConstructor() && generator.MarksOverloads())
						{
							if (IsThereModuleSimilarMethodByName(method) || (!method.IsExtern() && method.GetBaseMethod() != null))
							{
								attributes |= MemberAttributes.Overloaded;
							}
						}
					}
					break;
			}
			return attributes;
		}

		/// <summary>
		/// Walks from the declaring type up through its bases. Private methods count only in the
		/// declaring type itself, because base-class privates are not visible to it. For example, a
		/// Foo(int) in a base class and a Foo(string) here return true, while a Foo(int) declared
		/// twice does not, because the signatures are equal.
		/// </summary>
		private bool IsThereModuleSimilarMethodByName(TypeDefinition method)
		{
			string name = ((NamedItem)method).GetName();
			string signature = ((NamedItem)method).GetSignature();
			TypeSymbol type = ((SymbolSource)method).GetDeclaringType();
			TypeSymbol ownType = type;
			for (; type != null; type = type.GetBaseType())
			{
				foreach (TypeDefinition candidate in type.GetMethods())
				{
					if (!candidate.IsPrivate() || ownType == type)
					{
						if (((NamedItem)candidate).GetName() == name && !candidate.Equals(method) && signature != ((NamedItem)candidate).GetSignature())
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region type members

		private void AddBaseTypes(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			// Adds the base type first and the interfaces after it, so the base is always the
			// first entry in BaseTypes.
			TypeSymbol baseType = type.GetBaseType();
			// An enum's base is its underlying type: that of its value field.
			SourceMetadata valueField = type.IsEnum() ? Array.Find(type.GetFields(), field => field.IsRuntimeSpecialName()) : null;
			// For an enum, the type of its runtime-special-name value field replaces the metadata
			// base type, so the underlying integral type is written instead.
			if (valueField != null)
			{
				baseType = valueField.GetFieldType();
			}
			if (baseType != null)
			{
				declaration.BaseTypes.Add(ConvertTypeReference(baseType, (SymbolSource)type));
			}
			foreach (TypeSymbol interfaceType in type.GetInterfaces())
			{
				declaration.BaseTypes.Add(ConvertTypeReference(interfaceType, (SymbolSource)type));
			}
		}

		private bool HasNoCode(LoadedAssembly assembly)
		{
			// A null assembly counts as having code.
			return assembly != null && assembly.HasProtectedCode();
		}

		private bool HasNoCode(NamedItem item)
		{
			// Either the whole assembly is flagged, or one of the item's own custom attributes has
			// a type name ending in noCodeAttributeSuffix.
			if (HasNoCode(item.GetAssembly()))
			{
				return true;
			}
			foreach (AttributeInfo attribute in item.GetCustomAttributes())
			{
				if (((NamedItem)((SymbolSource)attribute).GetDeclaringType()).GetName().EndsWith(noCodeAttributeSuffix))
				{
					return true;
				}
			}
			return false;
		}

		private void AddMembers(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			// Nested types are converted first, through ConvertType and a recursive AddMembers
			// that leaves currentType null. That is why currentType is set again afterwards.
			currentType = declaration;
			if (decompileNestedClasses)
			{
				AddNestedTypes(declaration, type);
			}
			// nested types reset the current type
			currentType = declaration;
			// UsedNames is cleared after the nested types, so names they claimed do not suppress
			// this type's properties. Fields must come before properties because AddFields records
			// the hinted names that AddProperties checks.
			UsedNames.Clear();
			AddFields(declaration, type);
			AddMethods(declaration, type);
			AddEvents(declaration, type);
			AddProperties(declaration, type);
			// Clearing currentType means field conversions outside AddMembers treat enum literals
			// as raw values.
			currentType = null;
		}

		private void AddNestedTypes(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			foreach (TypeSymbol nestedType in type.GetNestedTypes())
			{
				// Hidden nested types are left out. Visible ones are fully converted, members
				// included.
				if (!((NamedItem)nestedType).IsHidden())
				{
					declaration.Members.Add(ConvertType(nestedType, false));
				}
			}
		}

		internal static bool IsSpecialType(CodeTypeReference reference)
		{
			// A reference without a Type entry in UserData, or whose type is not a TypeSymbol,
			// returns false. Otherwise the namespace and name are compared with two string-table
			// entries.
			TypeSymbol type = reference.UserData[UserDataKey.Type] as TypeSymbol;
			return type != null && type.GetNamespace() == StringTable.DecodeTextAt94Len12() && type.GetTypeName() == StringTable.DecodeAt3308Len8();
		}

		/// <summary>
		/// Recurses through generic arguments, so a visible generic type instantiated with a hidden
		/// argument counts as hidden. Arguments that are not TypeSymbol become null through the as
		/// cast and count as not hidden.
		/// </summary>
		private static bool ContainsHiddenType(TypeSymbol type)
		{
			if (type != null)
			{
				if (((NamedItem)type).IsHidden())
				{
					return true;
				}
				if (type.IsGenericInstance() || type.IsGenericDefinition())
				{
					foreach (object argument in type.GetGenericArguments())
					{
						if (ContainsHiddenType(argument as TypeSymbol))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Arrays are judged by their element, recursively, so int[][] resolves to int. A reference
		/// with no HiddenType entry returns false. The entry is only written when detailLevel is
		/// not None.
		/// </summary>
		internal static bool IsNullableReference(CodeTypeReference reference)
		{
			if (reference != null)
			{
				if (reference.ArrayElementType != null)
				{
					return IsNullableReference(reference.ArrayElementType);
				}
				if (!reference.UserData.Contains(UserDataKey.HiddenType))
				{
					return false;
				}
				return (bool)reference.UserData[UserDataKey.HiddenType];
			}
			return false;
		}

		/// <summary>
		/// Returns null for null. Otherwise it follows one of three paths, runtime type, composite
		/// (EnumSymbol) or plain type, and each path records the namespace as an import and stores
		/// Namespace, Type and Symbol in UserData for the generators.
		/// </summary>
		internal CodeTypeReference ConvertTypeReference(TypeSymbol type, SymbolSource context = null)
		{
			if (type == null)
			{
				return null;
			}
			CodeTypeReference reference = null;
			string ns = string.Empty;
			// Runtime types are named by their full CLR name. They receive no generic arguments,
			// marshal flag or HiddenType entry.
			if (type is RuntimeTypeSymbol)
			{
				Type runtimeType = (type as RuntimeTypeSymbol).GetRuntimeType();
				ns = runtimeType.Namespace;
				AddImport(ns);
				reference = new CodeTypeReference(runtimeType.FullName);
				reference.UserData[UserDataKey.Namespace] = ns;
				reference.UserData[UserDataKey.Type] = type;
				reference.UserData[UserDataKey.Symbol] = type;
				return reference;
			}
			if (type is EnumSymbol)
			{
				EnumSymbol composite = type as EnumSymbol;
				TypeSymbol elementType = composite.GetElementType() as TypeSymbol;
				// Rank is only read for array composites. For every other kind it stays 0.
				int rank = ((TypeSymbol)composite).IsArray() ? composite.GetRank() : 0;
				if (elementType != null)
				{
					ns = elementType.GetOuterNamespace();
					AddImport(ns);
					// An array becomes a System.Array reference whose element reference is
					// converted recursively, so a jagged array nests one element reference inside
					// another. ArrayRank is only set when the composite reports a rank above zero.
					if (rank > 0 || composite.GetCompositeKind() == CompositeKind.Array)
					{
						reference = new CodeTypeReference(typeof(Array));
						reference.ArrayElementType = ConvertTypeReference(elementType, context);
						reference.UserData[UserDataKey.Namespace] = ns;
						reference.ArrayElementType.UserData[UserDataKey.Type] = elementType;
						if (detailLevel != DetailLevel.None)
						{
							reference.ArrayElementType.UserData[UserDataKey.HiddenType] = ContainsHiddenType(elementType);
						}
						reference.ArrayElementType.UserData[UserDataKey.Symbol] = elementType;
						if (rank > 0)
						{
							reference.ArrayRank = rank;
						}
					}
					else if (composite.GetCompositeKind() == CompositeKind.Pointer || composite.GetCompositeKind() == CompositeKind.PointerToPointer)
					{
						// For a pointer to a pointer, the name comes from the element's element
						// and the double-pointer flag is set. For example, int** is named after
						// int.
						if (composite.GetCompositeKind() == CompositeKind.PointerToPointer)
						{
							TypeSymbol innerType = (composite.GetElementType() as EnumSymbol).GetElementType() as TypeSymbol;
							PointerTypeReference pointer = new PointerTypeReference(generator.GetTypeName(innerType, context));
							reference = pointer;
							pointer.SetDoublePointer(true);
							try
							{
								// GetSize can throw for some types. In that case the element size
								// is simply left unset.
								pointer.SetElementSize(innerType.GetSize());
							}
							catch
							{
								// the size is not known for every type
							}
						}
						else
						{
							TypeSymbol pointeeType = composite.GetElementType() as TypeSymbol;
							PointerTypeReference pointer = new PointerTypeReference(generator.GetTypeName(pointeeType, context));
							reference = pointer;
							try
							{
								pointer.SetElementSize(pointeeType.GetSize());
							}
							catch
							{
								// the size is not known for every type
							}
						}
						reference.UserData[UserDataKey.Type] = composite;
						if (detailLevel != DetailLevel.None)
						{
							reference.UserData[UserDataKey.HiddenType] = ContainsHiddenType(elementType);
						}
						reference.UserData[UserDataKey.Symbol] = composite;
					}
					else
					{
						// Any other composite kind, such as the by-ref form handled by
						// SetParameterDirection, is named after its element type. The direction is
						// added separately on the parameter.
						reference = new CodeTypeReference(generator.GetTypeName(elementType, context));
						reference.UserData[UserDataKey.Type] = elementType;
						// A marshal wrapper type records its single generic argument as the
						// marshal target and sets MarshalTypeUsed in outputFlags, which
						// ConvertMember resets later.
						if (IsMarshalAsType(elementType))
						{
							reference.UserData[UserDataKey.MarshalFlag] = true;
							reference.UserData[UserDataKey.MarshalTarget] = GetSingleArgument(elementType);
							outputFlags |= CodeDomTypeReferences.MarshalTypeUsed;
						}
						if (detailLevel != DetailLevel.None)
						{
							reference.UserData[UserDataKey.HiddenType] = ContainsHiddenType(elementType);
						}
						reference.UserData[UserDataKey.Symbol] = elementType;
					}
				}
				else
				{
					// A composite without an element type is named directly by the generator.
					reference = new CodeTypeReference(generator.GetTypeName((TypeSymbol)composite, context));
					reference.UserData[UserDataKey.Type] = composite;
					if (detailLevel != DetailLevel.None)
					{
						reference.UserData[UserDataKey.HiddenType] = ContainsHiddenType(elementType);
					}
					reference.UserData[UserDataKey.Symbol] = composite;
				}
				AddImport(ns);
				reference.UserData[UserDataKey.Namespace] = ns;
				return reference;
			}
			// Plain types are named by the generator relative to context, and their generic
			// arguments are converted recursively.
			ns = type.GetOuterNamespace();
			AddImport(ns);
			reference = new CodeTypeReference(generator.GetTypeName(type, context));
			// A generic instance carries its arguments (a definition's parameters are no types).
			foreach (object argument in type.GetGenericArguments())
			{
				if (argument is TypeSymbol)
				{
					reference.TypeArguments.Add(ConvertTypeReference((TypeSymbol)argument, context));
				}
			}
			reference.UserData[UserDataKey.Namespace] = ns;
			reference.UserData[UserDataKey.Type] = type;
			reference.UserData[UserDataKey.Symbol] = type;
			// Same marshal handling as for composite elements.
			if (IsMarshalAsType(type))
			{
				reference.UserData[UserDataKey.MarshalFlag] = true;
				reference.UserData[UserDataKey.MarshalTarget] = GetSingleArgument(type);
				outputFlags |= CodeDomTypeReferences.MarshalTypeUsed;
			}
			if (detailLevel != DetailLevel.None)
			{
				reference.UserData[UserDataKey.HiddenType] = ContainsHiddenType(type);
			}
			return reference;
		}

		internal static bool IsMarshalAsType(TypeSymbol type)
		{
			// A null type compares the empty string against the table entry instead of throwing.
			return (type != null ? type.GetTypeName() : string.Empty) == StringTable.DecodeSegment56();
		}

		internal static TypeSymbol GetSingleArgument(TypeSymbol type)
		{
			// Returns the argument only when there is exactly one. Zero, two or more arguments
			// give null.
			object[] arguments = type.GetGenericArguments();
			if (arguments != null && arguments.Length == 1)
			{
				return arguments[0] as TypeSymbol;
			}
			return null;
		}

		internal static bool HasMarshalFlag(CodeTypeReference reference)
		{
			// Only checks that the key is present. ConvertTypeReference writes the key only with
			// the value true.
			return reference.UserData.Contains(UserDataKey.MarshalFlag);
		}

		internal static TypeSymbol GetMarshalTarget(CodeTypeReference reference)
		{
			return reference.UserData[UserDataKey.MarshalTarget] as TypeSymbol;
		}

		/// <summary>
		/// Created on first read, so callers never see null.
		/// </summary>
		internal ArrayList UsedNames
		{
			get
			{
				if (usedNames == null)
				{
					usedNames = new ArrayList();
				}
				return usedNames;
			}
		}

		private CodeFieldDeclaration CreateAndInitialiseMemberField(SourceMetadata field)
		{
			TypeSymbol fieldType = field.GetFieldType();
			// The type reference is built outside the try, so a failure there reaches the caller.
			// Failures in the later steps become comments on the declaration.
			CodeFieldDeclaration declaration = new CodeFieldDeclaration(ConvertTypeReference(fieldType, (SymbolSource)field), ((NamedItem)field).GetName());
			try
			{
				declaration.SetSource((NamedItem)field);
				declaration.Attributes = GetMemberAttributes((SymbolSource)field);
				if (((SymbolSource)field).IsUnsafe())
				{
					declaration.UserData[UserDataKey.Unsafe] = true;
				}
				// init custom attributes, if any
				AddCustomAttributes(declaration.CustomAttributes, (NamedItem)field);
				// The MarshalAs attribute is added after the custom attributes, so it follows them
				// in the list.
				MarshalAsAttribute marshalAs = field.GetMarshalAs();
				if (marshalAs != null)
				{
					AddMarshalAsAttribute(declaration.CustomAttributes, marshalAs);
				}
				// The first attribute whose name matches either of two table entries renames the
				// field. The loop stops early if that attribute has no primitive first argument or
				// a non-string value.
				if (generator.UsesMemberNameHints())
				{
					// take the member name from a name hint attribute, if there is one
					CodeAttributeDeclaration hint = null;
					foreach (CodeAttributeDeclaration attribute in declaration.CustomAttributes)
					{
						if (attribute.Name == StringTable.DecodeSegment54() || attribute.Name == StringTable.DecodeSegment55())
						{
							if (attribute.Arguments.Count <= 0 || !(attribute.Arguments[0].Value is CodePrimitiveExpression))
							{
								break;
							}
							string hintedName = (attribute.Arguments[0].Value as CodePrimitiveExpression).GetValue() as string;
							if (hintedName == null)
							{
								break;
							}
							// Recording the name makes AddProperties skip the property with the
							// same name and attach its initializers instead. The field also copies
							// that property's access flags.
							UsedNames.Add(hintedName);
							declaration.Name = hintedName;
							declaration.UserData[UserDataKey.ReplacedMemberName] = true;
							foreach (ParameterSource property in ((SymbolSource)field).GetDeclaringType().GetProperties())
							{
								if (((NamedItem)property).GetName() == hintedName)
								{
									declaration.Attributes = GetMemberAttributes((SymbolSource)property);
									break;
								}
							}
							hint = attribute;
							break;
						}
					}
					if (hint != null)
					{
						// The hint attribute is removed after the loop, because removing it from
						// the collection during foreach would break the enumeration.
						declaration.CustomAttributes.Remove(hint);
					}
				}
				if (field.IsLiteral())
				{
					// Inside a non-enum type, an enum-typed constant is turned into an enum value
					// when the runtime can load the enum by its assembly-qualified name. For
					// example, a constant 2 is parsed from "2" into that enum's value 2. If the
					// enum cannot be loaded, the raw value stays. Inside an enum declaration the
					// members keep their raw values.
					if (fieldType.IsEnum() && currentType != null && !currentType.IsEnum)
					{
						object value = field.GetConstantValue();
						Type enumType = Type.GetType(((NamedItem)fieldType).GetAssemblyQualifiedName());
						if (enumType != null)
						{
							value = Enum.Parse(enumType, field.GetConstantValue().ToString());
						}
						declaration.InitExpression = new CodePrimitiveExpression(value);
					}
					else if (field.GetConstantValue() != null && field.GetConstantValue().GetType().IsPrimitive)
					{
						declaration.InitExpression = new CodePrimitiveExpression(field.GetConstantValue());
					}
				}
				else if (field.HasInitialValue())
				{
					// Non-literal fields with an initial value follow the same enum rule, but any
					// other value is used without the primitive check.
					if (fieldType.IsEnum() && currentType != null && !currentType.IsEnum)
					{
						object value = field.GetInitialValue();
						Type enumType = Type.GetType(((NamedItem)fieldType).GetAssemblyQualifiedName());
						if (enumType != null)
						{
							value = Enum.Parse(enumType, value.ToString());
						}
						declaration.InitExpression = new CodePrimitiveExpression(value);
					}
					else
					{
						declaration.InitExpression = new CodePrimitiveExpression(field.GetInitialValue());
					}
				}
				declaration.UserData[UserDataKey.Symbol] = field;
			}
			catch (Exception e)
			{
				declaration.Comments.Add(new CodeCommentStatement(StringTable.ErrorPrefix() + e.Message));
				declaration.Comments.Add(new CodeCommentStatement(StringTable.StackTracePrefix() + Utilities.ExceptionFormatter.Describe(e)));
			}
			return declaration;
		}

		private void AddFields(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			// Hidden fields are left out. The field whose name matches one table entry is left out
			// only when the declaration is an enum.
			foreach (SourceMetadata field in type.GetFields())
			{
				if (!((NamedItem)field).IsHidden())
				{
					if (!(((NamedItem)field).GetName() == StringTable.DecodeSegment53()) || !declaration.IsEnum)
					{
						declaration.Members.Add(CreateAndInitialiseMemberField(field));
					}
				}
			}
		}

		private void SetParameterDirection(ParameterItem parameter, CodeParameterDeclarationExpression declaration, TypeSymbol parameterType)
		{
			// Only non-array composites can carry a direction. Out without In becomes out, and any
			// other by-ref becomes ref. In both cases the Type user data is replaced by the
			// element type, so the parameter reports int instead of int&.
			EnumSymbol composite = parameter.GetParameterType() as EnumSymbol;
			if (composite != null && !((TypeSymbol)composite).IsArray())
			{
				if (parameter.IsOut() && !parameter.IsIn())
				{
					declaration.Direction = FieldDirection.Out;
					declaration.UserData[UserDataKey.Type] = composite.GetElementType();
					return;
				}
				if (((TypeSymbol)composite).IsByRef())
				{
					declaration.Direction = FieldDirection.Ref;
					declaration.UserData[UserDataKey.Type] = composite.GetElementType();
				}
			}
		}

		private void AddParameters(CodeTypeMember member, TypeSymbol owner, TypeDefinition method, ParameterItem[] parameters)
		{
			AddParameters(member, owner, method, parameters, null);
		}

		/// <summary>
		/// originalParameters, usually those of an implemented interface method, only decide the
		/// direction. They are used only when their count matches, otherwise the method's own
		/// parameters are used.
		/// </summary>
		private void AddParameters(CodeTypeMember member, TypeSymbol owner, TypeDefinition method, ParameterItem[] parameters, ParameterItem[] originalParameters)
		{
			int index = 0;
			bool paramArrayImported = false;
			foreach (ParameterItem parameter in parameters)
			{
				// The index is 1-based, so the second unnamed parameter gets the table prefix
				// followed by "2".
				index++;
				string name = string.Empty;
				TypeSymbol parameterType = parameter.GetParameterType();
				if (((NamedItem)parameter).GetName() != null && ((NamedItem)parameter).GetName() != string.Empty)
				{
					name = ((NamedItem)parameter).GetName();
				}
				else
				{
					// no name available - create one
					name = StringTable.DecodeSegment52() + index.ToString();
				}
				CodeParameterDeclarationExpression declaration =
					new CodeParameterDeclarationExpression(ConvertTypeReference(parameterType, (SymbolSource)parameter.GetOwner()), name);
				declaration.UserData[UserDataKey.Symbol] = parameter;
				AddCustomAttributes(declaration.CustomAttributes, (NamedItem)parameter);

				// The param-array import is added at most once per call, only for CSharpWriter,
				// and only after a namespace has been emitted.
				if (parameter != null && parameter.IsParamArray() && !paramArrayImported && NamespaceEmitted && generator != null && generator is CSharpWriter)
				{
					AddImport(StringTable.DecodeSegment51());
					paramArrayImported = true;
				}
				ParameterItem original = (originalParameters != null && parameters.Length == originalParameters.Length) ? originalParameters[index - 1] : null;
				if (original != null)
				{
					SetParameterDirection(original, declaration, parameterType);
				}
				else
				{
					SetParameterDirection(parameter, declaration, parameterType);
				}
				MarshalAsAttribute marshalAs = parameter.GetMarshalAs();
				if (marshalAs != null)
				{
					AddMarshalAsAttribute(declaration.CustomAttributes, marshalAs);
				}

				// Method, property and delegate declarations each keep parameters in a different
				// collection. Any other member type does not receive the parameter.
				if (member is CodeMethodDeclaration)
				{
					(member as CodeMethodDeclaration).Parameters.Add(declaration);
				}
				else if (member is CodePropertyDeclaration)
				{
					(member as CodePropertyDeclaration).GetParameters().Add(declaration);
				}
				else if (member is CodeInterfaceDeclaration)
				{
					(member as CodeInterfaceDeclaration).GetParameters().Add(declaration);
				}
			}
		}

		private void AddMarshalAsAttribute(CodeAttributeDeclarationCollection attributes, MarshalAsAttribute marshalAs)
		{
			if (marshalAs != null)
			{
				ArrayList arguments = new ArrayList();
				// A SafeArray with a subtype writes the unmanaged type as a positional argument
				// and the subtype as a named one. Otherwise the unmanaged type is followed by a
				// named size argument, which is written only when SizeConst is not zero.
				if (marshalAs.Value == UnmanagedType.SafeArray && marshalAs.SafeArraySubType != VarEnum.VT_EMPTY)
				{
					arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression(marshalAs.Value)));
					arguments.Add(new CodeAttributeArgument(StringTable.DecodeSegment48(), new CodePrimitiveExpression(marshalAs.SafeArraySubType)));
				}
				else
				{
					arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression(marshalAs.Value)));
					if (marshalAs.SizeConst != 0)
					{
						arguments.Add(new CodeAttributeArgument(StringTable.DecodeSegment49(), new CodePrimitiveExpression(marshalAs.SizeConst)));
					}
				}
				CodeAttributeArgument[] attributeArguments = (CodeAttributeArgument[])arguments.ToArray(typeof(CodeAttributeArgument));
				CodeAttributeDeclaration declaration = new CodeAttributeDeclaration(StringTable.DecodeSegment50(), attributeArguments);
				// Writing the attribute also requires its namespace, so the import is added every
				// time an attribute is emitted.
				AddImport(StringTable.DecodeSegment51());
				attributes.Add(declaration);
			}
		}

		private CodeTypeMember ConvertMethod(TypeDefinition method)
		{
			// Uses the method's own declaring type as owner. ConvertMethodOf lets the caller
			// supply the owner instead.
			TypeSymbol owner = ((SymbolSource)method).GetDeclaringType();
			return ConvertMember(owner, method, false, null);
		}

		private CodeTypeMember ConvertMethodOf(TypeSymbol owner, TypeDefinition method)
		{
			return ConvertMember(owner, method, false, null);
		}

		internal CodeMethodDeclaration GetCurrentMethod()
		{
			if (memberStack.Count > 0)
			{
				// Stack.ToArray lists the top of the stack first, so the last element is the
				// earliest pushed, outermost member. That member is returned if it is a method.
				// Otherwise currentMember is returned if it is a method.
				CodeTypeMember[] members = memberStack.ToArray();
				CodeMethodDeclaration method = members[members.Length - 1] as CodeMethodDeclaration;
				if (method != null)
				{
					return method;
				}
			}
			if (currentMember == null)
			{
				return null;
			}
			return currentMember as CodeMethodDeclaration;
		}

		internal CodeMethodDeclaration FindMethodFor(TypeDefinition method)
		{
			if (memberStack.Count > 0)
			{
				// Reversing ToArray orders the members from the outermost pushed one inward. The
				// first method declaration that represents the given method wins, and
				// currentMember is checked last.
				List<CodeTypeMember> members = new List<CodeTypeMember>(memberStack.ToArray());
				members.Reverse();
				foreach (CodeTypeMember member in members)
				{
					CodeMethodDeclaration declaration = member as CodeMethodDeclaration;
					if (declaration != null && declaration.Represents(method))
					{
						return declaration;
					}
				}
			}
			if (currentMember != null)
			{
				CodeMethodDeclaration declaration = currentMember as CodeMethodDeclaration;
				if (declaration != null && declaration.Represents(method))
				{
					return declaration;
				}
			}
			return null;
		}

		/// <summary>
		/// The declaration type is chosen first: entry point, static constructor, constructor,
		/// redirected method, or plain method. Only plain methods are later checked for interface
		/// implementations.
		/// </summary>
		internal CodeTypeMember ConvertMember(TypeSymbol owner, TypeDefinition method, bool isEntryPoint, StatementHandler handler = null)
		{
			CodeMethodDeclaration declaration = null;
			bool isPlainMethod = false;
			if (isEntryPoint)
			{
				declaration = new CodeEntryPointDeclaration();
			}
			else if (method.IsConstructor())
			{
				// A static constructor needs both the type-constructor name and the static flag.
				// Other constructors become instance constructors.
				if (((NamedItem)method).GetName() == ConstructorInfo.TypeConstructorName && (method.GetMethodAttributes() & MethodAttributes.Static) == MethodAttributes.Static)
				{
					declaration = new CodeStaticConstructorDeclaration();
				}
				else
				{
					declaration = new CodeConstructorDeclaration();
				}
			}
			else if (HasSpecialAttribute(method))
			{
				outputFlags |= CodeDomTypeReferences.RedirectedBody;
				declaration = new CodeMethodDeclaration();
			}
			else
			{
				declaration = new CodeMethodDeclaration();
				isPlainMethod = true;
			}
			try
			{
				declaration.SetSource((NamedItem)method);
				declaration.Name = ((NamedItem)method).GetName();
				// The outer declaration is saved so the finally block can restore it. When the
				// stack was empty on entry, nothing is popped, and currentMember still refers to
				// this declaration after the call.
				if (currentMember != null)
				{
					memberStack.Push(currentMember);
				}
				currentMember = declaration;
				declaration.Attributes = GetMemberAttributes((SymbolSource)method);
				AddCustomAttributes(declaration.CustomAttributes, (NamedItem)method);
				ReturnParameter returnParameter = method.GetReturnParameter();
				// The return parameter's MarshalAs attribute goes into ReturnTypeCustomAttributes,
				// not onto the method.
				if (returnParameter.MarshalInfo != null)
				{
					AddMarshalAsAttribute(declaration.ReturnTypeCustomAttributes, returnParameter.GetMarshalAs());
				}
				TypeDefinition implementedMethod = null;
				if (isPlainMethod)
				{
					// An explicitly implemented method names its interface directly. Otherwise, if
					// the generator lists implemented interfaces, every owner interface whose map
					// targets this method is added.
					implementedMethod = method.GetImplementedMethod();
					if (implementedMethod != null)
					{
						TypeSymbol interfaceType = ((SymbolSource)implementedMethod).GetDeclaringType();
						declaration.ImplementationTypes.Add(ConvertTypeReference(interfaceType, (SymbolSource)owner));
					}
					else if (owner != null && generator.ListsImplementedInterfaces())
					{
						foreach (TypeSymbol interfaceType in owner.GetInterfaces())
						{
							if (Array.IndexOf(owner.GetInterfaceMap(interfaceType).GetTargetMethods(), method) != -1)
							{
								declaration.ImplementationTypes.Add(ConvertTypeReference(interfaceType, (SymbolSource)owner));
							}
						}
					}
				}
				if (implementedMethod != null)
				{
					AddParameters(declaration, owner, method, method.GetParameters(), implementedMethod.GetParameters());
				}
				else
				{
					AddParameters(declaration, owner, method, method.GetParameters(), null);
				}
				// With exactly one implementation type, the method becomes an explicit
				// implementation. A name with no dot is unchanged, because LastIndexOf returns -1
				// and Substring(0) keeps the whole name.
				if (declaration.ImplementationTypes.Count == 1)
				{
					declaration.PrivateImplementationType = declaration.ImplementationTypes[0];
					// The generators put the interface before the name; the metadata name of an
					// explicit implementation (Sample.IWidget.Run) already holds it.
					declaration.Name = declaration.Name.Substring(declaration.Name.LastIndexOf('.') + 1);
				}
				// The early return still runs the finally block, but it skips setting the Symbol
				// entry and resetting outputFlags after the try.
				if (commentOnly)
				{
					declaration.Comments.Add(new CodeCommentStatement(string.Format(noCodeCommentFormat, ((NamedItem)method).GetName())));
					return declaration;
				}
				declaration.SetSource((NamedItem)method);
				if (method.IsGeneric())
				{
					AddMethodTypeParameters(declaration);
				}
				// For an explicit implementation, the return type comes from the interface method.
				declaration.ReturnType = ConvertTypeReference(implementedMethod != null ? implementedMethod.GetReturnType() : method.GetReturnType(), (SymbolSource)method);
				bool hasBody = method.GetCodeSize() != 0;
				if (method.IsExtern() && !hasBody)
				{
					declaration.SetExtern(true);
				}
				if (hasBody && !method.IsAbstract() && (method.GetMethodAttributes() & MethodAttributes.PinvokeImpl) == 0)
				{
					if (((SymbolSource)method).IsUnsafe())
					{
						declaration.UserData[UserDataKey.Unsafe] = true;
					}
					CodeStatementList statements = DecompileMethodBody(method, namingConventions);
					if (statements != null)
					{
						// In a constructor, leading calls to this or base constructors are moved
						// into the constructor's chain arguments and removed from the body.
						if (declaration is CodeConstructorDeclaration)
						{
							// move this(...) and base(...) calls into the constructor chain
							CodeConstructorDeclaration constructor = declaration as CodeConstructorDeclaration;
							for (int index = 0; index < statements.Count; index++)
							{
								var statement = statements.StatementAt(index);
								// A candidate is either an expression statement or an assignment
								// whose left side is an EventMember.
								if (statement.Kind() == StatementKind.Expression || statement.Kind() == StatementKind.Assign && (statement as CodeAssignmentStatement).GetLeft() is EventMember)
								{
									ExpressionNode expression = null;
									ExpressionNode target = null;
									if (statement.Kind() == StatementKind.Expression)
									{
										expression = (statement as CodeExpressionStatement).GetExpression();
									}
									else if (statement.Kind() == StatementKind.Assign)
									{
										expression = (statement as CodeAssignmentStatement).GetRight();
										target = (statement as CodeAssignmentStatement).GetLeft();
									}
									if (expression != null)
									{
										if (expression.Kind() == ExpressionKind.ObjectCreate || expression.Kind() == ExpressionKind.MethodInvoke)
										{
											TypeDefinition calledMethod = (TypeDefinition)expression.UserData[UserDataKey.Method];
											// Only calls whose resolved method is a constructor
											// are moved. Other creations and calls stay in the
											// body.
											if (calledMethod != null && calledMethod.IsConstructor())
											{
												CodeExpressionList arguments = null;
												if (expression.Kind() == ExpressionKind.MethodInvoke)
												{
													AttributeList invoke = expression as AttributeList;
													target = invoke.GetMethod().GetTargetObject();
													arguments = invoke.GetArguments();
												}
												else if (expression.Kind() == ExpressionKind.ObjectCreate)
												{
													arguments = (expression as ArrayCreate).GetArguments();
												}
												// For an EventMember target, a call on the owner
												// type fills the this(...) arguments. A call whose
												// type name matches the base type fills base(...).
												// The statement is removed in either case, even when
												// neither type matches.
												if (target is EventMember)
												{
													TypeSymbol calledType = (TypeSymbol)expression.UserData[UserDataKey.Type];
													if (calledType != null)
													{
														if (calledType == owner)
														{
															if (arguments.Count == 0)
															{
																// A call with no arguments adds one empty snippet,
																// which keeps the argument collection non-empty.
																constructor.ThisArguments().AddItem(new SnippetExpression(string.Empty));
															}
															else
															{
																for (int argument = 0; argument < arguments.Count; argument++)
																{
																	constructor.ThisArguments().AddItem(arguments.ItemAt(argument));
																}
															}
															constructor.UserData[UserDataKey.ChainedConstructor] = calledMethod;
														}
														else if (owner.GetBaseType() != null && ((NamedItem)calledType).GetName() == ((NamedItem)owner.GetBaseType()).GetName())
														{
															if (arguments.Count == 0)
															{
																constructor.BaseArguments().AddItem(new SnippetExpression(string.Empty));
															}
															else
															{
																for (int argument = 0; argument < arguments.Count; argument++)
																{
																	constructor.BaseArguments().AddItem(arguments.ItemAt(argument));
																}
															}
															constructor.UserData[UserDataKey.ChainedConstructor] = calledMethod;
														}
													}
													// Removing shifts the remaining statements down, so
													// the index is decremented to avoid skipping the
													// statement that moved into this slot.
													statements.RemoveStatementAt(index);
													index--;
												}
												else if (target is CodeDefaultValueExpression)
												{
													// A CodeDefaultValueExpression target is always
													// treated as a base constructor call.
													if (arguments.Count == 0)
													{
														constructor.BaseArguments().AddItem(new SnippetExpression(string.Empty));
													}
													else
													{
														for (int argument = 0; argument < arguments.Count; argument++)
														{
															constructor.BaseArguments().AddItem(arguments.ItemAt(argument));
														}
													}
													constructor.UserData[UserDataKey.ChainedConstructor] = calledMethod;
													statements.RemoveStatementAt(index);
													index--;
												}
												else if (target is CodeBaseReference)
												{
													CodeBaseReference baseReference = target as CodeBaseReference;
													// A base reference is moved only when its type name
													// equals the owner's base type name. Otherwise it
													// stays in the body.
													if (baseReference != null && baseReference.GetTypeReference().BaseType == ((NamedItem)owner.GetBaseType()).GetName())
													{
														if (arguments.Count == 0)
														{
															constructor.BaseArguments().AddItem(new SnippetExpression(string.Empty));
														}
														else
														{
															for (int argument = 0; argument < arguments.Count; argument++)
															{
																constructor.BaseArguments().AddItem(arguments.ItemAt(argument));
															}
														}
														constructor.UserData[UserDataKey.ChainedConstructor] = calledMethod;
														statements.RemoveStatementAt(index);
														index--;
													}
												}
											}
										}
									}
								}
							}
						}
						// The handler sees the statements after constructor chaining has been
						// extracted and before they are copied into the declaration.
						if (handler != null)
						{
							handler(statements);
						}
						foreach (CodeStatement statement in statements)
						{
							declaration.Statements.Add(statement);
						}
					}
				}
			}
			catch (Exception e)
			{
				declaration.Comments.Add(new CodeCommentStatement(StringTable.ErrorPrefix() + e.Message));
				declaration.Comments.Add(new CodeCommentStatement(StringTable.StackTracePrefix() + Utilities.ExceptionFormatter.Describe(e)));
			}
			finally
			{
				if (memberStack.Count > 0)
				{
					currentMember = memberStack.Pop();
				}
			}
			declaration.UserData[UserDataKey.Symbol] = method;
			// Clearing the flags here keeps RedirectedBody and MarshalTypeUsed from carrying over
			// into the next member.
			outputFlags = CodeDomTypeReferences.None;
			return declaration;
		}

		private void AddTypeParameters(CodeTypeDeclaration2 declaration)
		{
			// Open generic parameters keep their constraints. A concrete type argument becomes a
			// parameter named after that type, with no constraints.
			object[] arguments = (declaration.GetSource() as TypeSymbol).GetGenericArguments();
			for (int index = 0; index < arguments.Length; index++)
			{
				GenericParameter parameter = arguments[index] as GenericParameter;
				if (parameter != null)
				{
					TypeParameterNode node = new TypeParameterNode((NamedItem)parameter, ((NamedItem)parameter).GetName(), GetConstraints((GenericParameterInfo)parameter));
					declaration.TypeParameters().AddItem(node);
				}
				else if (arguments[index] is TypeSymbol)
				{
					TypeSymbol argument = arguments[index] as TypeSymbol;
					TypeParameterNode node = new TypeParameterNode((NamedItem)argument, ((NamedItem)argument).GetName(), (CodeTypeReference[])null);
					declaration.TypeParameters().AddItem(node);
				}
			}
		}

		private void AddMethodTypeParameters(CodeMethodDeclaration declaration)
		{
			// Method type parameters always come from the method's own generic parameters and
			// include their constraints.
			GenericParameterInfo[] parameters = (declaration.GetSource() as TypeDefinition).GetGenericParameters();
			for (int index = 0; index < parameters.Length; index++)
			{
				TypeParameterNode node = new TypeParameterNode((NamedItem)parameters[index], ((NamedItem)parameters[index]).GetName(), GetConstraints(parameters[index]));
				declaration.TypeParameters().AddItem(node);
			}
		}

		private CodeTypeReference[] GetConstraints(GenericParameterInfo parameter)
		{
			// Returns null when the parameter is not a GenericParameter or has no constraints.
			// Constraints are converted without a context symbol.
			if (parameter is GenericParameter)
			{
				TypeSymbol[] constraints = (parameter as GenericParameter).Constraints();
				if (constraints != null && constraints.Length != 0)
				{
					CodeTypeReference[] references = new CodeTypeReference[constraints.Length];
					for (int index = 0; index < constraints.Length; index++)
					{
						references[index] = ConvertTypeReference(constraints[index], null);
					}
					return references;
				}
			}
			return null;
		}

		private void AddMethods(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			// A member is flagged as the entry point by comparing it to the assembly's entry point
			// by reference.
			TypeDefinition entryPoint = ((NamedItem)type).GetAssembly().GetEntryPoint();
			ArrayList methods = new ArrayList();
			ArrayList leadingMethods = new ArrayList();
			// Constructors are converted first, unless the type skips them, and later appended
			// together with the ordinary methods.
			if (!type.SkipsConstructors())
			{
				foreach (TypeDefinition constructor in type.GetConstructors())
				{
					methods.Add(ConvertMember(type, constructor, entryPoint == constructor, null));
				}
			}
			foreach (TypeDefinition method in type.GetMethods())
			{
				if (!((NamedItem)method).IsHidden())
				{
					MethodRole role = method.GetRole();
					// When the generator keeps member order, every visible method is added to
					// Members immediately, whatever its role. These methods therefore come before
					// the constructors, which are appended after the loop.
					if (generator != null && generator.KeepsMemberOrder())
					{
						declaration.Members.Add(ConvertMember(type, method, entryPoint == method, null));
					}
					else if (role == MethodRole.Normal)
					{
						// Otherwise only methods with the Normal role are kept. One name from the
						// table goes to leadingMethods, which precede the constructors.
						if (((NamedItem)method).GetName() == StringTable.DecodeTextAt9882Len38())
						{
							leadingMethods.Add(ConvertMember(type, method, entryPoint == method, null));
						}
						else
						{
							methods.Add(ConvertMember(type, method, entryPoint == method, null));
						}
					}
				}
			}
			if (leadingMethods.Count > 0)
			{
				declaration.Members.AddRange(leadingMethods.ToArray(typeof(CodeTypeMember)) as CodeTypeMember[]);
			}
			if (methods.Count > 0)
			{
				declaration.Members.AddRange(methods.ToArray(typeof(CodeTypeMember)) as CodeTypeMember[]);
			}
		}

		private void RemoveInvokedFields(CodeStatementList statements, TypeSymbol type, CodeTypeDeclaration2 declaration)
		{
			if (statements != null)
			{
				// Only top-level statements are examined. An assignment whose left side invokes a
				// delegate on this same type removes the first field declaration with the invoked
				// member name.
				for (int index = 0; index < statements.Count; index++)
				{
					CodeAssignmentStatement assignment = statements.StatementAt(index) as CodeAssignmentStatement;
					if (assignment != null && assignment.GetLeft() is CodeDelegateInvokeExpression)
					{
						CodeDelegateInvokeExpression invoke = assignment.GetLeft() as CodeDelegateInvokeExpression;
						TypeSymbol invokedType = invoke.UserData[UserDataKey.Type] as TypeSymbol;
						CodeFieldDeclaration found = null;
						if (invokedType == type)
						{
							foreach (CodeTypeMember member in declaration.Members)
							{
								CodeFieldDeclaration field = member as CodeFieldDeclaration;
								if (field != null && field.Name == invoke.GetMemberName())
								{
									found = field;
									break;
								}
							}
							if (found != null)
							{
								declaration.Members.Remove(found);
							}
						}
					}
				}
			}
		}

		private void AddEvents(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			foreach (MemberSymbolEntry eventSymbol in type.GetEvents())
			{
				// Hidden events are left out. ConvertEvent receives the declaration being filled.
				if (!((NamedItem)eventSymbol).IsHidden())
				{
					declaration.Members.Add((CodeTypeMember)ConvertEvent(eventSymbol, declaration));
				}
			}
		}

		private void CollectAssignments(CodeStatementCollection statements, ArrayList propertyAssignments, ArrayList creations)
		{
			// Gathers every property assignment, and every assignment of a new object to an
			// argument reference, including those inside the blocks of compound statements, in
			// source order.
			for (int index = 0; index < statements.Count; index++)
			{
				CodePropertyAssignment propertyAssignment = statements[index] as CodePropertyAssignment;
				if (propertyAssignment != null)
				{
					propertyAssignments.Add(propertyAssignment);
				}
				else if (statements[index] is CodeAssignmentStatement)
				{
					CodeAssignmentStatement assignment = (CodeAssignmentStatement)statements[index];
					if (assignment.GetLeft() is CodeArgumentReference && assignment.GetRight() is CodeObjectCreateExpression)
					{
						creations.Add(assignment);
					}
				}
				else
				{
					CompoundStatement compound = statements[index] as CompoundStatement;
					if (compound != null)
					{
						for (int block = 0; block < compound.BlockCount(); block++)
						{
							CodeStatementList blockStatements = compound.BlockAt(block);
							if (blockStatements != null && blockStatements.Count > 0)
							{
								// Each block is copied into a CodeStatementCollection so the same
								// method can recurse into it.
								CodeStatementCollection collection = new CodeStatementCollection();
								foreach (CodeStatement statement in blockStatements)
								{
									collection.Add(statement);
								}
								CollectAssignments(collection, propertyAssignments, creations);
							}
						}
					}
				}
			}
		}

		private void AttachPropertyInitializers(TypeSymbol type, CodePropertyDeclaration property)
		{
			// A property with no set statements has nothing to attach.
			if (property.SetStatements != null && property.SetStatements.Count > 0)
			{
				ArrayList propertyAssignments = new ArrayList();
				ArrayList creations = new ArrayList();
				CollectAssignments(property.SetStatements, propertyAssignments, creations);
				if (propertyAssignments.Count > 0)
				{
					for (int index = 0; index < propertyAssignments.Count; index++)
					{
						CodePropertyAssignment assignment = (CodePropertyAssignment)propertyAssignments[index];
						CodeObjectCreateExpression creation = null;
						// A value that is an argument reference is matched by name to the first
						// collected creation assigned to that argument. A direct creation is used
						// as it is.
						if (assignment.GetValue() is CodeArgumentReference)
						{
							CodeArgumentReference argument = (CodeArgumentReference)assignment.GetValue();
							for (int candidate = 0; candidate < creations.Count; candidate++)
							{
								CodeAssignmentStatement creationAssignment = (CodeAssignmentStatement)creations[candidate];
								CodeArgumentReference left = creationAssignment.GetLeft() as CodeArgumentReference;
								if (left != null && left.GetName() == argument.GetName())
								{
									creation = (CodeObjectCreateExpression)creationAssignment.GetRight();
									break;
								}
							}
						}
						else if (assignment.GetValue() is CodeObjectCreateExpression)
						{
							creation = (CodeObjectCreateExpression)assignment.GetValue();
						}
						if (creation != null && assignment != null && assignment.GetTarget() != null)
						{
							// The target is retargeted onto a variable named after the property,
							// and the generator receives it together with the created type.
							assignment.GetTarget().SetTargetObject(new VariableReference(new EventMember(), property.Name));
							generator.AttachInitializer(type, creation.GetCreateType(), assignment.GetTarget());
						}
					}
				}
			}
		}

		private void AddProperties(CodeTypeDeclaration2 declaration, TypeSymbol type)
		{
			foreach (ParameterSource property in type.GetProperties())
			{
				if (!((NamedItem)property).IsHidden())
				{
					// The property is converted before the UsedNames check, so ConvertProperty
					// runs even for a property that is then not emitted.
					CodePropertyDeclaration propertyDeclaration = ConvertProperty(property);
					if (!UsedNames.Contains(((NamedItem)property).GetName()))
					{
						declaration.Members.Add(propertyDeclaration);
					}
					else
					{
						// A field hint already claimed this name, so only the setter's object
						// initializers are handed to the generator.
						AttachPropertyInitializers(type, propertyDeclaration);
					}
				}
			}
		}

		internal CodeTypeDeclaration2 ConvertType(TypeSymbol type, bool declarationOnly)
		{
			// A delegate becomes a CodeInterfaceDeclaration. Its return type and parameters come
			// from the one method whose name matches a table entry, and the search stops at the
			// first match.
			if (type.IsDelegate())
			{
				CodeInterfaceDeclaration delegateDeclaration = new CodeInterfaceDeclaration(type.GetShortName());
				delegateDeclaration.UserData[UserDataKey.Symbol] = type;
				delegateDeclaration.Attributes = GetMemberAttributes((SymbolSource)type);
				delegateDeclaration.IsClass = type.IsClass();
				delegateDeclaration.IsEnum = type.IsEnum();
				delegateDeclaration.IsInterface = type.IsInterface();
				delegateDeclaration.TypeAttributes = type.GetAttributes();
				AddBaseTypes(delegateDeclaration, type);
				object[] arguments = type.GetGenericArguments();
				if (arguments != null && arguments.Length != 0)
				{
					AddTypeParameters(delegateDeclaration);
				}
				if (!declarationOnly)
				{
					foreach (TypeDefinition method in type.GetMethods())
					{
						if (((SymbolSource)method).GetMemberName() == StringTable.DecodeTextAt9310Len12())
						{
							delegateDeclaration.SetReturnType(ConvertTypeReference(method.GetReturnType(), (SymbolSource)type));
							AddParameters(delegateDeclaration, type, method, method.GetParameters());
							break;
						}
					}
				}
				delegateDeclaration.UserData[UserDataKey.Type] = type;
				delegateDeclaration.UserData[UserDataKey.Symbol] = type;
				return delegateDeclaration;
			}
			// Any other type becomes a CodeTypeDeclaration2 named by its declaration name.
			CodeTypeDeclaration2 declaration = new CodeTypeDeclaration2(type.GetDeclarationName());
			declaration.UserData[UserDataKey.Symbol] = type;
			declaration.SetSource((NamedItem)type);
			declaration.UserData[UserDataKey.Type] = type;
			declaration.Attributes = GetMemberAttributes((SymbolSource)type);
			declaration.IsClass = type.IsClass();
			declaration.IsEnum = type.IsEnum();
			declaration.IsInterface = type.IsInterface();
			// Enums are value types too, so IsStruct is only set for non-enum types.
			if (!declaration.IsEnum)
			{
				declaration.IsStruct = type.IsValueType();
			}
			declaration.TypeAttributes = type.GetAttributes();
			object[] genericArguments = type.GetGenericArguments();
			if (genericArguments != null && genericArguments.Length != 0)
			{
				// nested types of generic types take the parameters of the declaring type
				bool addParameters = true;
				if (type.IsNested())
				{
					TypeSymbol declaringType = ((SymbolSource)type).GetDeclaringType();
					if (declaringType != null && declaringType.IsGenericDefinition())
					{
						addParameters = false;
					}
				}
				if (addParameters)
				{
					AddTypeParameters(declaration);
				}
			}
			// Members are added only when declarationOnly is false. Base types are added after the
			// members, and Simplify runs last on the finished declaration.
			AddCustomAttributes(declaration.CustomAttributes, (NamedItem)type);
			if (!declarationOnly)
			{
				AddMembers(declaration, type);
			}
			AddBaseTypes(declaration, type);
			Simplify(declaration);
			return declaration;
		}

		private static bool HasSpecialAttribute(TypeDefinition method)
		{
			// True when any custom attribute's type name equals a table entry. ConvertMember then
			// sets RedirectedBody for the method.
			if (method != null)
			{
				AttributeInfo[] attributes = ((NamedItem)method).GetCustomAttributes();
				if (attributes != null && attributes.Length != 0)
				{
					foreach (AttributeInfo attribute in attributes)
					{
						TypeSymbol attributeType = ((SymbolSource)attribute).GetDeclaringType();
						if (attributeType != null && ((NamedItem)attributeType).GetName() == StringTable.DecodeSegment47())
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region method bodies

		internal IdFactory ConvertMethodBody(TypeDefinition method, EntryList body, CodeStatementList statements)
		{
			// The factory is built before the flag check, so a method without a redirect returns
			// it unchanged.
			IdFactory factory = new IdFactory(statements, method, body, this, generator, namingConventions, optimizeCode, extractVariableNames);
			if ((outputFlags & CodeDomTypeReferences.RedirectedBody) != 0)
			{
				// With RedirectedBody set, the body is taken from a main method found in the
				// statements. An unavailable body adds one comment. An available one clears the
				// statements and rebuilds the factory over that method.
				TypeDefinition mainMethod = ExpressionRewriter.Contexts.FindMainMethod(statements);
				if (mainMethod != null)
				{
					body = mainMethod.GetBody();
					if (!body.IsAvailable)
					{
						statements.AddStatement(new CommentNode(StringTable.DecodeSegment46()));
					}
					else
					{
						statements.Clear();
						factory = new IdFactory(statements, mainMethod, body, this, generator, namingConventions, optimizeCode, extractVariableNames);
						if (optimizeCode)
						{
							// The rewrite takes the outer method's return type but the found
							// method's declaring type. Reporting.Current is set before the rewrite
							// and again before the return.
							TypeSymbol returnType = method.GetReturnType();
							TypeSymbol declaringType = ((SymbolSource)mainMethod).GetDeclaringType();
							Reporting.Current = factory;
							ExpressionRewriter.Contexts.RewriteBlock(this, method, declaringType, mainMethod, returnType, statements);
							factory.Process(statements);
						}
					}
				}
			}
			Reporting.Current = factory;
			return factory;
		}

		internal CodeStatementList DecompileMethodBody(TypeDefinition method, NamingConventions conventions)
		{
			// Abstract methods and methods with no IL return null. ConvertMember skips such
			// methods itself before calling.
			if (!method.IsAbstract() && method.GetCodeSize() != 0)
			{
				CodeStatementList statements = new CodeStatementList((StatementOwner)null);
				EntryList body = method.GetBody();
				if (!body.IsAvailable)
				{
					statements.AddStatement(new CommentNode(StringTable.DecodeSegment46()));
				}
				else
				{
					try
					{
						// The order matters: build the body, simplify it, complete the factory
						// context, then report on the finished statements.
						IdFactory factory = ConvertMethodBody(method, body, statements);
						Simplify(statements);
						factory.Context.Complete();
						Reporting.Report(statements);
					}
					catch (Exception e)
					{
						// On failure, the error and stack comments are appended after any
						// statements already built.
						statements.AddStatement(new CommentNode(StringTable.ErrorPrefix() + e.Message + StringTable.DecodeTextAt452Len4()));
						statements.AddStatement(new CommentNode(StringTable.StackTracePrefix() + Utilities.ExceptionFormatter.Describe(e) + StringTable.DecodeTextAt452Len4()));
					}
				}
				return statements;
			}
			return null;
		}
		#endregion

		#region compile units

		internal CodeCompileUnit CreateCompileUnit(TypeDefinition method)
		{
			// Wraps one method in a bare declaration of its owner type, inside that type's
			// namespace. The imports gathered while converting the method are attached at the end.
			CodeCompileUnit unit = new CodeCompileUnit();
			TypeSymbol type = ((SymbolSource)method).GetDeclaringType();
			CodeNamespace codeNamespace = new CodeNamespace(type.GetNamespace());
			unit.Namespaces.Add(codeNamespace);
			CodeTypeDeclaration2 declaration = new CodeTypeDeclaration2(type.GetDeclarationName());
			declaration.UserData[UserDataKey.Symbol] = type;
			declaration.Members.Add(ConvertMethodOf(type, method));
			codeNamespace.Types.Add(declaration);
			AddImports(codeNamespace);
			return unit;
		}

		internal bool NamespaceEmitted
		{
			get
			{
				return namespaceEmitted;
			}
		}

		/// <summary>
		/// Only assembly-level attributes are converted here, with no types. Creates the generator
		/// if none exists.
		/// </summary>
		internal CodeCompileUnit ConvertAssembly(LoadedAssembly assembly, LanguageType language)
		{
			if (generator == null)
			{
				generator = CreateGenerator(language);
			}
			CodeCompileUnit unit = new CodeCompileUnit();
			AddCustomAttributes(unit.AssemblyCustomAttributes, (NamedItem)assembly);
			return unit;
		}

		internal CodeCompileUnit ConvertAssemblyTypes(LoadedAssembly assembly)
		{
			CodeCompileUnit unit = new CodeCompileUnit();
			// An assembly flagged as having no code yields one unnamed namespace holding only the
			// no-code comment.
			if (HasNoCode((NamedItem)assembly))
			{
				CodeNamespace emptyNamespace = new CodeNamespace(null);
				emptyNamespace.Comments.Add(new CodeCommentStatement(string.Format(noCodeCommentFormat, ((NamedItem)assembly).GetName())));
				unit.Namespaces.Add(emptyNamespace);
				return unit;
			}
			AddCustomAttributes(unit.AssemblyCustomAttributes, (NamedItem)assembly);
			// group the types by namespace
			Hashtable typesByNamespace = new Hashtable();
			ArrayList types = null;
			foreach (TypeSymbol type in assembly.GetTypeDefinitions(false))
			{
				string ns = type.GetNamespace();
				// A null namespace is grouped with the empty one.
				if (ns == null)
				{
					ns = string.Empty;
				}
				types = null;
				if (typesByNamespace.Contains(ns))
				{
					types = typesByNamespace[ns] as ArrayList;
				}
				else
				{
					types = new ArrayList();
					typesByNamespace[ns] = types;
				}
				types.Add(type);
			}
			// The global types are emitted first, with a null namespace name, and removed from the
			// table so the loop below does not emit them a second time.
			types = typesByNamespace[string.Empty] as ArrayList;
			if (types != null)
			{
				TypeSymbol[] globalTypes = (TypeSymbol[])types.ToArray(typeof(TypeSymbol));
				AddNamespaceTypes(unit, null, globalTypes);
				typesByNamespace.Remove(string.Empty);
			}
			// The remaining namespaces follow in Hashtable enumeration order, which is not sorted.
			foreach (DictionaryEntry entry in typesByNamespace)
			{
				types = entry.Value as ArrayList;
				if (types != null)
				{
					TypeSymbol[] namespaceTypes = (TypeSymbol[])types.ToArray(typeof(TypeSymbol));
					string ns = entry.Key as string;
					AddNamespaceTypes(unit, ns, namespaceTypes);
				}
			}
			return unit;
		}

		internal void AddNamespaceTypes(CodeCompileUnit unit, string name, TypeSymbol[] types)
		{
			// An empty or null array adds nothing and leaves namespaceEmitted unchanged.
			if (types != null && types.Length != 0)
			{
				namespaceEmitted = true;
				CodeNamespace codeNamespace = new CodeNamespace(name);
				unit.Namespaces.Add(codeNamespace);
				// The no-code check uses the first type's assembly for the whole namespace,
				// leaving a commented empty namespace.
				if (HasNoCode((NamedItem)((NamedItem)types[0]).GetAssembly()))
				{
					codeNamespace.Comments.Add(new CodeCommentStatement(string.Format(noCodeCommentFormat, ((NamedItem)((NamedItem)types[0]).GetAssembly()).GetName())));
					return;
				}
				foreach (TypeSymbol type in types)
				{
					if (!((NamedItem)type).IsHidden() && type != null)
					{
						// The module type is left out only in the global namespace, where name is
						// null.
						if (name != null || !(((NamedItem)type).GetFullName() == moduleTypeName))
						{
							codeNamespace.Types.Add(ConvertType(type, false));
						}
					}
				}
				AddImports(codeNamespace);
			}
		}

		internal CodeCompileUnit ConvertTypes(TypeSymbol[] types, LanguageType language)
		{
			CodeCompileUnit unit = new CodeCompileUnit();
			if (types != null && types.Length != 0)
			{
				if (generator == null)
				{
					generator = CreateGenerator(language);
				}
				TypeSymbol first = types[0];
				// The namespace comes from the first type alone. A nested first type uses its
				// outer namespace, and every type in the array is placed there.
				string ns = first.IsNested() ? first.GetOuterNamespace() : first.GetNamespace();
				AddNamespaceTypes(unit, ns, types);
			}
			return unit;
		}

		internal CodeCompileUnit ConvertSingleType(TypeSymbol type, LanguageType language)
		{
			// Same as ConvertTypes with a one-element array.
			return ConvertTypes(new TypeSymbol[] { type }, language);
		}
		#endregion

		#region output

		private CodeGeneratorBase CreateGenerator(LanguageType language)
		{
			// Each LanguageType maps to one generator. Any other value throws ArgumentException.
			switch (language)
			{
				case LanguageType.MCPP:
					return new CSharpCodeGenerator(this);
				case LanguageType.VB:
					return new CSharpCodeGenerator3(this);
				case LanguageType.CSharp:
					return new CSharpWriter(this);
				case LanguageType.Delphi:
					return new CSharpCodeGenerator2(this);
				default:
					throw new ArgumentException(string.Format(StringTable.DecodeSegment45(), language));
			}
		}

		public void WriteCode(CodeObject code, CodeGeneratorOptions options, bool outputMode, ICodeOutput writer, LanguageType language)
		{
			// Passes no owner type, so WriteCodeOf takes the owner from the code's Symbol user
			// data.
			WriteCodeOf(code, null, options, outputMode, writer, language);
		}

		public void WriteCodeOf(CodeObject code, TypeSymbol ownerType, CodeGeneratorOptions options, bool outputMode, ICodeOutput writer, LanguageType language)
		{
			if (generator == null)
			{
				generator = CreateGenerator(language);
			}
			if (generator != null)
			{
				// Writer, output mode and options are set on every call, so a generator reused
				// across calls writes to the latest writer.
				generator.SetWriter(writer);
				generator.SetOutputMode(outputMode);
				generator.SetOptions(options);
				// A compile unit is generated directly, with no type context.
				if (code is CodeCompileUnit)
				{
					generator.Generate(code, writer, options);
					return;
				}
				if (code is CodeTypeMember)
				{
					// A member other than a type declaration needs a surrounding type. A bare
					// declaration of the owner becomes the generator's current type, and
					// CSharpCodeGenerator additionally prepares it.
					if (!(code is CodeTypeDeclaration2))
					{
						if (ownerType == null)
						{
							SymbolSource symbol = code.UserData[UserDataKey.Symbol] as SymbolSource;
							if (symbol != null)
							{
								ownerType = symbol.GetDeclaringType();
							}
						}
						if (ownerType != null)
						{
							CodeTypeDeclaration2 declaration = new CodeTypeDeclaration2(ownerType.GetDeclarationName());
							declaration.UserData[UserDataKey.Type] = ownerType;
							generator.SetCurrentType(declaration);
							if (generator is CSharpCodeGenerator)
							{
								(generator as CSharpCodeGenerator).PrepareType(generator.GetCurrentType());
							}
						}
					}
					// A CodeObject that is neither a compile unit nor a type member is not
					// written.
					generator.Generate(code, writer, options);
				}
			}
		}

		private void Simplify(CodePropertyDeclaration property)
		{
			// Each Simplify overload does nothing below DetailLevel.Full.
			if (detailLevel >= DetailLevel.Full)
			{
				ExpressionRewriter.Simplifier.Simplify(property);
			}
		}

		private void Simplify(CodeStatementList statements)
		{
			if (detailLevel >= DetailLevel.Full)
			{
				ExpressionRewriter.RewriteStatements(this, statements);
			}
		}

		private void Simplify(CodeTypeDeclaration2 declaration)
		{
			if (detailLevel >= DetailLevel.Full)
			{
				ExpressionRewriter.Simplifier.Simplify(declaration);
			}
		}
		#endregion

		/// <summary>
		/// Sorts the imported namespaces, the framework ones first.
		/// </summary>
		private class ImportComparer : IComparer
		{
			/// <summary>
			/// Namespaces that start with one table prefix or equal one table name sort before all
			/// others. Within each group, the order is string.CompareTo. For example, a framework
			/// namespace compared to any other returns -1.
			/// </summary>
			public int Compare(object x, object y)
			{
				string first = (string)x;
				string second = (string)y;
				if (second.StartsWith(StringTable.DecodeTextAt94Len14()) || second == StringTable.DecodeTextAt94Len12())
				{
					if (first.StartsWith(StringTable.DecodeTextAt94Len14()) || first == StringTable.DecodeTextAt94Len12())
					{
						return first.CompareTo(second);
					}
					return 1;
				}
				if (first.StartsWith(StringTable.DecodeTextAt94Len14()) || first == StringTable.DecodeTextAt94Len12())
				{
					return -1;
				}
				return first.CompareTo(second);
			}
		}

		/// <summary>
		/// Callback passed to ConvertMember. It receives the body statements after constructor
		/// chaining has been removed and may change them before they are copied into the
		/// declaration.
		/// </summary>
		internal delegate void StatementHandler(CodeStatementList statements);
	}
}
