namespace App.Resources {
    public class PropertyDefinition : MemberItem {
        internal PropertyDefinition(BoxedValue module, MetadataModule.MetadataTables.TableRow row, int index)
            : base(module, row, index) {
        }
        internal PropertyDefinition(BoxedValue module, MetadataType owner, MetadataModule.MetadataTables.TableRow row, int index)
            : base(module, owner, row, index) {
        }

        public override string Name()
        {
            return DiagnosticsHost.ByteFormat.ToText(Row.GetColumn(1).GetStringBytes());
        }

        public override string FullName() {
            string s = Name();
            this.Signature = ResolveOwner();
            if (this.Signature != null) {
                s += (string)StringTable.GetSeparator() + ((TableEntry)this.Signature).GetKind();
            }
			// Module display name always ends the full name, whatever the owner kind.
			s += (string)StringTable.GetSeparator() + this.Module().GetDisplayName();
            return s;
        }

        public override MetadataKind Kind() {
            return MetadataKind.Property;
        }

		[System.Runtime.CompilerServices.SpecialName]
		public override bool HasHiddenAccessor() {
			// A hidden declaring type hides the property even when every accessor is visible.
			if (BoxedValue.IsHidden(this.GetDeclaringType())) {
				return true;
			}
			ParameterItem[] charr = this.GetAccessors();
			for (int i = 0; i < charr.Length; i++) {
				if (BoxedValue.IsHidden(charr[i].Attributes())) {
					return true;
				}
			}
			return false;
		}

		public MetadataType GetDeclaringType() {
			// The declaring type is decoded from the property's signature blob in column 2.
			return Module2.DecodeSignatureType(this, Row.GetColumn(2).GetBlob());
		}

		public ParameterItem[] GetAccessors() {
			int cnt = 0;
			ParameterItem[] set = null;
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
				// A setter's last parameter is the assigned value, so it is dropped to leave only
				// the index parameters. If both accessors exist, the getter wins.
				cnt = set.Length - 1;
			}
			// With no getter or setter, cnt stays 0 and set stays null; copying zero elements
			// still produces an empty array here.
			ParameterItem[] stack = new ParameterItem[cnt];
			System.Array.Copy(set, stack, cnt);
			return stack;
		}

		public MethodSemanticsPair[] GetMethodSemantics() {
			MetadataModule.MetadataTables.MetadataTable tbl = Module2.GetModule().GetTables().GetTable(MetadataModule.MetadataTables.TableKind.MethodSemantics);
			System.Collections.ArrayList mini = new System.Collections.ArrayList();
			for (int i = 0; i < tbl.GetRowCount(); i++) {
				MetadataModule.MetadataTables.TableRow tbl_entr = tbl.GetRow(i);
				// Scans the whole MethodSemantics table, so each call costs one pass over every
				// row. Callers that test several accessors repeat the scan.
				if (tbl_entr.GetColumn(2).GetIndex() == this.GetRowIndex()) {
					int mi = tbl_entr.GetColumn(1).GetIndex();
					MetadataModule.MetadataTables.TableRow meth = Module2.GetModule().GetTables().FindRow(mi);
					// Column 0 holds the semantics flags, which are cast directly to
					// PermissionFlags.
					PermissionFlags ms = (PermissionFlags)tbl_entr.GetColumn(0).GetIndex();
					mini.Add(new MethodSemanticsPair(new MethodEntity(this.Module2, this.ResolveOwner(), meth, mi), ms));
				}
			}
			return (MethodSemanticsPair[])mini.ToArray(typeof(MethodSemanticsPair));
		}

		public override MetadataType GetOwnerType()
		{
			// Signature caches the owner; the PropertyMap lookup runs only when it is still unset.
			if (this.Signature == null) {
				if (Module2.GetModule().GetTables().FindRow(this.GetRowIndex()) == null) {
					throw new MetadataModule.MetadataException(string.Format(MetadataModule.Messages.RowNotFound, MetadataModule.MetadataTables.FormatIndex(this.GetRowIndex())));
				}
				MetadataModule.MetadataTables.MetadataTable tbl = Module2.GetModule().GetTables().GetTable(MetadataModule.MetadataTables.TableKind.PropertyMap);
				int i = 0;
				int p = -1;
				// PropertyMap rows are assumed sorted by their first property index. The owner is
				// the last row whose start is not past this property. For example, starts 1, 4, 9
				// with property 5 stop at i = 2, so h = 1.
				for (i = 0; i < tbl.GetRowCount(); i++) {
					p = tbl.GetRow(i).GetColumn(1).GetIndex();
					if (p > this.GetRowIndex()) {
						break;
					}
				}
				int h = -1;
				if (p > this.GetRowIndex()) {
					h = i - 1;
				}
				else {
					// No start was past this property, so it belongs to the last map row. If the
					// table is empty, GetRow(-1) is reached here.
					h = tbl.GetRowCount() - 1;
				}
				int m = tbl.GetRow(h).GetColumn(0).GetIndex();
				this.Signature = (MetadataType)Module2.GetTypeDefinition(m);
				return this.Signature;
			}
			else {
				return this.Signature;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Reflection.PropertyAttributes GetPropertyAttributes() {
			return (System.Reflection.PropertyAttributes)this.Row.GetColumn(0).GetFlags();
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

		[System.Runtime.CompilerServices.SpecialName]
		public bool HasFlaggedAccessor()
		{
			MethodSemanticsPair[] charr = this.GetMethodSemantics();
			for (int i = 0; i < charr.Length; i++) {
				// Returns true as soon as any associated method is static.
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
			if ((this.GetPropertyAttributes() & System.Reflection.PropertyAttributes.HasDefault) != 0) {
				return Module2.GetConstantValue(this);
			}
			else {
				return null;
			}
		}
    }
}
