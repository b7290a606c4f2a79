/*
 * Wraps Property table rows and links each property to its accessor methods and its owning type by
 * scanning other metadata tables. GetMethodSemantics walks the whole MethodSemantics table on
 * every call. HasGetter, HasSetter, HasPublicAccessor, HasFlaggedAccessor and GetAccessors all
 * start from its result. GetOwnerType searches the PropertyMap table and caches the owning type in
 * the inherited Signature member, which FullName and each new accessor MethodEntity use.
 */
namespace App.Resources {
    public partial class PropertyDefinition : MemberItem {
        internal PropertyDefinition(BoxedValue module, PeFile.MetadataReader.TableRow row, int index)
            : base(module, row, index) {
        }
        internal PropertyDefinition(BoxedValue module, MetadataType owner, PeFile.MetadataReader.TableRow row, int index)
            : base(module, owner, row, index) {
        }

        public override string Name()
        {
            return DiagnosticsHost.ByteFormat.CleanName(Row.GetCell(1).AsString());
        }

        /// <summary>
        /// Appends the owner's Kind (not its name) when an owner is found, then always appends the
        /// module's display text; a missing property row makes GetOwnerType throw.
        /// </summary>
        public override string FullName() {
            string s = Name();
            this.Signature = GetOwnerType();
            if (this.Signature != null) {
                s += (string)StringTable.GetSeparator() + ((TableEntry)this.Signature).Kind();
            }
			s += (string)StringTable.GetSeparator() + this.Module().GetDisplayText();
            return s;
        }

        public override MetadataKind Kind() {
            return MetadataKind.Property;
        }

		[System.Runtime.CompilerServices.SpecialName]
		public override bool HasHiddenAccessor() {
			// A hidden type in the property's signature hides it: its own type (which
			// GetDeclaringType decodes from the signature), then its index parameters' types.
			if (BoxedValue.IsHidden(this.GetDeclaringType())) {
				return true;
			}
			ParameterItem[] charr = this.GetAccessors();
			for (int i = 0; i < charr.Length; i++) {
				if (BoxedValue.IsHidden(charr[i].ParameterType())) {
					return true;
				}
			}
			return false;
		}

		public MetadataType GetDeclaringType() {
			return Module2.DecodeSignatureBytes(this, Row.GetCell(2).AsBlob());
		}

		/// <summary>
		/// Takes the index parameters from the getter's full parameter list, or, when there is no
		/// getter, from the setter's list minus its last entry. A setter with the parameters
		/// (index, value) therefore gives one parameter. If several rows name getters, the last one
		/// seen wins.
		/// </summary>
		public ParameterItem[] GetAccessors() {
			int cnt = 0;
			ParameterItem[] set = new ParameterItem[0];
			MethodEntity getM = null;
			MethodEntity setM = null;
			foreach (MethodSemanticsPair the in this.GetMethodSemantics()) {
				if (the.Semantics == PermissionFlags.Getter) {
					getM = the.Method;
				}
				else if (the.Semantics == PermissionFlags.Setter) {
					setM = the.Method;
				}
			}
			if (getM != null) {
				set = getM.GetParameters();
				cnt = set.Length;
			}
			else if (setM != null) {
				set = setM.GetParameters();
				cnt = set.Length - 1;
			}
			// With no getter or setter, cnt stays 0 and set stays empty, so an empty array is
			// returned.
			ParameterItem[] stack = new ParameterItem[cnt];
			System.Array.Copy(set, stack, cnt);
			return stack;
		}

