namespace App.Resources
{
	internal partial class MetadataValidator
	{
		/// <summary>
		/// The AssemblyDef flags (ECMA-335 II.23.1.2) under the names the checks read: the public
		/// key bit, the retargetable bit and the Windows Runtime content type.
		/// </summary>
		[System.Flags]
		private enum ViewFlags
		{
			Public = 0x0001,
			Private = 0x0100,
			PublicKey = Public | Private,
			WindowsRuntime = 0x0200
		}

		/// <summary>
		/// Hash algorithm ids (ECMA-335 II.23.1.1) under the names the checks read: LocalBuild is
		/// the first of MD2, MD4, MD5, SHA1 and MAC (0x8001 to 0x8005), Consolidation | Major the
		/// first of SHA256 and SHA384 (0x800C, 0x800D).
		/// </summary>
		private enum ErrorCode
		{
			None = 0,
			Major = 0x0004,
			Consolidation = 0x8008,
			LocalBuild = 0x8001
		}

		private static class WarningTexts
		{
			internal const string InterfaceField = "Field {0:X8} is declared on an interface";
			internal const string GlobalMember = "Member {0:X8} is global";
			internal const string ImplMap = "The P/Invoke mapping of member {0:X8} is not valid";
			internal const string HashAlgorithm = "Hash algorithm {0:X} is not a known one";
			internal const string Culture = "Culture {0} is not a known one";
		}

		private static class ErrorTexts
		{
			internal const string ImplMap = "ImplMap row {0:X8} lacks its member, import name or module reference";
			internal const string EnumMethods = "Enum {0:X8} declares methods";
			internal const string EnumValueField = "Enum {0:X8} has {1} instance fields, not one";
			internal const string EmptySignature = "The signature of {0:X8} is empty";
			internal const string SignatureEnds = "The signature of {0:X8} ends inside element {1}";
			internal const string BadElement = "The signature of {0:X8} has element type 0x{2:X2} at element {1}";
			internal const string BadTypeToken = "The signature of {0:X8} names type {2:X8} at element {1}, which is no row";
			internal const string NotFieldSignature = "Field {0:X8} has no field signature";
			internal const string HasThis = "Method {0:X8}: the signature's HasThis flag disagrees with the Static flag";
			internal const string ParamSequence = "Parameter {0:X8} has sequence {1}: out of order or past its method's parameters";
			internal const string MemberRefParent = "Member reference {0:X8} names class {1:X8}, which is no row";
		}

		/// <summary>
		/// Runs every check in table order and tells whether all passed. The custom attribute check
		/// runs before the member reference check, which reads the flag it may set. A check that
		/// stops on a broken row is reported by its message, and the next check runs.
		/// </summary>
		internal bool Validate()
		{
			System.Func<bool>[] checks = new System.Func<bool>[]
			{
				this.ValidateHeader, this.ValidateStreams, this.ValidateStringHeap, this.ValidateBlobHeap, this.ValidateGuidHeap,
				this.ValidateModule, this.ValidateTypeReferences, this.ValidateTypeDefinitions, this.ValidateFieldPointers, this.ValidateFields,
				this.ValidateMethodPointers, this.ValidateMethods, this.ValidateParamPointers, this.ValidateParameters, this.ValidateInterfaceImpls,
				this.ValidateCustomAttributes, this.ValidateMemberReferences, this.ValidateConstants, this.ValidateFieldMarshals, this.ValidatePermissions,
				this.ValidateClassLayouts, this.ValidateFieldLayouts, this.ValidateSignatures, this.ValidateEvents, this.ValidateImplMaps,
				this.ValidateFieldRvas, this.ValidateAssembly, this.ValidateAssemblyReferences, () => this.ValidateEntryPoint(this.store)
			};
			bool result = true;
			foreach (System.Func<bool> check in checks)
			{
				try
				{
					result &= check();
				}
				catch (System.Exception ex)
				{
					this.WriteError(ex.Message);
					result = false;
				}
			}
			return result;
		}

		private void ReportError(string format, object[] args)
		{
			this.WriteError(string.Format(format, args));
		}

		private void ReportWarning(string format, object[] args)
		{
			this.WriteWarning(string.Format(format, args));
		}

		private bool IsNilToken(int token)
		{
			return PeFile.MetadataReader.GetRowIndex(token) == -1;
		}

