/*
 * Unpacks the incoming value into a starting value and a list of assembly references, then fills a
 * docked assembly browser from that list. Each focus change in the browser recomputes the editor's
 * value from the selected node.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
    public partial class MemberEditorForm : NST.AsmBrowser.Design.AssemblyAwareEditingForm
    {
        public MemberEditorForm()
        {
        }
        public override void SetValue(object value, IWindowsFormsEditorService edService)
        {
            base.SetValue(value, edService);
            // The value must be an object array holding the edited value at index 0 and a string
            // array of assembly references, possibly null, at index 1; other shapes fail these
            // casts.
            object[] val = (object[])base.GetValue();
            string[] refs = (string[])val[1];
            base.SetValueInternal(val[0]);            
            refNames = refs;
            browser = new AssemblyBrowser();
            if (refs != null)
                foreach (string s in refs)
                    browser.AddAssembly(s);
            // An empty browser gets a placeholder node.
            if (browser.Rows.Items.Count == 0)
                browser.Rows.Items.Add(new NoAssemblyNode(browser));
            browser.Dock = DockStyle.Fill;
            browser.BorderStyle = BorderStyle.None;
            browser.NodeFocusChange += new NodeHandler(browser_NodeFocusChange);
            this.Controls.Add(browser);
        }

        void browser_NodeFocusChange(object sender, NodeBase e)
        {
            base.EditorValue = GetEditorValue();
        }

        private object GetEditorValue()
        {
            BrowserNode s = browser.Selected as BrowserNode;
            // Only field, method, constructor, property, event and type nodes yield a result, as a
            // pair of serializable name and assembly name.
            if (s != null && (s is FieldNode || s is MethodNode || s is ConstructorNode || s is PropertyNode || s is EventNode || s is TypeNode))
                return new string[] { s.SerializableName, s.AssemblyName };
            return base.GetValue();
        }
    }

}
