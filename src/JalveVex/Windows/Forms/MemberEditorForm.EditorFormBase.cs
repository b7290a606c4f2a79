namespace JalveVex.Windows.Forms {
	/// <summary>Editor form hosting the <see cref="T:JalveVex.Windows.Forms.AssemblyBrowser"></see> grid.</summary>
	/// <remarks>
	///   <para>This editor can be used for selecting members in the <see cref="T:JalveVex.ILOMD.Options.ObjectMemberDescriptor"></see>s that serialize selected members of arbitrary objects.</para>
	/// </remarks>
	public partial class MemberEditorForm : Editors.EditorFormBase {
		/// <summary>Constructs a new instance.</summary>
		public MemberEditorForm() : base() {
		}

		/// <summary>Called when the <see cref="T:System.Drawing.Design.UITypeEditor"></see> is actually used to allow a client to display its UI state.</summary>
		/// <param name="value">Current object being edited.</param>
		/// <param name="editorService">Editor service context object.</param>
		public override void StartEdit(object value, System.Windows.Forms.Design.IWindowsFormsEditorService editorService) {
			base.StartEdit(value, editorService);
			// The edited value must be an object array: element 0 is the edited object and element
			// 1 is the array of assembly names, which may be null.
			object[] args = (object[]) GetValue();
			string[] am = (string[]) args[1];
			SetEditedObject(args[0]);
			assemblies = am;
			browser = new AssemblyBrowser();
			if (am != null) {
				foreach(string z in am) browser.AddAssembly(z);
			}
			// A placeholder row is added when no assembly produced a row, so the grid is never
			// empty.
			if (browser.Rows.Items.Count == 0) browser.Rows.Items.Add(new NoAssemblyNode(browser));
			browser.Dock = System.Windows.Forms.DockStyle.Fill;
			browser.BorderStyle = System.Windows.Forms.BorderStyle.None;
			browser.NodeFocusChange += NodeFocusChanged;
			Controls.Add(browser);
		}
		private void NodeFocusChanged(object a, JalveVex.Windows.Forms.Data.NodeBase e) {
			Value = GetSelectedMember();
		}
		private object GetSelectedMember() {
			BrowserNode node = browser.Selected as BrowserNode;
			if (node != null) {
				// Only type and member nodes yield a new name and assembly pair.
				if (node is FieldNode || node is MethodNode || node is ConstructorNode || node is PropertyNode || node is EventNode || node is TypeNode) return new string[] {node.SerializableName, node.AssemblyName};
			}
			// Any other selection keeps the current value.
			return GetValue();
		}
	}
}
