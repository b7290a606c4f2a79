using System.Collections;
using System.IO;
using System.Linq;
using App;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using Xunit;

namespace Security.Tests
{
	public class AssemblyBrowserTests
	{

		private static T Child<T>(NodeBase node, string name) where T : BrowserNode
		{
			node.Expanded = true;
			return node.Items.OfType<T>().Single(n => n.Item != null ? n.Item.Name() == name : n.Text == name);
		}

		private static BrowserNode Child(NodeBase node, string name)
		{
			return Child<BrowserNode>(node, name);
		}

		[Fact]
		public void TheStartOpensTheNamedAssemblyAsAssemblyNamespacesTypesAndMembers()
		{
			string notAssembly = Path.GetTempFileName();
			File.WriteAllText(notAssembly, "not an assembly");
			using (var form = new MainForm(new[] { PeFileTests.SamplePath, notAssembly }))
			{
				form.OpenFiles(form.FilesToOpen);
				BrowserNode assembly = (BrowserNode)form.Browser.Rows.Items.Cast<NodeBase>().Single();
				Assert.Contains(notAssembly, form.Messages.Text);

				assembly.Expanded = true;
				Assert.Equal(new[] { "-", "Sample", "Sample.Extra" }, assembly.Items.Cast<NodeBase>().Select(n => n.Text));
				BrowserNode widget = Child(Child(assembly, "Sample"), "Widget");
				Assert.IsType<TypeNode>(widget);
				Child<TypeNode>(widget, "Part");
				Child<FieldNode>(widget, "total");
				Child<MethodNode>(widget, "Run");
				Child<ConstructorNode>(widget, ".ctor");
				Child<PropertyNode>(widget, "Name");
				Child<EventNode>(widget, "OnChanged");
				Assert.Equal(assembly.Item.AssemblyName(), Child(widget, "Run").AssemblyName);

				form.Browser.Selected = widget;
				Assert.Same(widget.Item, form.GetSelectedItem());
			}
		}

		[Fact]
		public void SelectionDialogReportsTickedTypesOnceUnderTheirOuterType()
		{
			using (var dialog = new SelectionDialog())
			{
				var browser = new AssemblyBrowser();
				dialog.Browser = browser;
				BrowserNode assembly = browser.AddAssembly(PeFileTests.SamplePath);
				BrowserNode widget = Child(Child(assembly, "Sample"), "Widget");
				BrowserNode helper = Child(Child(assembly, "Sample.Extra"), "Helper");
				widget.Checked = true;
				helper.Checked = true;
				Assert.True(Child(widget, "Part").Checked);

				Hashtable types = dialog.GetCheckedTypes();
				Assert.Equal(2, types.Count);
				Hashtable widgetMembers = (Hashtable)types[((MemberDescriptor)widget.ConnectedTo).DeclaringType.AssemblyQualifiedName];
				Assert.Equal(new object[] { "" }, widgetMembers.Keys.Cast<object>().ToArray());
				Assert.Single((ArrayList)widgetMembers[""]);

				widget.Checked = false;
				Assert.False(Child(widget, "Part").Checked);
				Assert.Single(dialog.GetCheckedTypes());
			}
		}
	}
}
