/*
 * Checks the metadata tables of one loaded module row by row and reports each rule it finds broken
 * through a MessageWriter. Each check method that has a body walks one table, such as TypeRef,
 * TypeDef, FieldDef, MethodDef, ParamDef, MemberRef, Constant, CustomAttribute, Permission,
 * ClassLayout, FieldLayout, Signature or FieldRVA. Each one keeps a local result that starts true
 * and turns false on any reported error or warning, and it keeps going so that every problem in
 * the table is reported. The store supplies tables, rows, resolved items, permissions and
 * interface maps. Messages share the headerWritten flag, so the report header naming the store's
 * location is written once, before the first message. ValidateCustomAttributes can set
 * skipMissingMemberReferences, which changes what ValidateMemberReferences does, so the order of
 * those two calls matters.
 */
namespace App.Resources
{
	internal partial class MetadataValidator
	{
		/// <summary>
		/// Shared length limit for names. Every comparison uses &gt;=, so a name of 1023 characters
		/// passes and one of 1024 characters is reported.
		/// </summary>
		private static int MaxNameLength = 1024;

		/// <summary>
		/// Nineteen entries, each read once from StringTable when the class is first used.
		/// </summary>
		private static string[] knownAssemblyNames = new string[]
		{
			(string)StringTable.KnownName01(), (string)StringTable.KnownName02(), (string)StringTable.KnownName03(), (string)StringTable.KnownName04(), (string)StringTable.KnownName05(),
			(string)StringTable.KnownName06(), (string)StringTable.KnownName07(), (string)StringTable.KnownName08(), (string)StringTable.KnownName09(), (string)StringTable.KnownName10(),
			(string)StringTable.KnownName11(), (string)StringTable.KnownName12(), (string)StringTable.KnownName13(), (string)StringTable.KnownName14(), (string)StringTable.KnownName15(),
			(string)StringTable.KnownName16(), (string)StringTable.KnownName17(), (string)StringTable.KnownName18(), (string)StringTable.KnownName19()
		};

		/// <summary>
		/// Output for the report: Focus writes the header, Write writes warnings and Select writes
		/// errors.
		/// </summary>
		private MessageWriter writer;

		/// <summary>
		/// Source of every table, row, resolved item, permission set and interface map that the
		/// checks read.
		/// </summary>
		private BoxedValue store;

		private StringConstants texts;

		/// <summary>
		/// Starts false and is set by whichever of WriteWarning or WriteError runs first, so each
		/// validator instance writes its header at most once.
		/// </summary>
		private bool headerWritten;

		/// <summary>
		/// Set only by ValidateCustomAttributes and never cleared, so once set it holds for the
		/// rest of this instance's life.
		/// </summary>
		private bool skipMissingMemberReferences;

		/// <summary>
		/// Both arguments must be non-null, and a null one throws ArgumentException rather than
		/// ArgumentNullException. The store is checked first, so when both are null the store
		/// message is the one raised.
		/// </summary>
		internal MetadataValidator(BoxedValue store, MessageWriter writer)
		{
			// The field is assigned before the null test, but the throw means no instance with a
			// null store escapes the constructor.
			this.store = store;
			if (store == null)
			{
				throw new System.ArgumentException((string)StringTable.StoreMissingMessage());
			}
			this.writer = writer;
			if (writer == null)
			{
				throw new System.ArgumentException((string)StringTable.WriterMissingMessage());
			}
		}

		private bool ValidateHeader()
		{
			bool result = true;
			return result;
		}

		private bool ValidateStreams()
		{
			bool result = true;
			return result;
		}

		private bool ValidateStringHeap()
		{
			bool result = true;
			return result;
		}

		private bool ValidateBlobHeap()
		{
			bool result = true;
			return result;
		}

