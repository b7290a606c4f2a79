using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App;
using JalveVex.ILOMD;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
	/// <summary>The decompiler plug-in in the main window: its menu, its options, its settings, a decompiled document.</summary>
	public class DecompilerManagerTests : IDisposable
	{

		// The settings live in the user's registry; each test starts and ends without them.
		public DecompilerManagerTests()
		{
			Registry.CurrentUser.DeleteSubKeyTree(SettingsStore.RootKey, false);
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(SettingsStore.RootKey, false);
		}

		private static ToolStripItemCollection DecompilerMenu(MainForm form)
		{
			return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "&Decompiler").DropDownItems;
		}

		private static ToolStripMenuItem Option(MainForm form, DecompilerOptions option)
		{
			return DecompilerMenu(form).OfType<ToolStripMenuItem>().Single(item => item.CheckOnClick && item.ToolTipText == option.ToString());
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T ?? Find<T>(control);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void TheMenuHoldsTheLanguagesInIlFirstTheVisualMenuNamingTheOptionsAndConfigure()
		{
			using (var form = new MainForm(new string[0]))
			{
				ToolStripItemCollection items = DecompilerMenu(form);
				ToolStripMenuItem decompile = (ToolStripMenuItem)items[0];
				Assert.Same(ImageCache.Get(ImageResources.IlIcon()), decompile.Image);
				Assert.Equal(new[] { ImageResources.IlIcon(), ImageResources.CSharpIcon(), ImageResources.VbIcon() }.Select(ImageCache.Get), decompile.DropDownItems.Cast<ToolStripItem>().Select(item => item.Image));
				Assert.Equal(3, ((ToolStripMenuItem)items[1]).DropDownItems.Count);
				Assert.Equal(new[] { "OptimizeCode", "DecompileNestedClasses", "Regioning", "OutputStatistics", "ExtractVariablesFromPDB", "DecompileToFile" }, items.OfType<ToolStripMenuItem>().Where(item => item.CheckOnClick).Select(item => item.ToolTipText));
				Assert.Equal(new[] { "OptimizeCode", "DecompileNestedClasses" }, items.OfType<ToolStripMenuItem>().Where(item => item.Checked).Select(item => item.ToolTipText));
				Assert.Equal(2, items.OfType<ToolStripSeparator>().Count());
				Assert.Equal("&Configure...", items[items.Count - 1].Text);
				Assert.Equal(3, ((ToolStripMenuItem)form.Controls.OfType<ToolStrip>().Single(bar => !(bar is MenuStrip) && !(bar is StatusStrip)).Items[0]).DropDownItems.Count);
			}
		}

		[Fact]
		public void AnOptionToggledFromTheMenuIsSetOnceAndStillSetAfterARestart()
		{
			using (var form = new MainForm(new string[0]))
				Option(form, DecompilerOptions.Regioning).PerformClick();
			Assert.Equal(DecompilerOptions.OptimizeCode | DecompilerOptions.DecompileNestedClasses | DecompilerOptions.Regioning, new DecompilerManager().Options);
			using (var form = new MainForm(new string[0]))
			{
				Assert.True(Option(form, DecompilerOptions.Regioning).Checked);
				Option(form, DecompilerOptions.Regioning).PerformClick();
				Option(form, DecompilerOptions.OptimizeCode).PerformClick();
				Assert.False(Option(form, DecompilerOptions.Regioning).Checked);
			}
			Assert.Equal(DecompilerOptions.DecompileNestedClasses, new DecompilerManager().Options);
		}

		[Fact]
		public void SettingsAndNamingConventionsComeBackAsStored()
		{
			var manager = new DecompilerManager();
			manager.DefaultLanguage = LanguageType.Delphi;
			manager.HotKey = Shortcut.F7;
			manager.DecompileToFileOptions.ClassesSeparationOptions = ClassesSeparationOptions.SingleFile;
			manager.DecompileToFileOptions.DefaultDecompilationFolder = "out";
			manager.RefreshToolbar();
			NamingConventions conventions = NamingConventions.CreateDefault();
			conventions.LocalVariablePrefix = "loc";
			Assert.True(conventions.IsModified());
			conventions.Save();

			var again = new DecompilerManager();
			Assert.Equal(LanguageType.Delphi, again.DefaultLanguage);
			Assert.Equal(Shortcut.F7, again.HotKey);
			Assert.Equal(ClassesSeparationOptions.SingleFile, again.DecompileToFileOptions.ClassesSeparationOptions);
			Assert.Equal("out", again.DecompileToFileOptions.DefaultDecompilationFolder);
			Assert.Equal("loc", again.Conventions.LocalVariablePrefix);
			Assert.False(again.Conventions.IsModified());
		}

		[Fact]
		public void DecompileInCSharpOpensADocumentWithTheMethodNamedByTheConventions()
		{
			NamingConventions conventions = NamingConventions.CreateDefault();
			conventions.LocalVariablePrefix = "loc";
			conventions.Save();
			using (var form = new MainForm(new[] { PeFileTests.SamplePath }))
			{
				form.Show();
				form.OpenFiles(form.FilesToOpen);
				BrowserNode node = (BrowserNode)form.Browser.Rows.Items.Cast<NodeBase>().Single();
				foreach (string name in new[] { "Sample", "Widget", "Run" })
				{
					node.Expanded = true;
					node = node.Items.OfType<BrowserNode>().Single(child => child.Item != null ? child.Item.Name() == name : child.Text == name);
				}
				form.Browser.Selected = node;

				((ToolStripMenuItem)DecompilerMenu(form)[0]).DropDownItems[1].PerformClick();
				TabControl documents = Find<TabControl>(form);
				Stopwatch wait = Stopwatch.StartNew();
				while (wait.Elapsed < TimeSpan.FromSeconds(30) && (documents.TabPages.Count == 0 || !documents.TabPages[0].Controls[0].Text.Contains("loc0")))
				{
					Application.DoEvents();
					Thread.Sleep(20);
				}
				Assert.Equal("Run" + JalveVex.ILOMD.DecompilerManager.GetExtension(JalveVex.ILOMD.LanguageType.CSharp, true), documents.TabPages[0].Text);
				SyntaxDocument document = (SyntaxDocument)documents.TabPages[0].Controls[0];
				Assert.True(document.ReadOnly);
				Assert.Contains("loc0", document.Text);
			}
		}
	}
}