		/// <summary>
		/// Matches column 2 of each MethodSemantics row against this property's token. For each
		/// match it builds a new MethodEntity from the method row in column 1 and pairs it with the
		/// semantics flags in column 0. Nothing is cached, so every caller pays for a full table
		/// scan and gets fresh objects.
		/// </summary>
		public MethodSemanticsPair[] GetMethodSemantics() {
			PeFile.MetadataReader.MetadataTable tbl = Module2.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.MethodSemantics);
			System.Collections.ArrayList mini = new System.Collections.ArrayList();
			for (int i = 0; i < tbl.RowCount(); i++) {
				PeFile.MetadataReader.TableRow tbl_entr = tbl.RowAt(i);
				if (tbl_entr.GetCell(2).AsInt32() == this.MetadataToken()) {
					int mi = tbl_entr.GetCell(1).AsInt32();
					PeFile.MetadataReader.TableRow meth = Module2.MetadataReader().Metadata().GetRow(mi);
					PermissionFlags ms = (PermissionFlags)tbl_entr.GetCell(0).AsInt32();
					mini.Add(new MethodSemanticsPair(new MethodEntity(this.Module2, this.GetOwnerType(), meth, mi), ms));
				}
			}
			return (MethodSemanticsPair[])mini.ToArray(typeof(MethodSemanticsPair));
		}

		public override MetadataType GetOwnerType()
		{
			if (this.Signature == null) {
				// Throws BadImageException when the property's own row is missing, before any
				// PropertyMap search takes place.
				if (Module2.MetadataReader().Metadata().GetRow(this.MetadataToken()) == null) {
					throw new PeFile.BadImageException(string.Format(PeFile.ErrorMessages.MissingRow, PeFile.MetadataReader.FormatToken(this.MetadataToken())));
				}
				PeFile.MetadataReader.MetadataTable tbl = Module2.MetadataReader().Metadata().GetTable(PeFile.MetadataReader.TableKind.PropertyMap);
				int i = 0;
				int p = -1;
				// Finds the first PropertyMap row whose list start in column 1 is past this
				// property's token and takes the row before it; if no row is past the token, the
				// last row owns the property. For example, list starts 1, 4 and 9 with token 5
				// stop at the third row, so row index 1 supplies the parent type from column 0.
				for (i = 0; i < tbl.RowCount(); i++) {
					p = tbl.RowAt(i).GetCell(1).AsInt32();
					if (p > this.MetadataToken()) {
						break;
					}
				}
				int h = -1;
				if (p > this.MetadataToken()) {
					h = i - 1;
				}
				else {
					h = tbl.RowCount() - 1;
				}
				int m = tbl.RowAt(h).GetCell(0).AsInt32();
				this.Signature = (MetadataType)Module2.GetTypeDefinition(m, false);
				return this.Signature;
			}
			else {
				return this.Signature;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Reflection.PropertyAttributes GetPropertyAttributes() {
			return (System.Reflection.PropertyAttributes)this.Row.GetCell(0).AsInt32();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool HasPublicAccessor() {
			MethodSemanticsPair[] charr = this.GetMethodSemantics();
			for (int i = 0; i < charr.Length; i++) {
				if (charr[i].Method.IsPublic()) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when any linked accessor method is static.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool HasFlaggedAccessor()
		{
			MethodSemanticsPair[] charr = this.GetMethodSemantics();
			for (int i = 0; i < charr.Length; i++) {
				if (charr[i].Method.IsStatic()) {
					return true;
				}
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsSpecialName()
		{
			return (GetPropertyAttributes() & System.Reflection.PropertyAttributes.SpecialName) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool HasGetter()
		{
			MethodSemanticsPair[] mode = this.GetMethodSemantics();
			for (int i = 0; i < mode.Length; i++) {
				if (mode[i].Semantics == PermissionFlags.Getter) {
					return true;
				}
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool HasSetter()
		{
			MethodSemanticsPair[] mode = this.GetMethodSemantics();
			for (int i = 0; i < mode.Length; i++) {
				if (mode[i].Semantics == PermissionFlags.Setter) {
					return true;
				}
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public object GetConstant()
		{
			// Looks up a constant only for properties flagged HasDefault; otherwise returns null.
			if ((this.GetPropertyAttributes() & System.Reflection.PropertyAttributes.HasDefault) != 0) {
				return Module2.GetConstantValue(this);
			}
			else {
				return null;
			}
		}
    }
}