		private bool ValidateGuidHeap()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// The checks are a chain in which only the first failing one is reported. For example, a
		/// name containing ':' reports LookupText011 and the Mvid is then not looked at.
		/// </summary>
		private bool ValidateModule()
		{
			ModuleItem[] modules = this.store.GetModules();
			bool result;
			// More than one module row is an error on its own, and the name and Mvid are not
			// checked in that case.
			if (modules.Length > 1)
			{
				this.WriteError(StringConstants.LookupText008);
				result = false;
			}
			else
			{
				ModuleItem module = modules[0];
				string name = module.Name();
				if (name == null || name == string.Empty)
				{
					this.WriteError(StringConstants.LookupText010);
					result = false;
				}
				else
				{
					// Uses NameTooLongFormat as the format, with LookupText054 passed as its first
					// argument. The other length checks in this class use LookupText054 itself as
					// the format. The method returns at once here.
					if (name.Length >= MetadataValidator.MaxNameLength)
					{
						this.ReportError((string)StringTable.NameTooLongFormat(), new object[]
						{
							StringConstants.LookupText054,
							module.MetadataToken(),
							name.Length,
							MetadataValidator.MaxNameLength
						});
						result = false;
						return result;
					}
					// A drive separator or a backslash in the module name is rejected. A forward
					// slash is not tested here, unlike in ValidateAssembly.
					if (name.IndexOf(':') != -1 || name.IndexOf('\\') != -1)
					{
						this.WriteError(StringConstants.LookupText011);
						result = false;
					}
					else
					{
						// A module whose Mvid is Guid.Empty fails. This is the last test, so
						// reaching it means the name passed every earlier check.
						if (module.Mvid() == System.Guid.Empty)
						{
							this.WriteError(StringConstants.LookupText009);
							result = false;
						}
						else
						{
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Walks TypeRef rows by zero-based index i and builds each row's token with MakeToken. An
		/// empty display name is reported and the other checks for that row are skipped. Otherwise
		/// the row is checked in turn for a duplicate reference, the combined name length, the
		/// scope and a clashing type name.
		/// </summary>
		private bool ValidateTypeReferences()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeRef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				TypeReference typeRef = this.store.GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)) as TypeReference;
				string name = typeRef.DisplayName();
				if (name == null || name == string.Empty)
				{
					this.ReportError(StringConstants.LookupText012, new object[]
					{
						typeRef.MetadataToken()
					});
					result = false;
				}
				else
				{
					// Passes the current row and the row's cells 1, 2 and 0 as integers. Any
					// nonzero answer is taken as a duplicate and is reported together with the
					// returned value.
					int duplicate = this.FindDuplicateTypeReference(i, table.RowAt(i).GetCell(1).AsInt32(), table.RowAt(i).GetCell(2).AsInt32(), table.RowAt(i).GetCell(0).AsInt32());
					if (duplicate != 0)
					{
						this.ReportError(StringConstants.LookupText013, new object[]
						{
							typeRef.Name(),
							typeRef.MetadataToken(),
							duplicate
						});
						result = false;
					}
					// The name and namespace are joined with no separator, and only the total is
					// checked. For example, a 1000-character name with a 30-character namespace
					// gives 1030, which is at least 1024 and so is reported.
					string fullName = name + typeRef.Namespace();
					if (fullName.Length >= MetadataValidator.MaxNameLength)
					{
						this.ReportError(StringConstants.LookupText054, new object[]
						{
							typeRef.MetadataToken(),
							fullName,
							fullName.Length,
							MetadataValidator.MaxNameLength
						});
						result = false;
					}
					int scope = table.RowAt(i).GetCell(0).AsInt32();
					// Scope checks run only when the scope's row index is greater than zero. A
					// scope at row index 0, or one whose index is negative, skips both the scope
					// test and the name-clash test.
					if (PeFile.MetadataReader.GetRowIndex(scope) > 0)
					{
						// Starts true, so a scope in any table other than the four listed is
						// always reported. A scope in one of those four is reported only when
						// IsValidToken rejects it.
						bool invalidScope = true;
						PeFile.MetadataReader.TableKind kind = PeFile.MetadataReader.GetTableKind(scope);
						if (kind == PeFile.MetadataReader.TableKind.ModuleDef || kind == PeFile.MetadataReader.TableKind.TypeRef || kind == PeFile.MetadataReader.TableKind.ModuleRef || kind == PeFile.MetadataReader.TableKind.AssemblyRef)
						{
							invalidScope = !this.IsValidToken(scope);
						}
						if (invalidScope)
						{
							this.ReportError(StringConstants.LookupText014, new object[]
							{
								typeRef.Name(),
								typeRef.MetadataToken(),
								scope
							});
							result = false;
						}
						// A reference scoped by another TypeRef is a nested reference and is not
						// compared against type names. For the rest, cells 1 and 2 are read as
						// strings here. The value -1 is passed where ValidateTypeDefinitions
						// passes its own row.
						if (PeFile.MetadataReader.GetTableKind(scope) != PeFile.MetadataReader.TableKind.TypeRef)
						{
							int duplicateName = this.FindDuplicateTypeName(-1, table.RowAt(i).GetCell(1).AsString(), table.RowAt(i).GetCell(2).AsString());
							if (duplicateName > 0)
							{
								this.ReportError(StringConstants.LookupText015, new object[]
								{
									duplicateName,
									typeRef.MetadataToken()
								});
								result = false;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the TypeDef rows and skips the global type entirely. Each other row is checked for
		/// nesting, name, special-name and flag bits, its base type, interface semantics, member
		/// list ranges, enum and value-type rules, security and interface implementation. Failures
		/// are collected rather than stopping early.
		/// </summary>
		private bool ValidateTypeDefinitions()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.TypeDef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				MetadataType type = this.store.GetItem(PeFile.MetadataReader.MakeToken(table.Kind(), i)) as MetadataType;
				string name = type.DisplayName();
				if (name == (string)StringTable.GlobalTypeName())
				{
					continue;
				}
				MetadataType declaringType = type.OuterType();
				// A type's IsNested flag must agree with whether OuterType found an outer type.
				// The message chosen shows which side is wrong: 039 when an outer type exists
				// without the flag, 037 when the flag is set without one.
				if (type.IsNested() != (declaringType != null))
				{
					if (declaringType != null)
					{
						this.ReportError(StringConstants.LookupText039, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
					}
					else
					{
						this.ReportError(StringConstants.LookupText037, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
					}
					result = false;
				}
				if (name == null || name == string.Empty)
				{
					this.ReportError(StringConstants.LookupText016, new object[]
					{
						type.MetadataToken()
					});
					result = false;
				}
				else
				{
					// Names that IsRuntimeName accepts are excluded from the duplicate and length
					// checks. They meet their own rule further down.
					if (!PeFile.MetadataReader.IsRuntimeName(name))
					{
						int duplicate = 0;
						// A nested type is compared only with the other types inside the same
						// outer type. A nested type with no outer type keeps duplicate at 0, so it
						// is not compared at all, since the nesting check above has already
						// reported it.
						if (type.IsNested())
						{
							if (declaringType != null)
							{
								duplicate = this.FindDuplicateNestedType(declaringType.MetadataToken(), type.MetadataToken(), table.RowAt(i).GetCell(1).AsInt32(), table.RowAt(i).GetCell(2).AsInt32());
							}
						}
						else
						{
							duplicate = this.FindDuplicateTypeName(i, table.RowAt(i).GetCell(1).AsString(), table.RowAt(i).GetCell(2).AsString());
						}
						if (duplicate > 0)
						{
							this.ReportError(StringConstants.LookupText017, new object[]
							{
								type.MetadataToken(),
								duplicate
							});
							result = false;
						}
						string fullName = name + type.Namespace();
						if (fullName.Length >= MetadataValidator.MaxNameLength)
						{
							this.ReportError(StringConstants.LookupText054, new object[]
							{
								type.MetadataToken(),
								fullName,
								fullName.Length,
								MetadataValidator.MaxNameLength
							});
							result = false;
						}
					}
				}
				System.Reflection.TypeAttributes typeAttributes = type.TypeFlags();
				// A runtime name must carry SpecialName. When it does not, 023 is reported and the
				// whole else branch is skipped, so flags, base type, layout, security and
				// interfaces go unchecked for that row.
				if (PeFile.MetadataReader.IsRuntimeName(name) && (typeAttributes & System.Reflection.TypeAttributes.SpecialName) != System.Reflection.TypeAttributes.SpecialName)
				{
					this.ReportError(StringConstants.LookupText023, new object[]
					{
						type.MetadataToken()
					});
					result = false;
				}
				else
				{
					if (!PeFile.MetadataReader.IsRuntimeName(name) && (typeAttributes & System.Reflection.TypeAttributes.SpecialName) == System.Reflection.TypeAttributes.SpecialName)
					{
						this.ReportError(StringConstants.LookupText024, new object[]
						{
							type.MetadataToken()
						});
						result = false;
					}
					System.Reflection.TypeAttributes invalidMask = (System.Reflection.TypeAttributes)(-1523136);
					// Reports only the disallowed bits. When there are none, it tests whether both
					// layout bits are set at once, since LayoutMask is 0x18. If a value of 24
					// results, that number is what gets reported.
					System.Reflection.TypeAttributes invalidFlags = typeAttributes & invalidMask;
					if (invalidFlags == 0)
					{
						invalidFlags = (typeAttributes & System.Reflection.TypeAttributes.LayoutMask);
						if (invalidFlags != System.Reflection.TypeAttributes.LayoutMask)
						{
							// Same test for the string format bits: both set equals
							// StringFormatMask, 0x30000, which would be reported as 196608. If
							// neither combination holds, NotPublic, which is zero, marks the row
							// as clean.
							invalidFlags = (typeAttributes & System.Reflection.TypeAttributes.StringFormatMask);
							if (invalidFlags != System.Reflection.TypeAttributes.StringFormatMask)
							{
								invalidFlags = System.Reflection.TypeAttributes.NotPublic;
							}
						}
					}
					if (invalidFlags != System.Reflection.TypeAttributes.NotPublic)
					{
						this.ReportError(StringConstants.LookupText061, new object[]
						{
							(int)invalidFlags,
							type.MetadataToken()
						});
						result = false;
					}
					// Cell 3 holds the base type token. A type whose base token is its own token
					// is reported as extending itself.
					int extends = table.RowAt(i).GetCell(3).AsInt32();
					if (extends == type.MetadataToken())
					{
						this.ReportError(StringConstants.LookupText062, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
						result = false;
					}
					// This detects only a two-step cycle, where the base type's own base points
					// back to this type; a nil base, or a row that does not exist, has no base.
					if (PeFile.MetadataReader.GetTableKind(extends) == PeFile.MetadataReader.TableKind.TypeDef && this.IsValidToken(extends))
					{
						// The base row is read straight from the table by token, so this works
						// even when no item object exists for it.
						int baseExtends = this.store.MetadataReader().Metadata().GetRow(extends).GetCell(3).AsInt32();
						if (baseExtends == type.MetadataToken())
						{
							this.ReportError(StringConstants.LookupText203, new object[]
							{
								type.Name(),
								type.MetadataToken(),
								baseExtends
							});
							result = false;
						}
					}
					bool isObject = false;
					bool isEnum = false;
					bool isValueType = false;
					// Fills the three flags for this type from ClassifyWellKnownType. They are
					// later used to handle the root object type, enum types and the value-type
					// type differently.
					this.ClassifyWellKnownType(type, ref isObject, ref isEnum, ref isValueType);
					MetadataType baseType = null;
					// A nil base is allowed only for the type classified as the object type, or
					// for an interface, since ClassSemanticsMask equals the Interface bit.
					if (this.IsNilToken(extends))
					{
						if (!isObject && (typeAttributes & System.Reflection.TypeAttributes.ClassSemanticsMask) == 0)
						{
							this.ReportError(StringConstants.LookupText018, new object[]
							{
								type.Name(),
								type.MetadataToken()
							});
							result = false;
						}
					}
					else
					{
						// Only TypeRef and TypeDef bases are resolved. For a base in any other
						// table, baseType stays null, so the sealed, interface, value-type and
						// enum checks on the base are all skipped.
						if (PeFile.MetadataReader.GetTableKind(extends) == PeFile.MetadataReader.TableKind.TypeRef || PeFile.MetadataReader.GetTableKind(extends) == PeFile.MetadataReader.TableKind.TypeDef)
						{
							TypeReference baseReference = null;
							if (PeFile.MetadataReader.GetTableKind(extends) == PeFile.MetadataReader.TableKind.TypeRef)
							{
								// A reference is first matched against this module's own
								// definitions, and ResolvedType is tried only when that finds
								// nothing.
								baseReference = (this.store.GetItem(extends) as TypeReference);
								baseType = this.store.FindTypeDefinition(baseReference);
								if (baseType == null)
								{
									baseType = baseReference.ResolvedType();
								}
							}
							else
							{
								baseType = (this.store.GetItem(extends) as MetadataType);
							}
							if (baseType != null)
							{
								// Both the sealed test and the interface test report LookupText020
								// with the same arguments, so a base that is both sealed and an
								// interface produces two identical messages.
								if (baseType.IsSealed())
								{
									this.ReportError(StringConstants.LookupText020, new object[]
									{
										type.Name(),
										type.MetadataToken(),
										baseType.Name(),
										baseType.MetadataToken()
									});
									result = false;
								}
								if (baseType.IsInterface())
								{
									this.ReportError(StringConstants.LookupText020, new object[]
									{
										type.Name(),
										type.MetadataToken(),
										baseType.Name(),
										baseType.MetadataToken()
									});
									result = false;
								}
							}
							else
							{
								// Reaching this error means the base could not be resolved. A
								// TypeDef that fails to resolve leaves baseReference null and
								// gives no name.
								this.ReportError(StringConstants.LookupText363, new object[]
								{
									baseReference?.GetFullName(),
									extends
								});
								result = false;
							}
						}
						// The type classified as the object type must have a nil base. Any base at
						// all is reported, even one that resolved without error.
						if (isObject)
						{
							this.ReportError(StringConstants.LookupText019, new object[]
							{
								name,
								type.MetadataToken(),
								extends
							});
							result = false;
						}
					}
					bool baseIsObject = false;
					bool baseIsEnum = false;
					bool baseIsValueType = false;
					// The base's classification is computed only when the base resolved. Otherwise
					// all three base flags stay false, which also makes the enum and value-type
					// rules below treat the type as an ordinary class.
					if (baseType != null)
					{
						this.ClassifyWellKnownType(baseType, ref baseIsObject, ref baseIsEnum, ref baseIsValueType);
						// Applies to the type classified as the value type itself: its own base
						// must be the object type.
						if (isValueType && !baseIsObject)
						{
							this.ReportError(StringConstants.LookupText063, new object[]
							{
								type.MetadataToken()
							});
							result = false;
						}
					}
					// ClassSemanticsMask has one bit, so this branch covers interfaces. An
					// interface must be abstract, must not be sealed and must have a nil base. All
					// three tests run, so one row can produce up to three messages.
					if ((type.TypeFlags() & System.Reflection.TypeAttributes.ClassSemanticsMask) == System.Reflection.TypeAttributes.ClassSemanticsMask)
					{
						if ((type.TypeFlags() & System.Reflection.TypeAttributes.Abstract) != System.Reflection.TypeAttributes.Abstract)
						{
							this.ReportError(StringConstants.LookupText029, new object[]
							{
								type.Name(),
								type.MetadataToken()
							});
							result = false;
						}
						if ((type.TypeFlags() & System.Reflection.TypeAttributes.Sealed) == System.Reflection.TypeAttributes.Sealed)
						{
							this.ReportError(StringConstants.LookupText065, new object[]
							{
								type.Name(),
								type.MetadataToken()
							});
							result = false;
						}
						if (!this.IsNilToken(extends))
						{
							this.ReportError(StringConstants.LookupText030, new object[]
							{
								type.Name(),
								type.MetadataToken(),
								extends
							});
							result = false;
						}
					}
					int listStart = 0;
					int listEnd = 0;
					bool hasMethods = false;
					bool hasFields = false;
					// GetMemberListRange fills listStart and listEnd by ref with the row's range
					// in MethodDef. A start after the end is reported. Methods count as present
					// only when the start is positive and strictly below the end.
					this.GetMemberListRange(table, i, (string)StringTable.MethodListColumn(), PeFile.MetadataReader.TableKind.MethodDef, ref listStart, ref listEnd);
					if (listStart > listEnd)
					{
						this.ReportError(StringConstants.LookupText056, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
						result = false;
					}
					else
					{
						hasMethods = (listStart > 0 && listStart < listEnd);
					}
					// The same ref variables are reused for the FieldDef range. Here the test for
					// presence is a start other than -1 that is below the end, which differs from
					// the method test above.
					this.GetMemberListRange(table, i, (string)StringTable.FieldListColumn(), PeFile.MetadataReader.TableKind.FieldDef, ref listStart, ref listEnd);
					if (listStart > listEnd)
					{
						this.ReportError(StringConstants.LookupText057, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
						result = false;
					}
					else
					{
						hasFields = (listStart != -1 && listStart < listEnd);
					}
					if (isEnum)
					{
						if ((type.TypeFlags() & System.Reflection.TypeAttributes.NotPublic) != 0)
						{
							this.ReportError(StringConstants.LookupText050, new object[]
							{
								type.MetadataToken()
							});
							result = false;
						}
						// An enum's base must be classified as the value type, and a base that did
						// not resolve also fails this test.
						if (!baseIsValueType)
						{
							this.ReportError(StringConstants.LookupText051, new object[]
							{
								type.MetadataToken()
							});
							result = false;
						}
					}
					else
					{
						// Types derived from the value type or from the enum type must be sealed.
						// They must also declare fields or have a ClassSize other than -1.
						if (baseIsValueType | baseIsEnum)
						{
							if ((type.TypeFlags() & System.Reflection.TypeAttributes.Sealed) != System.Reflection.TypeAttributes.Sealed)
							{
								this.ReportError(StringConstants.LookupText035, new object[]
								{
									type.Name(),
									type.MetadataToken()
								});
								result = false;
							}
							if (!hasFields && type.ClassSize() == -1)
							{
								this.ReportError(StringConstants.LookupText064, new object[]
								{
									type.Name(),
									type.MetadataToken()
								});
								result = false;
							}
						}
					}
					// A type whose base is the enum type also goes through ValidateEnumType, which
					// receives whether the type has methods. That helper's false result clears the
					// result.
					if (baseIsEnum && !this.ValidateEnumType(type, hasMethods))
					{
						result = false;
					}
					// A permission set and the HasSecurity flag must appear together. When they
					// disagree, 053 means permissions exist without the flag and 052 means the
					// flag is set without permissions.
					bool hasSecurity = this.store.GetPermissionsFor(type) != null;
					System.Reflection.TypeAttributes securityFlag = type.TypeFlags() & System.Reflection.TypeAttributes.HasSecurity;
					if (hasSecurity != (securityFlag == System.Reflection.TypeAttributes.HasSecurity))
					{
						this.ReportError(hasSecurity ? StringConstants.LookupText053 : StringConstants.LookupText052, new object[]
						{
							type.Name(),
							type.MetadataToken()
						});
						result = false;
					}
					// Runs only for classes that GetInterfaces gives a non-null array for. The
					// class's own methods are first formatted into signatures, and then each
					// interface map is scanned for interface methods that have no target.
					if (!type.IsInterface())
					{
						MetadataType[] interfaces = this.store.GetInterfaces(type);
						if (interfaces != null)
						{
							MethodEntity[] methods = type.Methods();
							System.Collections.Hashtable signatures = new System.Collections.Hashtable();
							for (int j = 0; j < methods.Length; j++)
							{
								MethodEntity method = methods[j];
								try
								{
									// Formatting errors do not stop the loop. Each one writes
									// three error lines, naming the type and method tokens, the
									// exception message and the exception details, and then clears
									// the result.
									string signature = BoxedValue.NameFormatter.FormatItemDetailed(method, type, false, true, false);
									// A later method with the same formatted signature replaces
									// the earlier one under that key.
									signatures[signature] = method;
								}
								catch (System.Exception ex)
								{
									this.WriteError(string.Format((string)StringTable.MemberSignatureErrorFormat(), type.MetadataToken(), method.MetadataToken()));
									this.WriteError((string)StringTable.ErrorMessagePrefix() + ex.Message);
									this.WriteError((string)StringTable.ErrorDetailsPrefix() + DiagnosticsHost.ExceptionText.Describe(ex));
									result = false;
								}
							}
							for (int j = 0; j < interfaces.Length; j++)
							{
								MetadataType interfaceType = interfaces[j];
								InterfaceMapping mapping = type.GetInterfaceMap(interfaceType);
								if (mapping != null)
								{
									for (int k = 0; k < mapping.GetInterfaceMethods().Length; k++)
									{
										// A slot with no target is reported only when the
										// interface method has an RVA of 0. An interface method
										// that has a body is accepted without an implementation in
										// the class.
										if (mapping.GetTargetMethods()[k] == null)
										{
											MethodEntity interfaceMethod = mapping.GetInterfaceMethods()[k];
											if (interfaceMethod.GetRva() == 0)
											{
												this.ReportError((string)StringTable.MissingImplementationFormat(), new object[]
												{
													type.GetFullName(),
													type.MetadataToken(),
													interfaces[j].GetFullName(),
													interfaces[j].MetadataToken(),
													interfaceMethod.BuildDisplayName(),
													interfaceMethod.MetadataToken()
												});
												result = false;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		private bool ValidateFieldPointers()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Walks the FieldDef rows and checks each one's name, enum value-field rules, attribute
		/// bits, literal rules, signature, RVA row, owner, duplicates, security, marshal and
		/// constant rows, and P/Invoke mapping.
		/// </summary>
		private bool ValidateFields()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldDef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				FieldDefinition field = this.store.GetItemFromTable(table, i) as FieldDefinition;
				string name = field.Name();
				// An empty name is reported but does not end the row, so the later checks still
				// run for it.
				if (name == null || name == string.Empty)
				{
					this.ReportError(StringConstants.LookupText159, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				else
				{
					// A runtime name skips every other check for that field, including the owner
					// and flag checks.
					if (PeFile.MetadataReader.IsRuntimeName(name))
					{
						continue;
					}
					if (name.Length >= MetadataValidator.MaxNameLength)
					{
						this.ReportError(StringConstants.LookupText054, new object[]
						{
							field.MetadataToken(),
							name,
							name.Length,
							MetadataValidator.MaxNameLength
						});
						result = false;
					}
				}
				MetadataType declaringType = field.OuterType();
				// In an enum, the field named by EnumValueFieldName must be SpecialName and no
				// other field may be. These two cases produce 041 and 162 respectively.
				bool isEnumValueField = name == (string)StringTable.EnumValueFieldName();
				if (declaringType != null && declaringType.IsEnum())
				{
					if (isEnumValueField && !field.IsSpecialName())
					{
						this.ReportError(StringConstants.LookupText041, new object[]
						{
							field.MetadataToken(),
							declaringType.Name(),
							declaringType.MetadataToken()
						});
						result = false;
					}
					else
					{
						if (!isEnumValueField && field.IsSpecialName())
						{
							this.ReportError(StringConstants.LookupText162, new object[]
							{
								field.MetadataToken()
							});
							result = false;
						}
					}
				}
				System.Reflection.FieldAttributes attributes = field.GetAttributes();
				System.Reflection.FieldAttributes invalidMask = (System.Reflection.FieldAttributes)(-47096);
				// Any bit inside the mask is reported, and only those bits are passed to the
				// message.
				if ((attributes & invalidMask) != 0)
				{
					this.ReportError(StringConstants.LookupText061, new object[]
					{
						attributes & invalidMask,
						field.MetadataToken()
					});
					result = false;
				}
				// The three access bits all set gives the value 7, which matches none of the
				// defined access levels and is reported.
				if ((attributes & System.Reflection.FieldAttributes.FieldAccessMask) == System.Reflection.FieldAttributes.FieldAccessMask)
				{
					this.ReportError(StringConstants.LookupText185, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				// A literal field must not be init-only, must be static and must carry HasDefault.
				// Each rule is reported on its own.
				if (field.IsLiteral())
				{
					if (field.IsInitOnly())
					{
						this.ReportError(StringConstants.LookupText179, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
					if (!field.IsStatic())
					{
						this.ReportError(StringConstants.LookupText180, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
					if ((field.GetAttributes() & System.Reflection.FieldAttributes.HasDefault) == 0)
					{
						this.ReportError(StringConstants.LookupText181, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
				}
				if (field.IsRuntimeSpecialName() && !field.IsSpecialName())
				{
					this.ReportError(StringConstants.LookupText186, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				if (!this.ValidateFieldSignature(field))
				{
					result = false;
				}
				int rvaRow = -1;
				int rva = 0;
				// When HasFieldRVA is set, the FieldRVA table is scanned for the first row whose
				// cell 1 equals this field's token. No matching row gives 170, and a matching row
				// with an RVA of 0 gives 171. The scan repeats for every such field.
				if ((field.GetAttributes() & System.Reflection.FieldAttributes.HasFieldRVA) != 0)
				{
					PeFile.MetadataReader.MetadataTable rvaTable = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldRVA);
					for (int j = 0; j < rvaTable.RowCount(); j++)
					{
						PeFile.MetadataReader.TableRow row = rvaTable.RowAt(j);
						if (row.GetCell(1).AsInt32() == field.MetadataToken())
						{
							rvaRow = j;
							rva = row.GetCell(0).AsInt32();
							break;
						}
					}
					if (rvaRow == -1)
					{
						this.ReportError(StringConstants.LookupText170, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
					else
					{
						if (rva == 0)
						{
							this.ReportError(StringConstants.LookupText171, new object[]
							{
								field.MetadataToken()
							});
							result = false;
						}
					}
				}
				bool isGlobal = false;
				// A field with no outer type is reported, and the owner-based checks that follow
				// are skipped for it.
				if (declaringType == null)
				{
					this.ReportError(StringConstants.LookupText160, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				else
				{
					if (declaringType.DisplayName() != (string)StringTable.GlobalTypeName())
					{
						// The outer type's token must be a valid TypeDef token; anything else
						// gives 176. Within a valid TypeDef, the enum value field is checked
						// against the classification of the outer type's EnclosingType.
						if (this.IsValidToken(declaringType.MetadataToken()) && PeFile.MetadataReader.GetTableKind(declaringType.MetadataToken()) == PeFile.MetadataReader.TableKind.TypeDef)
						{
							if (isEnumValueField)
							{
								bool isObject = false;
								bool isEnum = false;
								bool isValueType = false;
								this.ClassifyWellKnownType(declaringType.EnclosingType(), ref isObject, ref isEnum, ref isValueType);
								if (!isEnum)
								{
									this.ReportError(StringConstants.LookupText163, new object[]
									{
										field.MetadataToken()
									});
									result = false;
								}
							}
							// Fields on interfaces get a warning unless IsExemptType excuses the
							// owner. They must always be static, and must be public unless the
							// owner is exempt.
							if (declaringType.IsInterface())
							{
								if (!this.IsExemptType(declaringType))
								{
									this.ReportWarning(WarningTexts.InterfaceField, new object[]
									{
										field.MetadataToken()
									});
									result = false;
								}
								if (!field.IsStatic())
								{
									this.ReportError(StringConstants.LookupText164, new object[]
									{
										field.MetadataToken()
									});
									result = false;
								}
								if (!field.IsPublic() && !this.IsExemptType(declaringType))
								{
									this.ReportError(StringConstants.LookupText165, new object[]
									{
										field.MetadataToken()
									});
									result = false;
								}
							}
						}
						else
						{
							this.ReportError(StringConstants.LookupText176, new object[]
							{
								field.MetadataToken()
							});
							result = false;
						}
					}
					else
					{
						// Every field of the global type is flagged with a warning that clears the
						// result. The access and static errors in this branch do not clear it
						// themselves, because the warning has already done so.
						isGlobal = true;
						this.ReportWarning(WarningTexts.GlobalMember, new object[]
						{
							field.MetadataToken()
						});
						result = false;
						if (!field.IsPublic() && !field.IsPrivate() && !field.IsNotPrivateScope())
						{
							this.ReportError(StringConstants.LookupText166, new object[]
							{
								field.MetadataToken()
							});
						}
						if (!field.IsStatic())
						{
							this.ReportError(StringConstants.LookupText167, new object[]
							{
								field.MetadataToken()
							});
						}
					}
				}
				// The duplicate search is skipped for global fields and for fields whose
				// IsNotPrivateScope is true.
				if (!isGlobal && !field.IsNotPrivateScope() && this.FindDuplicateField(field, declaringType) != null)
				{
					this.ReportError(StringConstants.LookupText161, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				// A field never carries declarative security, so any permission set found for it
				// is an error.
				if (this.store.GetPermissionsFor(field) != null)
				{
					this.ReportError(StringConstants.LookupText178, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				// The HasFieldMarshal flag must match whether a FieldMarshal row exists for the
				// field. 172 means the flag is set without a row and 173 means a row exists
				// without the flag.
				if (field.HasFieldMarshal() != this.HasFieldMarshalRow(field))
				{
					this.ReportError(field.HasFieldMarshal() ? StringConstants.LookupText172 : StringConstants.LookupText173, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				// The same agreement is required between HasDefault and a Constant row, unless the
				// owner is exempt.
				if (field.HasDefault() != this.HasConstantRow(field) && !this.IsExemptType(declaringType))
				{
					this.ReportError(field.HasDefault() ? StringConstants.LookupText174 : StringConstants.LookupText175, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
				// A P/Invoke field must be static and have an ImplMap row, and a field without the
				// flag must have none. Any row found also goes through ValidateImplMap, whose
				// failure is raised as a warning.
				PeFile.MetadataReader.TableRow implMap = this.FindImplMap(field);
				if (field.IsPinvokeImpl())
				{
					if (!field.IsStatic())
					{
						this.ReportError(StringConstants.LookupText182, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
					if (implMap == null)
					{
						this.ReportError(StringConstants.LookupText183, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
				}
				else
				{
					if (implMap != null)
					{
						this.ReportError(StringConstants.LookupText184, new object[]
						{
							field.MetadataToken()
						});
						result = false;
					}
				}
				if (implMap != null && !this.ValidateImplMap(implMap))
				{
					this.ReportWarning(WarningTexts.ImplMap, new object[]
					{
						field.MetadataToken()
					});
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks every ImplMap row on its own, so a row already reached through a field or a
		/// method is checked again here.
		/// </summary>
		private bool ValidateImplMaps()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ImplMap);
			for (int i = 0; i < table.RowCount(); i++)
			{
				if (!this.ValidateImplMap(table.RowAt(i)))
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks each FieldRVA row's RVA and field token, then looks for a later row naming the
		/// same field.
		/// </summary>
		private bool ValidateFieldRvas()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldRVA);
			for (int i = 0; i < table.RowCount(); i++)
			{
				int fieldToken = table.RowAt(i).GetCell(1).AsInt32();
				int rva = table.RowAt(i).GetCell(0).AsInt32();
				if (rva == 0)
				{
					this.ReportError(StringConstants.LookupText254, new object[]
					{
						fieldToken
					});
					result = false;
				}
				// The field token must not be nil, must point into FieldDef and must pass
				// IsValidToken. Any one of these failing reports the token together with its RVA.
				if (this.IsNilToken(fieldToken) || PeFile.MetadataReader.GetTableKind(fieldToken) != PeFile.MetadataReader.TableKind.FieldDef || !this.IsValidToken(fieldToken))
				{
					this.ReportError(StringConstants.LookupText255, new object[]
					{
						fieldToken,
						rva
					});
					result = false;
				}
				// Only later rows are compared, and the search stops at the first match. For
				// example, with three rows for one field, row 0 reports row 1 and row 1 reports
				// row 2, giving two messages.
				for (int j = i + 1; j < table.RowCount(); j++)
				{
					if (fieldToken == table.RowAt(j).GetCell(1).AsInt32())
					{
						this.ReportError(StringConstants.LookupText257, new object[]
						{
							fieldToken,
							j
						});
						result = false;
						break;
					}
				}
			}
			return result;
		}

		private bool ValidateMethodPointers()
		{
			bool result = true;
			return result;
		}

		private bool ValidateParamPointers()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Checks the assembly row count, the assembly name, the flags, the hash algorithm and the
		/// culture. Every test after the name reads row 0.
		/// </summary>
		private bool ValidateAssembly()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.AssemblyDef);
			if (table.RowCount() > 1)
			{
				this.WriteError(StringConstants.LookupText192);
				result = false;
			}
			// The name is taken from the store rather than from a table cell.
			string name = this.store.AssemblyName();
			if (name == null || name == string.Empty)
			{
				this.WriteError(StringConstants.LookupText193);
				result = false;
			}
			else
			{
				// The reserved name, a drive separator, either slash, or either of the two endings
				// from StringTable is reported against the token of row 0.
				if (name == (string)StringTable.ReservedAssemblyName() || name.IndexOf(':') != -1 || name.IndexOf('\\') != -1 || name.IndexOf('/') != -1 || name.EndsWith((string)StringTable.ForbiddenNameEnding1()) || name.EndsWith((string)StringTable.ForbiddenNameEnding2()))
				{
					this.ReportError(StringConstants.LookupText026, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), 0)
					});
					result = false;
				}
			}
			ViewFlags flags = (ViewFlags)table.RowAt(0).GetCell(5).AsInt32();
			// Rejects any bit outside Public, PublicKey and WindowsRuntime. It also rejects a
			// value that, masked with PublicKey, is nonzero and equals none of Public, Private or
			// Public|Private.
			if ((flags & ~((ViewFlags.Public | ViewFlags.PublicKey) | ViewFlags.WindowsRuntime)) != 0 || ((flags & ViewFlags.PublicKey) != 0 && (flags & ViewFlags.PublicKey) != ViewFlags.Public && (flags & ViewFlags.PublicKey) != ViewFlags.Private && (flags & ViewFlags.PublicKey) != (ViewFlags.Public | ViewFlags.Private)))
			{
				this.ReportError(StringConstants.LookupText195, new object[]
				{
					flags
				});
				result = false;
			}
			ErrorCode hashAlgorithm = (ErrorCode)table.RowAt(0).GetCell(0).AsInt32();
			// Casting the difference to uint turns a value below the range start into a huge
			// number, so one comparison checks both ends. For example, the start plus 2 gives 2
			// and passes, while the start minus 1 wraps to 4294967295, which exceeds 4, so the
			// next range is tried.
			if (hashAlgorithm != ErrorCode.None && (uint)(hashAlgorithm - ErrorCode.LocalBuild) > 4u && (uint)(hashAlgorithm - (ErrorCode.Consolidation | ErrorCode.Major)) > 1u)
			{
				this.ReportWarning(WarningTexts.HashAlgorithm, new object[]
				{
					hashAlgorithm
				});
				result = false;
			}
			string culture = table.RowAt(0).GetCell(8).AsString();
			// An unaccepted culture from cell 8 is only a warning, but it still clears the result.
			if (!this.IsValidCulture(culture))
			{
				this.ReportWarning(WarningTexts.Culture, new object[]
				{
					culture
				});
				result = false;
			}
			return result;
		}

		private bool ValidateAssemblyReferences()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Walks the MethodDef rows. Each row's checks sit in a try block, so an exception reports
		/// the row index, message and details and the loop moves on to the next row. The result is
		/// not changed by that catch.
		/// </summary>
		private bool ValidateMethods()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodDef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				try
				{
					MethodEntity method = this.store.GetItemFromTable(table, i) as MethodEntity;
					bool isImport = false;
					string name = method.Name();
					if (name == null || name == string.Empty)
					{
						this.ReportError(StringConstants.LookupText120, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					else
					{
						// A runtime name ends the row here, and continue still works inside the
						// try block.
						if (PeFile.MetadataReader.IsRuntimeName(name))
						{
							continue;
						}
						if (name.Length >= MetadataValidator.MaxNameLength)
						{
							this.ReportError(StringConstants.LookupText054, new object[]
							{
								method.MetadataToken(),
								name,
								name.Length,
								MetadataValidator.MaxNameLength
							});
							result = false;
						}
					}
					MetadataType declaringType = method.OuterType();
					// Only non-public methods with an outer type are searched for duplicates.
					if (declaringType != null && !method.IsPublic() && this.FindDuplicateMethod(method, declaringType) != null)
					{
						this.ReportError(StringConstants.LookupText122, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// Deleted names are left after the duplicate search but skip all later checks.
					if (PeFile.MetadataReader.IsDeletedName(name))
					{
						continue;
					}
					// The parsed signature is read once and used later by the type-initializer,
					// constructor and PdbInfo.DataSize checks.
					ParameterSignature signature = method.Context();
					if (!this.ValidateSignature((ReferenceEntity)method))
					{
						result = false;
					}
					if (declaringType == null)
					{
						this.ReportError(StringConstants.LookupText121, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					else
					{
						// Compares Name() with the global type name, whereas the field checks
						// compare DisplayName().
						if (declaringType.Name() != (string)StringTable.GlobalTypeName())
						{
							if (declaringType.Kind() == MetadataKind.Type)
							{
								MetadataType enclosingType = declaringType.EnclosingType();
								bool isObject = false;
								bool isEnum = false;
								bool isValueType = false;
								this.ClassifyWellKnownType(enclosingType, ref isObject, ref isEnum, ref isValueType);
								// When the enclosing type is classified as an enum, both flags are
								// cleared. This means the Synchronized test below applies only to
								// the value-type case.
								if (isEnum)
								{
									isEnum = false;
									isValueType = false;
								}
								if (method.IsAbstract() && !declaringType.IsAbstract())
								{
									this.ReportError(StringConstants.LookupText123, new object[]
									{
										method.MetadataToken(),
										declaringType.MetadataToken()
									});
									result = false;
								}
								// An import type is remembered, which later excuses a missing body
								// and makes a present body an error.
								if (declaringType.IsImport())
								{
									isImport = true;
								}
								if (declaringType.IsInterface())
								{
									// A static abstract method in an interface is reported unless
									// the interface is an import.
									if (!isImport && method.IsAbstract() && method.IsStatic())
									{
										this.ReportError(StringConstants.LookupText124, new object[]
										{
											declaringType.MetadataToken()
										});
										result = false;
									}
									// ".ctor" is the instance constructor name, and an interface
									// may not declare one.
									if (method.Name() == System.Reflection.ConstructorInfo.ConstructorName)
									{
										this.ReportError(StringConstants.LookupText126, new object[]
										{
											declaringType.MetadataToken()
										});
										result = false;
									}
								}
								if ((isValueType | isEnum) && (method.GetImplAttributes() & System.Reflection.MethodImplAttributes.Synchronized) != 0)
								{
									this.ReportError(StringConstants.LookupText154, new object[]
									{
										method.MetadataToken(),
										declaringType.MetadataToken()
									});
									result = false;
								}
								// An instance constructor must not be static. A type initializer,
								// ".cctor", must be static, must have a ReturnType of 0 and must
								// take no parameters.
								if (method.Name() == System.Reflection.ConstructorInfo.ConstructorName)
								{
									if (method.IsStatic())
									{
										this.ReportError(StringConstants.LookupText128, new object[]
										{
											method.MetadataToken(),
											declaringType.MetadataToken()
										});
										result = false;
									}
								}
								else
								{
									if (method.Name() == System.Reflection.ConstructorInfo.TypeConstructorName)
									{
										if (!method.IsStatic())
										{
											this.ReportError(StringConstants.LookupText132, new object[]
											{
												method.MetadataToken(),
												declaringType.MetadataToken()
											});
											result = false;
										}
										if (signature.ReturnType != 0)
										{
											this.ReportError(StringConstants.LookupText206, new object[]
											{
												method.MetadataToken()
											});
											result = false;
										}
										if (signature.Parameters != null && signature.Parameters.Length != 0)
										{
											this.ReportError(StringConstants.LookupText204, new object[]
											{
												method.MetadataToken()
											});
											result = false;
										}
									}
								}
								// A constructor-named method that is RTSpecialName but not
								// SpecialName is reported against its declaring type.
								if (BoxedValue.IsConstructorName(method.Name(), method.AccessAttributes()) && !method.IsSpecialName() && method.IsRuntimeSpecialName())
								{
									this.ReportError(StringConstants.LookupText129, new object[]
									{
										declaringType.MetadataToken()
									});
									result = false;
								}
							}
						}
						else
						{
							// Every global method gets a warning. It must also be
							// compiler-controlled, public or private, must be static, must not be
							// abstract or virtual, and must not have a constructor name.
							this.ReportWarning(WarningTexts.GlobalMember, new object[]
							{
								method.MetadataToken()
							});
							result = false;
							if (!method.IsCompilerControlled() && !method.IsPublic() && !method.IsPrivate())
							{
								this.ReportError(StringConstants.LookupText166, new object[]
								{
									method.MetadataToken()
								});
								result = false;
							}
							if (!method.IsStatic())
							{
								this.ReportError(StringConstants.LookupText167, new object[]
								{
									method.MetadataToken()
								});
								result = false;
							}
							if (method.IsAbstract() || method.IsVirtual())
							{
								this.ReportError(StringConstants.LookupText143, new object[]
								{
									method.MetadataToken()
								});
								result = false;
							}
							if (BoxedValue.IsConstructorName(method.Name(), method.AccessAttributes()))
							{
								this.ReportError(StringConstants.LookupText127, new object[]
								{
									method.MetadataToken()
								});
								result = false;
							}
						}
					}
					// A constructor-named method whose signature has a TypeRef is reported when
					// that TypeRef's name differs from ReturnTypeName1.
					if (BoxedValue.IsConstructorName(method.Name(), method.AccessAttributes()) && signature.TypeRef != null && signature.TypeRef.Name() != (string)StringTable.ReturnTypeName1())
					{
						this.ReportError(StringConstants.LookupText153, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// The method whose token equals PdbInfo.DataSize must be static and take at
					// most one parameter. Its return type name must be one of three. A first
					// parameter, when present, must be a NamedTypeWrapper whose ElementName and
					// wrapped type name match two StringTable entries.
					if (method.MetadataToken() == this.store.MetadataReader().Headers().PdbInfo.DataSize)
					{
						if (!method.IsStatic())
						{
							this.ReportError(StringConstants.LookupText259, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (signature.Parameters != null && signature.Parameters.Length > 1)
						{
							this.ReportError(StringConstants.LookupText260, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (signature.TypeRef.Name() != (string)StringTable.ReturnTypeName1() && signature.TypeRef.Name() != (string)StringTable.ReturnTypeName2() && signature.TypeRef.Name() != (string)StringTable.ReturnTypeName3())
						{
							this.ReportError(StringConstants.LookupText261, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (signature.Parameters != null && signature.Parameters.Length > 0)
						{
							NamedTypeWrapper argumentType = signature.Parameters[0].ParameterType() as NamedTypeWrapper;
							if (argumentType == null || argumentType.ElementName() != (string)StringTable.ArgumentTypeScope() || argumentType.WrappedType() == null || argumentType.WrappedType().Name() != (string)StringTable.ArgumentElementTypeName())
							{
								this.ReportError(StringConstants.LookupText262, new object[]
								{
									method.MetadataToken()
								});
								result = false;
							}
						}
					}
					// An RVA of 0 is allowed only for P/Invoke, abstract, runtime, internal-call
					// or import methods. Every other method without a body gives 133.
					if (method.GetRva() == 0)
					{
						if (!(method.IsPinvokeImpl() || method.IsAbstract() || method.IsRuntime() || method.IsInternalCall() || isImport))
						{
							this.ReportError(StringConstants.LookupText133, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					else
					{
						int rva = method.GetRva();
						// A nonzero RVA that RvaToOffset maps to 0 gives 156, and the body header
						// is then not read.
						if (this.store.MetadataReader().Headers().RvaToOffset((long)rva) == 0L)
						{
							this.ReportError(StringConstants.LookupText156, new object[]
							{
								method.MetadataToken(),
								rva
							});
							result = false;
						}
						else
						{
							// The header is read only for CIL methods that are managed or have a
							// fat body. A nonzero local-signature token must be a valid token in
							// the Signature table. Any exception while reading gives 158 instead.
							if (method.IsCilCode() && (method.IsManaged() || method.IsFatBody()))
							{
								try
								{
									System.IO.BinaryReader reader = this.store.MetadataReader().GetReader();
									// The reader is moved to the file offset of the body before
									// MethodHeader reads from it.
									reader.BaseStream.Position = this.store.MetadataReader().Headers().RvaToOffset((long)rva);
									PeFile.MethodHeader bodyReader = new PeFile.MethodHeader(method, reader);
									int localSignature = bodyReader.GetLocalSignature();
									if (localSignature != 0)
									{
										if (PeFile.MetadataReader.GetTableKind(localSignature) != PeFile.MetadataReader.TableKind.Signature || !this.IsValidToken(localSignature) || localSignature == 0)
										{
											this.ReportError(StringConstants.LookupText157, new object[]
											{
												method.MetadataToken(),
												localSignature
											});
											result = false;
										}
									}
								}
								catch
								{
									this.ReportError(StringConstants.LookupText158, new object[]
									{
										method.MetadataToken()
									});
									result = false;
								}
							}
						}
						// A body is reported with the same 133 message when the method is
						// abstract, in an import type, runtime or internal call, since those kinds
						// must not have one.
						if (method.IsAbstract() | isImport || method.IsRuntime() || method.IsInternalCall())
						{
							this.ReportError(StringConstants.LookupText133, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					// All three member access bits set gives the value 7, which matches no defined
					// access level.
					if ((method.AccessAttributes() & System.Reflection.MethodAttributes.MemberAccessMask) == System.Reflection.MethodAttributes.MemberAccessMask)
					{
						this.ReportError(StringConstants.LookupText185, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// Final and NewSlot both need Virtual. A static method may be neither Final
					// nor Virtual.
					if (method.IsFinal() || method.IsNewSlot())
					{
						if (!method.IsVirtual())
						{
							this.ReportError(StringConstants.LookupText134, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					if (method.IsStatic())
					{
						if (method.IsFinal() || method.IsVirtual())
						{
							this.ReportError(StringConstants.LookupText135, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					else
					{
						// An instance method whose token equals PdbInfo.DataSize is reported with
						// 259 here as well as in the check above, so it gets two identical
						// messages.
						if (this.store.MetadataReader().Headers().PdbInfo.DataSize == method.MetadataToken())
						{
							this.ReportError(StringConstants.LookupText259, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					// An abstract method must not be final, an unmanaged export or P/Invoke, and
					// must be virtual. Each rule is reported on its own.
					if (method.IsAbstract())
					{
						if (method.IsFinal())
						{
							this.ReportError(StringConstants.LookupText136, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (method.IsUnmanagedExport())
						{
							this.ReportError(StringConstants.LookupText137, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (method.IsPinvokeImpl())
						{
							this.ReportError(StringConstants.LookupText138, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
						if (!method.IsVirtual())
						{
							this.ReportError(StringConstants.LookupText139, new object[]
							{
								method.MetadataToken()
							});
							result = false;
						}
					}
					// A compiler-controlled method is reached only from its own module, so it needs a
					// body; public methods without one (interface and delegate methods) are fine.
					if (method.IsCompilerControlled() && method.GetRva() == 0)
					{
						this.ReportError(StringConstants.LookupText142, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// RTSpecialName without SpecialName gives 186, the same message the field
					// checks use.
					if (method.IsRuntimeSpecialName() && !method.IsSpecialName())
					{
						this.ReportError(StringConstants.LookupText186, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// A permission set and HasSecurity must agree. 177 means the flag is set with
					// no permissions and 178 means permissions exist without the flag.
					if ((this.store.GetPermissionsFor(method) != null) != method.HasSecurity())
					{
						this.ReportError(method.HasSecurity() ? StringConstants.LookupText177 : StringConstants.LookupText178, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
					// All three helpers run for every row that reaches this point, whatever the
					// checks above found. Each one only clears the result.
					if (!this.ValidateMethodSignature(method))
					{
						result = false;
					}
					if (!this.ValidatePinvoke(method))
					{
						result = false;
					}
					if (!this.ValidateMethodParameters(method))
					{
						result = false;
					}
				}
				catch (System.Exception ex)
				{
					this.ReportError((string)StringTable.MethodCheckFailedFormat(), new object[]
					{
						i,
						ex.Message,
						DiagnosticsHost.ExceptionText.Describe(ex)
					});
				}
			}
			return result;
		}

		private bool ValidateInterfaceImpls()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Checks each ParamDef row's name length and attribute bits straight from the table cells,
		/// without building items.
		/// </summary>
		private bool ValidateParameters()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ParamDef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				string name = table.RowAt(i).GetCell(2).AsString();
				int token = PeFile.MetadataReader.MakeToken(table.Kind(), i);
				// Cell 2 may be null for an unnamed parameter. Such rows skip the length test but
				// still get the attribute test.
				if (name != null && name.Length >= MetadataValidator.MaxNameLength)
				{
					this.ReportError(StringConstants.LookupText054, new object[]
					{
						token,
						name,
						name.Length,
						MetadataValidator.MaxNameLength
					});
					result = false;
				}
				System.Reflection.ParameterAttributes invalidMask = (System.Reflection.ParameterAttributes)(-12308);
				System.Reflection.ParameterAttributes attributes = (System.Reflection.ParameterAttributes)table.RowAt(i).GetCell(0).AsInt32();
				// The whole attribute value is reported, not just the disallowed bits.
				if ((attributes & invalidMask) != 0)
				{
					this.ReportError(StringConstants.LookupText036, new object[]
					{
						token,
						attributes
					});
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the MemberRef rows and checks the name, the class cell and ValidateMemberReference
		/// for each one.
		/// </summary>
		private bool ValidateMemberReferences()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MemberRef);
			for (int i = 0; i < table.RowCount(); i++)
			{
				ReferenceEntity reference = this.store.GetItemFromTable(table, i) as ReferenceEntity;
				try
				{
					// When the custom attribute check has set the skip flag, member references
					// that fail to resolve are passed over; else they are reported by their row.
					if (reference == null)
					{
						if (!this.skipMissingMemberReferences)
						{
							this.ReportError(StringConstants.LookupText072, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i)
							});
							result = false;
						}
						continue;
					}
					string name = reference.Name();
					if (name == null || name == string.Empty)
					{
						this.ReportError(StringConstants.LookupText072, new object[]
						{
							reference.MetadataToken()
						});
						result = false;
					}
					else
					{
						// A deleted name gives 073 and a runtime name gives 074; a reference to
						// either kind is an error. The length check runs in both cases.
						if (PeFile.MetadataReader.IsDeletedName(name))
						{
							this.ReportError(StringConstants.LookupText073, new object[]
							{
								reference.MetadataToken()
							});
							result = false;
						}
						else
						{
							if (PeFile.MetadataReader.IsRuntimeName(name))
							{
								this.ReportError(StringConstants.LookupText074, new object[]
								{
									reference.MetadataToken()
								});
								result = false;
							}
						}
						if (name.Length >= MetadataValidator.MaxNameLength)
						{
							this.ReportError(StringConstants.LookupText054, new object[]
							{
								reference.MetadataToken(),
								name,
								name.Length,
								MetadataValidator.MaxNameLength
							});
							result = false;
						}
					}
					// Cell 0 is the referenced class, and it must not be nil.
					if (this.IsNilToken(table.RowAt(i).GetCell(0).AsInt32()))
					{
						this.ReportError(StringConstants.LookupText075, new object[]
						{
							reference.MetadataToken()
						});
						result = false;
					}
					if (!this.ValidateMemberReference(reference, i))
					{
						result = false;
					}
				}
				catch (System.Exception ex)
				{
					// The row is reported and the exception is thrown again. This ends the loop
					// and leaves the result to the caller's handling, so later rows are not
					// checked.
					this.ReportError((string)StringTable.MemberRefCheckFailedFormat(), new object[]
					{
						reference.MetadataToken()
					});
					throw ex;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks each Constant row's element type against its value blob, then checks that its
		/// parent is a field, parameter or property row that exists.
		/// </summary>
		private bool ValidateConstants()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Constant);
			for (int i = 0; i < table.RowCount(); i++)
			{
				// The cast keeps only the low 8 bits, so a cell value of 258 would be handled as
				// 2.
				byte elementType = (byte)table.RowAt(i).GetCell(0).AsInt32();
				byte[] data = table.RowAt(i).GetCell(2).AsBlob();
				switch (elementType)
				{
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
					// For element types 2 through 13, only a missing blob is reported; the blob's
					// length is not compared with the type.
					if (data == null)
					{
						this.ReportError(StringConstants.LookupText235, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							elementType
						});
						result = false;
					}
					break;
				// Type 14 accepts any blob, including null.
				case 14:
					break;
				case 18:
					// Type 18 is tested with IsInvalidClassConstant, and a failure is reported
					// only when the owner is a field. Any type not listed falls to the default
					// branch and gives 058.
					if (this.IsInvalidClassConstant(data) && PeFile.MetadataReader.GetTableKind(table.RowAt(i).GetCell(1).AsInt32()) == PeFile.MetadataReader.TableKind.FieldDef)
					{
						this.ReportError(StringConstants.LookupText234, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							elementType
						});
						result = false;
					}
					break;
				default:
					this.ReportError(StringConstants.LookupText058, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						elementType
					});
					result = false;
					break;
				}
				int parent = table.RowAt(i).GetCell(1).AsInt32();
				PeFile.MetadataReader.TableKind kind = PeFile.MetadataReader.GetTableKind(parent);
				if (kind != PeFile.MetadataReader.TableKind.FieldDef && kind != PeFile.MetadataReader.TableKind.ParamDef && kind != PeFile.MetadataReader.TableKind.PropertyDef)
				{
					this.ReportError(StringConstants.LookupText110, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						PeFile.MetadataReader.GetTableKind(parent)
					});
					result = false;
				}
				else
				{
					PeFile.MetadataReader.MetadataTable parentTable = this.store.MetadataReader().Metadata().GetTable(kind);
					int parentRow = PeFile.MetadataReader.GetRowIndex(parent);
					// The parent's row index must lie between 0 and the row count minus one. For
					// example, in a table of 10 rows, index 10 gives 201.
					if (parentRow < 0 || parentRow >= parentTable.RowCount())
					{
						this.ReportError(StringConstants.LookupText201, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent
						});
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks each CustomAttribute row's parent and constructor, then checks the constructor's
		/// name, its signature and the value blob's prolog.
		/// </summary>
		private bool ValidateCustomAttributes()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.CustomAttribute);
			for (int i = 0; i < table.RowCount(); i++)
			{
				int parent = table.RowAt(i).GetCell(0).AsInt32();
				// A row with a nil parent is skipped entirely, including all checks on its
				// constructor.
				if (!this.IsNilToken(parent))
				{
					// The parent may not be another custom attribute, and it must pass
					// IsValidToken.
					if (PeFile.MetadataReader.GetTableKind(parent) == PeFile.MetadataReader.TableKind.CustomAttribute || !this.IsValidToken(parent))
					{
						this.ReportError(StringConstants.LookupText263, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent
						});
						result = false;
					}
					int constructor = table.RowAt(i).GetCell(1).AsInt32();
					// When the first row's constructor cell holds this exact value, that row's
					// constructor checks are skipped. The skip flag is also set, so if
					// ValidateMemberReferences runs afterwards it passes over MemberRef rows that
					// fail to resolve.
					if (i == 0 && constructor == 50331649)
					{
						this.skipMissingMemberReferences = true;
					}
					else
					{
						// The constructor must be a valid, non-nil token in MethodDef or
						// MemberRef.
						if ((PeFile.MetadataReader.GetTableKind(constructor) != PeFile.MetadataReader.TableKind.MethodDef && PeFile.MetadataReader.GetTableKind(constructor) != PeFile.MetadataReader.TableKind.MemberRef) || !this.IsValidToken(constructor) || this.IsNilToken(constructor))
						{
							this.ReportError(StringConstants.LookupText264, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i),
								constructor
							});
							result = false;
						}
						else
						{
							ReferenceEntity reference = this.store.GetItem(constructor) as ReferenceEntity;
							if (reference.Name() != System.Reflection.ConstructorInfo.ConstructorName)
							{
								this.ReportError(StringConstants.LookupText265, new object[]
								{
									PeFile.MetadataReader.MakeToken(table.Kind(), i),
									constructor
								});
								result = false;
							}
							byte[] signature = reference.RawSignature();
							if (signature != null && signature.Length != 0)
							{
								// The signature must pass ValidateSignature and have bit 32 set in
								// its first byte. Only then is the value blob examined.
								if (!this.ValidateSignature(reference) || (signature[0] & 32) == 0)
								{
									this.ReportError(StringConstants.LookupText266, new object[]
									{
										constructor
									});
									result = false;
								}
								else
								{
									byte[] value = table.RowAt(i).GetCell(2).AsBlob();
									if (value != null && value.Length != 0)
									{
										// The first two bytes of a non-empty value blob must read
										// as 1. An empty or null blob skips this test.
										ushort prolog = this.ReadUInt16(value, 0);
										if (prolog != 1)
										{
											this.ReportError(StringConstants.LookupText268, new object[]
											{
												PeFile.MetadataReader.MakeToken(table.Kind(), i),
												prolog
											});
											result = false;
										}
									}
								}
							}
							else
							{
								// A constructor with no signature bytes gives 267 and skips the
								// value blob.
								this.ReportError(StringConstants.LookupText267, new object[]
								{
									PeFile.MetadataReader.MakeToken(table.Kind(), i)
								});
								result = false;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The low two bits of the compressed value select the table from the CodedToken schema,
		/// and the remaining bits minus one give the row. For example, 13 (binary 1101) selects
		/// kinds[1] at row (13 &gt;&gt; 2) - 1 = 2. Values below 4 give row -1, which returns -1,
		/// as does a missing schema.
		/// </summary>
		internal static int DecodeCodedToken(byte[] data, ref int offset)
		{
			int value = PeFile.MetadataReader.ReadCompressedInt(data, ref offset);
			PeFile.MetadataReader.TableKind[] kinds = (PeFile.MetadataReader.TableKind[])PeFile.MetadataReader.TableSchemas()[PeFile.MetadataReader.TableKind.CodedToken];
			if (kinds == null)
			{
				return -1;
			}
			PeFile.MetadataReader.TableKind kind = kinds[value & 3];
			int row = (value >> 2) - 1;
			if (row < 0)
			{
				return -1;
			}
			return PeFile.MetadataReader.MakeToken(kind, row);
		}

		private bool ValidateFieldMarshals()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Checks each Permission row's parent and the action from cell 0.
		/// </summary>
		private bool ValidatePermissions()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Permission);
			for (int i = 0; i < table.RowCount(); i++)
			{
				int parent = table.RowAt(i).GetCell(1).AsInt32();
				bool validParent = false;
				// Only these six tables may own permissions. A parent in any other table leaves
				// validParent false and is reported.
				switch (PeFile.MetadataReader.GetTableKind(parent))
				{
				case PeFile.MetadataReader.TableKind.ModuleDef:
				case PeFile.MetadataReader.TableKind.TypeDef:
				case PeFile.MetadataReader.TableKind.FieldDef:
				case PeFile.MetadataReader.TableKind.MethodDef:
				case PeFile.MetadataReader.TableKind.InterfaceImpl:
				case PeFile.MetadataReader.TableKind.AssemblyDef:
					// This one token value is accepted without a row check, while any other parent
					// in these tables must pass IsValidToken.
					if (parent == 536870912)
					{
						validParent = true;
					}
					else
					{
						validParent = this.IsValidToken(parent);
					}
					break;
				}
				if (!validParent)
				{
					this.ReportError(StringConstants.LookupText247, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						parent
					});
					result = false;
				}
				int action = table.RowAt(i).GetCell(0).AsInt32() & 15;
				if (action > 15)
				{
					this.ReportError(StringConstants.LookupText248, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						action
					});
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks each ClassLayout row whose parent cell is nonzero against the parent type's
		/// layout and interface flags, the packing size and duplicate rows.
		/// </summary>
		private bool ValidateClassLayouts()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.ClassLayout);
			for (int i = 0; i < table.RowCount(); i++)
			{
				int parent = table.RowAt(i).GetCell(2).AsInt32();
				// A parent of 0 skips the row without any message.
				if (parent != 0)
				{
					MetadataType type = this.store.GetItem(parent) as MetadataType;
					if (type.IsAutoLayout())
					{
						this.ReportError(StringConstants.LookupText080, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent
						});
						result = false;
					}
					if (type.IsInterface())
					{
						this.ReportError(StringConstants.LookupText081, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent
						});
						result = false;
					}
					int packingSize = table.RowAt(i).GetCell(0).AsInt32();
					// p & (p - 1) is zero only for 0 and powers of two. So 0, 1, 2, 4 up to 128
					// pass, 3 fails because 3 & 2 is 2, and 256 fails the upper bound.
					if (packingSize > 128 || (packingSize & packingSize - 1) != 0)
					{
						this.ReportError(StringConstants.LookupText082, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent,
							packingSize
						});
						result = false;
					}
					int duplicate = -1;
					// FindDuplicateClassLayout returns -1 when no other row names the same parent.
					// Any other value is reported as the clashing row.
					if ((duplicate = this.FindDuplicateClassLayout(table, parent, i)) != -1)
					{
						this.ReportError(StringConstants.LookupText083, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							parent,
							duplicate
						});
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks each FieldLayout row's offset, the field's owner and its layout, whether the
		/// field is static, and duplicate rows for the same field.
		/// </summary>
		private bool ValidateFieldLayouts()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldLayout);
			for (int i = 0; i < table.RowCount(); i++)
			{
				uint offset = (uint)table.RowAt(i).GetCell(0).AsInt32();
				int fieldToken = table.RowAt(i).GetCell(1).AsInt32();
				// 4294967295 is uint.MaxValue, the only offset rejected here.
				if (offset == 4294967295u)
				{
					this.ReportError(StringConstants.LookupText084, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						offset
					});
					result = false;
				}
				FieldDefinition field = this.store.GetItem(fieldToken) as FieldDefinition;
				MetadataType declaringType = field.OuterType();
				// The owner-based checks need an outer type. Without one, 085 is the only further
				// message for the row.
				if (declaringType == null)
				{
					this.ReportError(StringConstants.LookupText085, new object[]
					{
						PeFile.MetadataReader.MakeToken(table.Kind(), i),
						fieldToken
					});
					result = false;
				}
				else
				{
					if (declaringType.IsAutoLayout())
					{
						this.ReportError(StringConstants.LookupText087, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							fieldToken,
							declaringType.MetadataToken()
						});
						result = false;
					}
					else
					{
						// An offset is allowed in explicit layout, or when the owner has a
						// ClassLayout row. FindClassLayout returning -1 means it has none.
						if (!declaringType.IsExplicitLayout() && this.FindClassLayout(declaringType.MetadataToken()) == -1)
						{
							this.ReportError(StringConstants.LookupText086, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i),
								fieldToken,
								declaringType.MetadataToken()
							});
							result = false;
						}
					}
					// Static fields do not take part in instance layout, so an offset on one is
					// reported.
					if (field.IsStatic())
					{
						this.ReportError(StringConstants.LookupText088, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							fieldToken
						});
						result = false;
					}
					int duplicate = -1;
					if ((duplicate = this.FindDuplicateFieldLayout(table, fieldToken, i)) != -1)
					{
						this.ReportError(StringConstants.LookupText089, new object[]
						{
							PeFile.MetadataReader.MakeToken(table.Kind(), i),
							duplicate
						});
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Each Signature row's blob must first pass ValidateBlob. The calling convention is then
		/// read from it, the element count is read where the kind has one, and the elements are
		/// walked.
		/// </summary>
		private bool ValidateSignatures()
		{
			bool result = true;
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.Signature);
			for (int i = 0; i < table.RowCount(); i++)
			{
				byte[] blob = table.RowAt(i).GetCell(0).AsBlob();
				if (!this.ValidateBlob(PeFile.MetadataReader.MakeToken(table.Kind(), i), blob))
				{
					result = false;
				}
				else
				{
					int offset = 0;
					ChannelMode callingConvention = (ChannelMode)PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
					int elementCount = 0;
					// Only the low four bits pick the signature kind. Kind 6 has exactly one
					// element and no count. Kind 7 reads a count and leaves isFirst true.
					ChannelMode kind = callingConvention & (ChannelMode)15;
					bool isFirst = true;
					if (kind == (ChannelMode)6)
					{
						elementCount = 1;
					}
					else
					{
						if (kind != (ChannelMode)7)
						{
							// Only reached for kinds other than 6 and 7, so the first test catches
							// kinds 8 to 15. Bit 64 without bit 32 is also reported.
							if ((int)kind >= 6 || ((callingConvention & (ChannelMode)64) != 0 && (callingConvention & (ChannelMode)32) == 0))
							{
								this.ReportError(StringConstants.LookupText093, new object[]
								{
									PeFile.MetadataReader.MakeToken(table.Kind(), i),
									callingConvention
								});
								result = false;
							}
							isFirst = false;
						}
						// A blob that ends right after the calling convention has no count to
						// read, so elementCount stays 0 and no element is checked.
						if (offset == blob.Length)
						{
							this.ReportError(StringConstants.LookupText096, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i),
								offset
							});
							result = false;
						}
						else
						{
							elementCount = PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
						}
					}
					int sentinels = 0;
					// The count serves only as a gate. The loop reads elements until the blob
					// ends, numbers them from 1, and stops at the first one
					// ValidateSignatureElement rejects.
					if (elementCount > 0)
					{
						int token = PeFile.MetadataReader.MakeToken(table.Kind(), i);
						int position = 1;
						while (offset < blob.Length)
						{
							if (!this.ValidateSignatureElement(token, position, blob, ref offset, ref sentinels, isFirst))
							{
								result = false;
								break;
							}
							// Only the first element may be read with isFirst false; every element
							// after it is read with isFirst true.
							isFirst = true;
							position++;
						}
						// A sentinel needs one of the bits in 5 in the calling convention, and
						// more than one sentinel is reported separately.
						if (sentinels != 0 && (callingConvention & (ChannelMode)5) == 0)
						{
							this.ReportError(StringConstants.LookupText112, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i)
							});
							result = false;
						}
						if (sentinels > 1)
						{
							this.ReportError(StringConstants.LookupText113, new object[]
							{
								PeFile.MetadataReader.MakeToken(table.Kind(), i)
							});
							result = false;
						}
					}
				}
			}
			return result;
		}

		private bool ValidateEvents()
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Assumes PropertyMap rows are in the order of their starting property. A row's range runs
		/// up to the next row's start, and the last range ends at the token for the row count. For
		/// example, starts at rows 0 and 4 place property row 2 under the first map row's owner.
		/// Returns 0 when no range holds the token.
		/// </summary>
		private int FindPropertyOwner(int propertyToken)
		{
			PeFile.MetadataReader.MetadataTable mapTable = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.PropertyMap);
			PeFile.MetadataReader.MetadataTable propertyTable = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.PropertyDef);
			for (int i = 0; i < mapTable.RowCount(); i++)
			{
				int first = mapTable.RowAt(i).GetCell(1).AsInt32();
				int last = 0;
				if (i + 1 < mapTable.RowCount())
				{
					last = mapTable.RowAt(i + 1).GetCell(1).AsInt32();
				}
				else
				{
					last = PeFile.MetadataReader.MakeToken(propertyTable.Kind(), propertyTable.RowCount());
				}
				if (propertyToken >= first && propertyToken < last)
				{
					return mapTable.RowAt(i).GetCell(0).AsInt32();
				}
			}
			return 0;
		}

		/// <summary>
		/// Same P/Invoke rules as for fields, except that a missing ImplMap row is reported only
		/// when the method also has no body. A method with both an ImplMap row and a body gives
		/// 155.
		/// </summary>
		private bool ValidatePinvoke(MethodEntity method)
		{
			bool result = true;
			PeFile.MetadataReader.TableRow implMap = this.FindImplMap(method);
			if (method.IsPinvokeImpl())
			{
				if (!method.IsStatic())
				{
					this.ReportError(StringConstants.LookupText182, new object[]
					{
						method.MetadataToken()
					});
					result = false;
				}
				if (implMap == null)
				{
					if (method.GetRva() == 0)
					{
						this.ReportError(StringConstants.LookupText183, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
				}
				else
				{
					if (method.GetRva() != 0)
					{
						this.ReportError(StringConstants.LookupText155, new object[]
						{
							method.MetadataToken()
						});
						result = false;
					}
				}
			}
			else
			{
				if (implMap != null)
				{
					this.ReportError(StringConstants.LookupText184, new object[]
					{
						method.MetadataToken()
					});
					result = false;
				}
			}
			// ValidateImplMap failing is raised as a warning but still clears the result.
			if (implMap != null && !this.ValidateImplMap(implMap))
			{
				this.ReportWarning(WarningTexts.ImplMap, new object[]
				{
					method.MetadataToken()
				});
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Scans the whole FieldMarshal table for a cell 0 equal to the field's token, so each call
		/// costs one full pass.
		/// </summary>
		private bool HasFieldMarshalRow(FieldDefinition field)
		{
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.FieldMarshal);
			for (int i = 0; i < table.RowCount(); i++)
			{
				if (table.RowAt(i).GetCell(0).AsInt32() == field.MetadataToken())
				{
					bool result = true;
					return result;
				}
			}
			return false;
		}

		/// <summary>
		/// A token is valid when its row number is not -1 and, for tables, the row number is less
		/// than the table's row count.
		/// </summary>
		private bool IsValidToken(int token)
		{
			// A row number of -1 marks a token that cannot be valid, and it returns false at once.
			bool result = false;
			int rowNumber = PeFile.MetadataReader.GetRowIndex(token);
			if (rowNumber != -1)
			{
				PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().Tables.GetTable(token);
				PeFile.MetadataReader.TableKind kind = PeFile.MetadataReader.GetTableKind(token);
				// A token with no table whose kind is String or beyond is treated as a heap index.
				// The index is the row number plus one, and it must be below the heap's length.
				// For example, Blob row 9 gives index 10, which is valid only when the blob heap
				// is longer than 10.
				if (table == null && kind >= PeFile.MetadataReader.TableKind.String)
				{
					PeFile.StreamEntry heap = null;
					int index = rowNumber + 1;
					switch (kind)
					{
					case PeFile.MetadataReader.TableKind.Blob:
						heap = this.store.MetadataReader().Metadata().GetRoot().GetStream(PeFile.StreamIndex.Blob2);
						if (index < heap.Length())
						{
							result = true;
						}
						break;
					case PeFile.MetadataReader.TableKind.String:
						heap = this.store.MetadataReader().Metadata().GetRoot().GetStream(PeFile.StreamIndex.Strings);
						if (index < heap.Length())
						{
							result = true;
						}
						break;
					case PeFile.MetadataReader.TableKind.Guid:
						heap = this.store.MetadataReader().Metadata().GetRoot().GetStream(PeFile.StreamIndex.Guid2);
						if (index < heap.Length())
						{
							result = true;
						}
						break;
					default:
						// An unknown heap kind writes the error straight away through WriteError
						// and returns false.
						this.WriteError(string.Format((string)StringTable.UnknownHeapFormat(), kind.ToString()));
						break;
					}
				}
				else
				{
					if (table != null)
					{
						// The row number counts from zero, so it must be below the row count.
						result = (rowNumber < table.RowCount());
					}
					else
					{
						// A non-heap token with no table is also written straight away and returns
						// false.
						this.WriteError(string.Format((string)StringTable.UnknownTableFormat(), token));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the cell 1 of the first NestedClass row whose cell 0 equals the token, or 0 when
		/// no row matches.
		/// </summary>
		private int FindEnclosingClass(int nestedToken)
		{
			PeFile.MetadataReader.MetadataTable table = this.store.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.NestedClass);
			for (int i = 0; i < table.RowCount(); i++)
			{
				if (table.RowAt(i).GetCell(0).AsInt32() == nestedToken)
				{
					return table.RowAt(i).GetCell(1).AsInt32();
				}
			}
			return 0;
		}

		/// <summary>
		/// A warning written before any error also writes the header, so later errors do not repeat
		/// it.
		/// </summary>
		private void WriteWarning(string message)
		{
			if (!this.headerWritten)
			{
				this.writer.Focus(string.Format((string)StringTable.ReportHeaderFormat(), this.store.Location()));
				this.headerWritten = true;
			}
			this.writer.Write((string)StringTable.WarningPrefix() + message + (string)StringTable.MessageSuffix());
		}

		/// <summary>
		/// Same header rule as WriteWarning, but the line goes out through Select with the error
		/// prefix.
		/// </summary>
		private void WriteError(string message)
		{
			if (!this.headerWritten)
			{
				this.writer.Focus(string.Format((string)StringTable.ReportHeaderFormat(), this.store.Location()));
				this.headerWritten = true;
			}
			this.writer.Select((string)StringTable.ErrorPrefix() + message + (string)StringTable.MessageSuffix());
		}

		/// <summary>
		/// Works on the source passed in rather than on this.store. Only a positive
		/// PdbInfo.DataSize is checked. A row number beyond the last row of its table is reported,
		/// using LookupText258 as the format string.
		/// </summary>
		private bool ValidateEntryPoint(BoxedValue source)
		{
			int entryPoint = source.MetadataReader().Headers().PdbInfo.DataSize;
			if (entryPoint > 0)
			{
				int rowNumber = PeFile.MetadataReader.GetRowIndex(entryPoint);
				PeFile.MetadataReader.MetadataTable table = source.MetadataReader().Metadata().Tables.GetTable(entryPoint);
				if (rowNumber > table.RowCount() - 1)
				{
					this.WriteError(string.Format(StringConstants.LookupText258, entryPoint));
					return false;
				}
			}
			return true;
		}
	}
}