		/// <summary>
		/// Tells whether the type is System.Object, System.Enum or System.ValueType, by namespace
		/// and name as MetadataType.DerivesFrom tells them. A null type is none of them.
		/// </summary>
		private void ClassifyWellKnownType(MetadataType type, ref bool isObject, ref bool isEnum, ref bool isValueType)
		{
			string name = type != null && type.Namespace() == typeof(object).Namespace ? type.RawName() : null;
			isObject = name == typeof(object).Name;
			isEnum = name == typeof(System.Enum).Name;
			isValueType = name == typeof(System.ValueType).Name;
		}

		/// <summary>
		/// Types of the known framework assemblies are exempt from some rules. The known names are
		/// hidden texts, so no assembly matches them here.
		/// </summary>
		private bool IsExemptType(MetadataType type)
		{
			return type != null && System.Array.IndexOf(MetadataValidator.knownAssemblyNames, type.AssemblyName()) != -1;
		}

		private PeFile.MetadataReader.MetadataTable GetTable(PeFile.MetadataReader.TableKind kind)
		{
			return this.store.MetadataReader().Metadata().GetTable(kind);
		}

		/// <summary>
		/// The first row from start on whose column holds the value, or -1.
		/// </summary>
		private int FindRow(PeFile.MetadataReader.MetadataTable table, int column, int value, int start)
		{
			for (int i = start; i < table.RowCount(); i++)
			{
				if (table.RowAt(i).GetCell(column).AsInt32() == value)
				{
					return i;
				}
			}
			return -1;
		}

		private bool HasConstantRow(FieldDefinition field)
		{
			return this.FindRow(this.GetTable(PeFile.MetadataReader.TableKind.Constant), 1, field.MetadataToken(), 0) != -1;
		}

		private PeFile.MetadataReader.TableRow FindImplMap(TableEntry member)
		{
			int row = this.FindRow(this.GetTable(PeFile.MetadataReader.TableKind.ImplMap), 1, member.MetadataToken(), 0);
			return row == -1 ? null : this.GetTable(PeFile.MetadataReader.TableKind.ImplMap).RowAt(row);
		}

		private int FindClassLayout(int typeToken)
		{
			return this.FindRow(this.GetTable(PeFile.MetadataReader.TableKind.ClassLayout), 2, typeToken, 0);
		}

		/// <summary>
		/// A later row of the same parent; the pair is reported from the earlier row.
		/// </summary>
		private int FindDuplicateClassLayout(PeFile.MetadataReader.MetadataTable table, int parent, int row)
		{
			return this.FindRow(table, 2, parent, row + 1);
		}

		private int FindDuplicateFieldLayout(PeFile.MetadataReader.MetadataTable table, int fieldToken, int row)
		{
			return this.FindRow(table, 1, fieldToken, row + 1);
		}

		/// <summary>
		/// An ImplMap row names an existing field or method, an import name and an existing module
		/// reference.
		/// </summary>
		private bool ValidateImplMap(PeFile.MetadataReader.TableRow row)
		{
			int member = row.GetCell(1).AsInt32();
			int scope = row.GetCell(3).AsInt32();
			if (this.IsNilToken(member) || !this.IsValidToken(member) || string.IsNullOrEmpty(row.GetCell(2).AsString()) || this.IsNilToken(scope) || !this.IsValidToken(scope))
			{
				this.ReportError(ErrorTexts.ImplMap, new object[]
				{
					PeFile.MetadataReader.MakeToken(PeFile.MetadataReader.TableKind.ImplMap, row.RowIndex())
				});
				return false;
			}
			return true;
		}

		/// <summary>
		/// The row range [start, end) of the member list that the column of row i starts: it ends
		/// where the next row's list starts, or at the end of the member table. A nil start is -1.
		/// </summary>
		private void GetMemberListRange(PeFile.MetadataReader.MetadataTable table, int i, string column, PeFile.MetadataReader.TableKind memberKind, ref int start, ref int end)
		{
			int cell = table.IndexOfColumn(column);
			start = PeFile.MetadataReader.GetRowIndex(table.RowAt(i).GetCell(cell).AsInt32());
			end = i + 1 < table.RowCount() ? PeFile.MetadataReader.GetRowIndex(table.RowAt(i + 1).GetCell(cell).AsInt32()) : this.GetTable(memberKind).RowCount();
		}

		/// <summary>
		/// An enum declares no methods and exactly one instance field, its value.
		/// </summary>
		private bool ValidateEnumType(MetadataType type, bool hasMethods)
		{
			bool result = true;
			if (hasMethods)
			{
				this.ReportError(ErrorTexts.EnumMethods, new object[] { type.MetadataToken() });
				result = false;
			}
			int instanceFields = System.Array.FindAll(type.Fields(), field => !field.IsStatic()).Length;
			if (instanceFields != 1)
			{
				this.ReportError(ErrorTexts.EnumValueField, new object[] { type.MetadataToken(), instanceFields });
				result = false;
			}
			return result;
		}

