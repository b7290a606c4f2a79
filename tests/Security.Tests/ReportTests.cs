using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using App;
using Diagnostics.Tasks;
using JalveVex.Collections;
using JalveVex.Info;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using Xunit;

namespace Security.Tests
{
	public class ReportTests
	{

		private static ViewNode Report(MainForm form, ReportTaskBase task, Guid uid)
		{
			form.RunTask(task);
			Control holder = (Control)((IUiInvoker)form).GetImplementation(task.GetName(), uid, typeof(Control), false);
			return holder != null ? (ViewNode)holder.Controls[0] : null;
		}

		private static string[] Texts(NodeCollection nodes)
		{
			return nodes.Cast<NodeBase>().Select(n => n.Text).ToArray();
		}

		[Fact]
		public void ReportsGroupInterfacesFlagTypesAndSumUpTheOpenAssemblies()
		{
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				var informer = new Informer();
				Assert.Empty(Report(form, new ProjectReportTask("p", form, informer, true), informer.GetProjectReportBrowserUid()).Rows.Items);
				form.OpenFiles(form.FilesToOpen);
				Assert.Null(Report(form, new GroupedValuesTask("g", form, informer), informer.GetGroupedValuesBrowserUid()));
				form.Browser.Selected = form.Browser.Rows.Items[0];

				ViewNode grouped = Report(form, new GroupedValuesTask("g", form, informer), informer.GetGroupedValuesBrowserUid());
				NodeBase widget = grouped.Rows.Items.Cast<NodeBase>().Single(n => n.Text == "Sample.IWidget");
				Assert.Equal(new[] { "Sample.Gadget", "Sample.Widget" }, Texts(widget.Items));
				Assert.Single(grouped.Rows.Items.Cast<NodeBase>().Single(n => n.Text == "System.IDisposable").Items);

				ViewNode flagged = Report(form, new FlaggedValuesTask("f", form, informer), informer.GetFlaggedValuesBrowserUid());
				Assert.DoesNotContain("Sample.IWidget", Texts(flagged.Rows.Items));
				NodeBase widgetType = flagged.Rows.Items.Cast<NodeBase>().Single(n => n.Text == "Sample.Widget");
				Assert.Equal(new object[] { "Sample.Widget", "AutoLayout, AnsiClass, Class, Public, BeforeFieldInit", "SampleRef.Shape" }, new[] { widgetType[0], widgetType[1], widgetType[2] });

				ViewNode project = Report(form, new ProjectReportTask("p", form, informer, true), informer.GetProjectReportBrowserUid());
				NodeBase sample = project.Rows.Items.Cast<NodeBase>().Single();
				Assert.Equal(new object[] { "Sample.dll", typeof(Sample.Widget).Assembly.GetTypes().Length + 1 }, new[] { sample[0], sample[1] });
			}
		}

		[Fact]
		public void XmlDocExportWritesEachTypeAndMemberIdAndRefusesAnInvalidPath()
		{
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.OpenFiles(form.FilesToOpen);
				var assembly = (App.Resources.BoxedValue)((BrowserNode)form.Browser.Rows.Items[0]).Item;
				var explorer = new JalveVex.Documenter.Browser.NRDocExplorer(assembly);
				string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(folder);
				form.RunTask(new XmlDocExport.XmlDocExportCommand("Sample", form, explorer, folder, Encoding.Unicode));

				string file = Path.Combine(folder, "Sample.xml");
				Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(file).Take(2));
				string[] ids = XDocument.Load(file).Descendants("member").Select(m => (string)m.Attribute("name")).ToArray();
				Assert.Equal(typeof(Sample.Widget).Assembly.GetTypes().Where(t => !t.FullName.Contains("<")).Select(t => "T:" + t.FullName.Replace('+', '.')).OrderBy(s => s), ids.Where(s => s.StartsWith("T:")).OrderBy(s => s));
				Assert.Subset(ids.ToHashSet(), new[] {
					"M:Sample.NoteAttribute.#ctor(System.String,System.Int32)", "P:Sample.NoteAttribute.Related", "F:Sample.Widget.Part.Tint",
					"E:Sample.Widget.OnChanged", "F:Sample.Box`1.Item", "P:Sample.Gadget.Sample#IWidget#Name",
					"M:Sample.Gadget.Sample#IWidget#Run(System.Int32)",
					"M:Sample.Gadget.Put``1(``0,System.Collections.Generic.List{``0},System.Int32[],System.Int32@)",
				}.ToHashSet());
				Assert.Contains("Sample successfully exported to " + folder, form.Messages.Text);

				string invalid = Path.Combine(folder, "missing", "Sample.xml");
				form.RunTask(new XmlDocExport.XmlDocExportCommand("Sample", form, explorer, invalid, Encoding.UTF8));
				Assert.Contains("Path: " + invalid + " is invalid.", form.Messages.Text);
				Assert.False(File.Exists(invalid));
			}
		}
	}
}
