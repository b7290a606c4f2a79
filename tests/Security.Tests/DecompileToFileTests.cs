using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using App;
using App.Resources;
using JalveVex.ILOMD;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using Xunit;

namespace Security.Tests
{
	/// <summary>Decompile to files from the main window: the files of each separation option, the types picked in the selector, the resources.</summary>
	public class DecompileToFileTests
	{

		private static byte[] SampleResource()
		{
			using (Stream stream = typeof(Sample.Widget).Assembly.GetManifestResourceStream("Sample.Strings.resources"))
			using (var copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				return copy.ToArray();
			}
		}

		/// <summary>Ticks the named types of the Sample namespace (a nested one as Outer+Nested) in the selector once it is open, then closes it with OK.</summary>
		private static System.Windows.Forms.Timer PickInSelector(string[] names)
		{
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				SelectionDialog dialog = Application.OpenForms.OfType<SelectionDialog>().FirstOrDefault(form => form.Visible);
				if (dialog == null)
					return;
				BrowserNode assembly = ((FlyGrid)dialog.Browser).Rows.Items.Cast<BrowserNode>().Single();
				assembly.Expanded = true;
				BrowserNode space = assembly.Items.OfType<BrowserNode>().Single(node => node.Text == "Sample");
				space.Expanded = true;
				foreach (string name in names)
				{
					BrowserNode type = space;
					foreach (string part in name.Split('+'))
					{
						type.Expanded = true;
						type = type.Items.OfType<BrowserNode>().Single(node => node.Item != null && node.Item.Name() == part);
					}
					type.Checked = true;
				}
				dialog.DialogResult = DialogResult.OK;
			};
			timer.Start();
			return timer;
		}

		[Theory]
		[InlineData(ClassesSeparationOptions.SeparatedByClass, LanguageType.CSharp, null, new[] { "Sample/NoteAttribute", "Sample/IWidget", "Sample/Color", "Sample/Point", "Sample/Changed", "Sample/Widget", "Sample/Box", "Sample/Gadget", "Sample.Extra/Helper" }, new[] { "Sample", "Sample.Extra" })]
		[InlineData(ClassesSeparationOptions.SeparatedByNameSpace, LanguageType.VB, null, new[] { "Sample", "Sample.Extra" }, new[] { "Sample", "Sample.Extra" })]
		[InlineData(ClassesSeparationOptions.SingleFile, LanguageType.CSharp, null, new[] { "Sample" }, new[] { "Sample", "Sample.Extra" })]
		[InlineData(ClassesSeparationOptions.SeparatedByClass, LanguageType.VB, new[] { "Widget", "Color" }, new[] { "Sample/Widget", "Sample/Color" }, new[] { "Sample" })]
		[InlineData(ClassesSeparationOptions.SeparatedByClass, LanguageType.CSharp, new[] { "Widget+Part" }, new[] { "Sample/Part" }, new[] { "Sample" })]
		public void TheAssemblyGoesToItsCodeFilesResourcesAssemblyInfoAndAProjectNamingThem(ClassesSeparationOptions separation, LanguageType language, string[] picked, string[] codeFiles, string[] namespaces)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string projectFolder = Path.Combine(folder, "Sample");
			string project = Path.Combine(projectFolder, "Sample" + (language == LanguageType.CSharp ? ".csproj" : ".vbproj"));
			string extension = DecompilerManager.GetExtension(language, true);
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.Show();
				form.OpenFiles(form.FilesToOpen);
				// The window's own plug-in, its options set here (the stored ones are shared with other runs).
				var manager = (DecompilerManager)typeof(MainForm).GetField("plugin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				manager.Options |= DecompilerOptions.DecompileToFile;
				manager.DecompileToFileOptions.DefaultDecompilationFolder = folder;
				manager.DecompileToFileOptions.ClassesSeparationOptions = separation;
				manager.DecompileToFileOptions.PromptForSelection = picked != null;
				manager.DecompileToFileOptions.PromptForFileName = false;
				form.Browser.Selected = form.Browser.Rows.Items.Cast<NodeBase>().Single();
				ToolStripMenuItem menu = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "&Decompiler");
				using (picked != null ? PickInSelector(picked) : null)
				{
					((ToolStripMenuItem)menu.DropDownItems[0]).DropDownItems[language == LanguageType.CSharp ? 1 : 2].PerformClick();
					Stopwatch wait = Stopwatch.StartNew();
					while (wait.Elapsed < TimeSpan.FromSeconds(40) && (!File.Exists(project) || form.UseWaitCursor))
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
				}
			}

			XElement[] items = XDocument.Load(project).Root.Descendants().Where(item => item.Attribute("Include") != null).ToArray();
			string[] compiled = items.Where(item => item.Name == "Compile").Select(item => (string)item.Attribute("Include")).ToArray();
			string assemblyInfo = compiled.Except(codeFiles.Select(name => name + extension)).Single();
			Assert.Equal(codeFiles.Select(name => name + extension).OrderBy(name => name), compiled.Except(new[] { assemblyInfo }).OrderBy(name => name));
			Assert.Contains("AssemblyTitleAttribute", File.ReadAllText(Path.Combine(projectFolder, assemblyInfo)));
			// each type within its own namespace, however many files they share
			string code = string.Concat(codeFiles.Select(name => File.ReadAllText(Path.Combine(projectFolder, name + extension))));
			Assert.Equal(namespaces, new[] { "Sample", "Sample.Extra" }.Where(name => Regex.IsMatch(code, "(namespace |" + StringTable.NamespaceKeywordText() + ")" + Regex.Escape(name) + @"(?!\.)")));
			string resource = (string)items.Single(item => item.Name == "EmbeddedResource").Attribute("Include");
			Assert.Equal(SampleResource(), File.ReadAllBytes(Path.Combine(projectFolder, resource)));
			Assert.Equal(new[] { "mscorlib", "SampleRef" }, items.Where(item => item.Name == "Reference").Select(item => (string)item.Attribute("Include")));
			Assert.Equal(compiled.Concat(new[] { resource, Path.GetFileName(project) }).OrderBy(name => name), Directory.GetFiles(projectFolder, "*", SearchOption.AllDirectories).Select(file => file.Substring(projectFolder.Length + 1)).OrderBy(name => name));
			Directory.Delete(folder, true);
		}

		[Fact]
		public void CompiledResourcesAreWrittenAsAnXmlResourceFileOfTheSameEntries()
		{
			string file = Path.GetTempFileName();
			FileWriter.WriteResources(file, new MemoryStream(SampleResource()));
			using (var reader = new ResXResourceReader(file))
				Assert.Equal(new[] { "Greeting=Hello" }, reader.Cast<DictionaryEntry>().Select(entry => entry.Key + "=" + entry.Value));
			File.Delete(file);
		}
	}
}