		/// <summary>
		/// An earlier TypeRef row with the same name, namespace and scope (heap indices and token
		/// compared), as its token; 0 when there is none.
		/// </summary>
		private int FindDuplicateTypeReference(int row, int name, int nameSpace, int scope)
		{
			PeFile.MetadataReader.MetadataTable table = this.GetTable(PeFile.MetadataReader.TableKind.TypeRef);
			for (int j = 0; j < row; j++)
			{
				if (table.RowAt(j).GetCell(1).AsInt32() == name && table.RowAt(j).GetCell(2).AsInt32() == nameSpace && table.RowAt(j).GetCell(0).AsInt32() == scope)
				{
					return PeFile.MetadataReader.MakeToken(table.Kind(), j);
				}
			}
			return 0;
		}

		/// <summary>
		/// Another top-level TypeDef row (not row) with the same name and namespace, as its token; 0
		/// when there is none.
		/// </summary>
		private int FindDuplicateTypeName(int row, string name, string nameSpace)
		{
			PeFile.MetadataReader.MetadataTable table = this.GetTable(PeFile.MetadataReader.TableKind.TypeDef);
			for (int j = 0; j < table.RowCount(); j++)
			{
				PeFile.MetadataReader.TableRow other = table.RowAt(j);
				if (j != row && ((System.Reflection.TypeAttributes)other.GetCell(0).AsInt32() & System.Reflection.TypeAttributes.VisibilityMask) <= System.Reflection.TypeAttributes.Public && other.GetCell(1).AsString() == name && other.GetCell(2).AsString() == nameSpace)
				{
					return PeFile.MetadataReader.MakeToken(table.Kind(), j);
				}
			}
			return 0;
		}

		/// <summary>
		/// Another type nested in the same enclosing type with the same name and namespace (heap
		/// indices compared), as its token; 0 when there is none.
		/// </summary>
		private int FindDuplicateNestedType(int enclosingToken, int typeToken, int name, int nameSpace)
		{
			PeFile.MetadataReader.MetadataTable table = this.GetTable(PeFile.MetadataReader.TableKind.NestedClass);
			for (int j = 0; j < table.RowCount(); j++)
			{
				int nested = table.RowAt(j).GetCell(0).AsInt32();
				PeFile.MetadataReader.TableRow other = this.store.MetadataReader().Metadata().GetRow(nested);
				if (table.RowAt(j).GetCell(1).AsInt32() == enclosingToken && nested != typeToken && other != null && other.GetCell(1).AsInt32() == name && other.GetCell(2).AsInt32() == nameSpace)
				{
					return nested;
				}
			}
			return 0;
		}

		/// <summary>
		/// Another member of the list with the same name and signature, or null.
		/// </summary>
		private ReferenceEntity FindDuplicateMember(ReferenceEntity member, ReferenceEntity[] members)
		{
			foreach (ReferenceEntity other in members)
			{
				if (other.MetadataToken() != member.MetadataToken() && other.Name() == member.Name() && PeFile.MetadataReader.BytesEqual(other.RawSignature() ?? new byte[0], member.RawSignature() ?? new byte[0]))
				{
					return other;
				}
			}
			return null;
		}

		private FieldDefinition FindDuplicateField(FieldDefinition field, MetadataType declaringType)
		{
			return declaringType == null ? null : (FieldDefinition)this.FindDuplicateMember(field, declaringType.Fields());
		}

		private MethodEntity FindDuplicateMethod(MethodEntity method, MetadataType declaringType)
		{
			return (MethodEntity)this.FindDuplicateMember(method, declaringType.Methods());
		}

		private bool ValidateBlob(int token, byte[] blob)
		{
			if (blob == null || blob.Length == 0)
			{
				this.ReportError(ErrorTexts.EmptySignature, new object[] { token });
				return false;
			}
			return true;
		}

		/// <summary>
		/// A member's signature (ECMA-335 II.23.2): a field's is 6 and one type; a method's is its
		/// calling convention, the generic parameter count when bit 0x10 is set, the parameter
		/// count, the return type and the parameters.
		/// </summary>
		private bool ValidateSignature(ReferenceEntity member)
		{
			byte[] blob = member.RawSignature();
			int token = member.MetadataToken();
			if (!this.ValidateBlob(token, blob))
			{
				return false;
			}
			int offset = 1;
			int sentinels = 0;
			int count = 1;
			bool isField = (blob[0] & 15) == 6;
			try
			{
				if (!isField)
				{
					if ((blob[0] & 16) != 0)
					{
						PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
					}
					count = PeFile.MetadataReader.ReadCompressedInt(blob, ref offset) + 1;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				this.ReportError(ErrorTexts.SignatureEnds, new object[] { token, 0 });
				return false;
			}
			for (int position = 1; position <= count; position++)
			{
				// Only a method's return type, the first element, may be void.
				if (!this.ValidateSignatureElement(token, position, blob, ref offset, ref sentinels, isField || position > 1))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads one type of a signature at offset and moves past it, counting sentinels. Void is
		/// refused where valueOnly is set. Each fault is reported with the element's position.
		/// </summary>
		private bool ValidateSignatureElement(int token, int position, byte[] blob, ref int offset, ref int sentinels, bool valueOnly)
		{
			try
			{
				return this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, valueOnly);
			}
			catch (System.IndexOutOfRangeException)
			{
				this.ReportError(ErrorTexts.SignatureEnds, new object[] { token, position });
				return false;
			}
		}

		private bool ReadSignatureElement(int token, int position, byte[] blob, ref int offset, ref int sentinels, bool valueOnly)
		{
			byte element = blob[offset++];
			// Modifiers, a sentinel, pinned and by-ref come before the type they qualify.
			while (element == PeFile.MetadataReader.ElementType.CModReqd || element == PeFile.MetadataReader.ElementType.CModOpt || element == PeFile.MetadataReader.ElementType.Sentinel || element == PeFile.MetadataReader.ElementType.Pinned || element == PeFile.MetadataReader.ElementType.ByRef)
			{
				if (element == PeFile.MetadataReader.ElementType.Sentinel)
				{
					sentinels++;
				}
				if (element == PeFile.MetadataReader.ElementType.CModReqd || element == PeFile.MetadataReader.ElementType.CModOpt)
				{
					if (!this.IsTypeRow(token, position, MetadataValidator.DecodeCodedToken(blob, ref offset)))
					{
						return false;
					}
				}
				element = blob[offset++];
			}
			switch (element)
			{
			case PeFile.MetadataReader.ElementType.Void:
				if (valueOnly)
				{
					break;
				}
				return true;
			case PeFile.MetadataReader.ElementType.Boolean:
			case PeFile.MetadataReader.ElementType.Char:
			case PeFile.MetadataReader.ElementType.I1:
			case PeFile.MetadataReader.ElementType.U1:
			case PeFile.MetadataReader.ElementType.I2:
			case PeFile.MetadataReader.ElementType.U2:
			case PeFile.MetadataReader.ElementType.I4:
			case PeFile.MetadataReader.ElementType.U4:
			case PeFile.MetadataReader.ElementType.I8:
			case PeFile.MetadataReader.ElementType.U8:
			case PeFile.MetadataReader.ElementType.R4:
			case PeFile.MetadataReader.ElementType.R8:
			case PeFile.MetadataReader.ElementType.String2:
			case PeFile.MetadataReader.ElementType.TypedByRef:
			case PeFile.MetadataReader.ElementType.IntPtr:
			case PeFile.MetadataReader.ElementType.UIntPtr:
			case PeFile.MetadataReader.ElementType.Object:
				return true;
			case PeFile.MetadataReader.ElementType.Var:
			case PeFile.MetadataReader.ElementType.MethodVar:
				PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
				return true;
			case PeFile.MetadataReader.ElementType.ValueType:
			case PeFile.MetadataReader.ElementType.Class:
				return this.IsTypeRow(token, position, MetadataValidator.DecodeCodedToken(blob, ref offset));
			case PeFile.MetadataReader.ElementType.Pointer:
				return this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, false);
			case PeFile.MetadataReader.ElementType.SzArray:
				return this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, true);
			case PeFile.MetadataReader.ElementType.Array:
				// The element type, the rank, then the sizes and the lower bounds, each list after
				// its count.
				bool array = this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, true);
				PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
				for (int list = 0; list < 2; list++)
				{
					for (int count = PeFile.MetadataReader.ReadCompressedInt(blob, ref offset); count > 0; count--)
					{
						PeFile.MetadataReader.ReadCompressedInt(blob, ref offset);
					}
				}
				return array;
			case PeFile.MetadataReader.ElementType.GenericInstance:
			case PeFile.MetadataReader.ElementType.FunctionPointer:
				// A generic type and its arguments, or a method signature: a calling convention,
				// the parameter count, the return type and the parameters.
				bool generic = element == PeFile.MetadataReader.ElementType.GenericInstance;
				if (generic && !this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, true))
				{
					return false;
				}
				offset += generic ? 0 : 1;
				for (int count = PeFile.MetadataReader.ReadCompressedInt(blob, ref offset) + (generic ? 0 : 1), index = 0; index < count; index++)
				{
					if (!this.ReadSignatureElement(token, position, blob, ref offset, ref sentinels, generic || index > 0))
					{
						return false;
					}
				}
				return true;
			}
			this.ReportError(ErrorTexts.BadElement, new object[] { token, position, element });
			return false;
		}

		private bool IsTypeRow(int token, int position, int type)
		{
			if (type == -1 || !this.IsValidToken(type))
			{
				this.ReportError(ErrorTexts.BadTypeToken, new object[] { token, position, type });
				return false;
			}
			return true;
		}

		private bool ValidateFieldSignature(FieldDefinition field)
		{
			if (PeFile.MetadataReader.GetCallingConvention(field.RawSignature()) != 6)
			{
				this.ReportError(ErrorTexts.NotFieldSignature, new object[] { field.MetadataToken() });
				return false;
			}
			return this.ValidateSignature(field);
		}

		/// <summary>
		/// An instance method's signature has the HasThis bit (0x20); a static method's has not.
		/// </summary>
		private bool ValidateMethodSignature(MethodEntity method)
		{
			byte[] blob = method.RawSignature();
			if (blob != null && blob.Length != 0 && ((blob[0] & 32) != 0) == method.IsStatic())
			{
				this.ReportError(ErrorTexts.HasThis, new object[] { method.MetadataToken() });
				return false;
			}
			return true;
		}

		/// <summary>
		/// The method's Param rows come in order of sequence, 0 being the return value, and no
		/// sequence is past the method's parameter count.
		/// </summary>
		private bool ValidateMethodParameters(MethodEntity method)
		{
			bool result = true;
			int start = 0;
			int end = 0;
			// The ParamList column has no name of its own, so it goes by its number.
			this.GetMemberListRange(this.GetTable(PeFile.MetadataReader.TableKind.MethodDef), PeFile.MetadataReader.GetRowIndex(method.MetadataToken()), "5", PeFile.MetadataReader.TableKind.ParamDef, ref start, ref end);
			PeFile.MetadataReader.MetadataTable table = this.GetTable(PeFile.MetadataReader.TableKind.ParamDef);
			int count = method.GetParameters() != null ? method.GetParameters().Length : 0;
			int previous = -1;
			for (int row = System.Math.Max(start, 0); row < end && row < table.RowCount(); row++)
			{
				int sequence = table.RowAt(row).GetCell(1).AsInt32();
				if (sequence > count || sequence <= previous)
				{
					this.ReportError(ErrorTexts.ParamSequence, new object[] { PeFile.MetadataReader.MakeToken(table.Kind(), row), sequence });
					result = false;
				}
				previous = sequence;
			}
			return result;
		}

		/// <summary>
		/// The class column names an existing row (a nil one the caller reports) and the signature
		/// reads.
		/// </summary>
		private bool ValidateMemberReference(ReferenceEntity reference, int row)
		{
			int parent = this.GetTable(PeFile.MetadataReader.TableKind.MemberRef).RowAt(row).GetCell(0).AsInt32();
			bool result = this.IsNilToken(parent) || this.IsValidToken(parent);
			if (!result)
			{
				this.ReportError(ErrorTexts.MemberRefParent, new object[] { reference.MetadataToken(), parent });
			}
			return this.ValidateSignature(reference) && result;
		}

		private bool IsValidCulture(string culture)
		{
			if (string.IsNullOrEmpty(culture))
			{
				return true;
			}
			try
			{
				System.Globalization.CultureInfo.GetCultureInfo(culture);
				return true;
			}
			catch (System.ArgumentException)
			{
				return false;
			}
		}

		private ushort ReadUInt16(byte[] value, int offset)
		{
			return value.Length < offset + 2 ? (ushort)0 : System.BitConverter.ToUInt16(value, offset);
		}

		/// <summary>
		/// A class constant is the null reference: four zero bytes.
		/// </summary>
		private bool IsInvalidClassConstant(byte[] data)
		{
			return data == null || data.Length != 4 || System.BitConverter.ToInt32(data, 0) != 0;
		}
	}
}
