using System;
using System.Collections;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using TD.SandBar;
using QWhale.Editor;
using QWhale.Syntax;
using QWhale.Syntax.Lexer;
using QWhale.Syntax.Schemes;
using QWhale.Syntax.Parsers;
using App.Resources;
using CodeModel;
using Core;
using Diagramming;
using Dialogs;
using NodeBase = JalveVex.ILOMD.ProgressTask;

namespace JalveVex.ILOMD
{
	internal partial class DecompilerManager : DecompilerBase, IPluginConfigurable
	{
		/// <summary>
		/// Set by SetServiceProvider. Nearly every handler and work method reads services from it,
		/// so SetServiceProvider must be called before any menu action or file view runs.
		/// </summary>
		private IServiceProvider serviceProvider;
		/// <summary>
		/// The static format and caption strings below are filled once by the static constructor.
		/// startFormatWithTime is formatted with a file name and a time; startFormat is formatted
		/// with a file name only; parseDoneFormat, generateStartFormat and finishedFormat are each
		/// formatted with a time only.
		/// </summary>
		private static string pluginName;
		private static string finishedFormat;
		private static string generateStartFormat;
		private static string parseDoneFormat;
		private static string startFormatWithTime;
		private static string startFormat;
		private static string savePromptTitle;
		/// <summary>
		/// The syntax document that menus treat as active. Writing CurrentDocument with a different
		/// value triggers a menu refresh.
		/// </summary>
		private JalveVex.Windows.Forms.SyntaxDocument currentDocument;
		/// <summary>
		/// Rebuilt on every GetMenuItems call, so they always refer to the most recently built menu
		/// tree.
		/// </summary>
		private DecompilerMenuItem syntaxToggleItem;
		private DecompilerMenuItem[] sourceMenuItems;
		private DecompilerMenuItem[] visualMenuItems;
		private static string ilMenuTitle;
		/// <summary>
		/// Remembers the last document whose focus already synced the browser selection, so
		/// repeated focus events on the same document do not reselect the node each time.
		/// </summary>
		private JalveVex.Windows.Forms.SyntaxDocument lastFocusedDocument;
		private static string progressText;
		private Hashtable writtenFilesByAssembly;
		/// <summary>
		/// Static cache shared by all instances. It maps a LanguageType to the XML scheme text
		/// built by ReadLexical.
		/// </summary>
		private static Hashtable schemeCache;
		private LanguageType currentLanguage;
		private LanguageType pendingLanguage;
		private static string configureTitleFormat;
		/// <summary>
		/// Created lazily by Conventions. ShowNamingConventions resets it to null on cancel, so the
		/// next read creates a fresh default instance.
		/// </summary>
		private NamingConventions namingConventions;
		private DecompilerOptions options;
		private ThreadPriority decompilationPriority;
		/// <summary>
		/// Created once in the constructor and never replaced. The property only has a getter and
		/// is serialized by content, so stored settings fill this same instance.
		/// </summary>
		private DecompileToFileOptions decompileToFileOptions;
		private Shortcut hotKey;
		private LanguageType defaultLanguage;
		private LanguageType visualDecompilerLanguage;

		/// <summary>
		/// The order matters here. Field defaults are assigned first, then EnsureRegistered lets
		/// stored settings overwrite them, then currentLanguage is derived from whatever
		/// DefaultLanguage ended up as.
		/// </summary>
		public DecompilerManager() 
		{
			currentLanguage = LanguageType.IL;
			pendingLanguage = LanguageType.IL;
			options = DecompilerOptions.OptimizeCode | DecompilerOptions.DecompileNestedClasses;
			decompilationPriority = ThreadPriority.Normal;
			decompileToFileOptions = new DecompileToFileOptions();
			hotKey = Shortcut.F6;
			visualDecompilerLanguage = LanguageType.CSharp;
			EnsureRegistered();
			// Loading DefaultLanguage through its setter also writes currentLanguage, which can
			// leave it as None. This line maps None to IL, so a stored None or a missing value
			// gives an IL default action.
			currentLanguage = this.DefaultLanguage != LanguageType.None ? this.DefaultLanguage : LanguageType.IL;
		}

		/// <summary>
		/// Fixed plugin version number, always 1.
		/// </summary>
		public int Version
		{
			get
			{
				return 1;
			}
		}

		public Guid PluginId
		{
			get
			{
				return PluginIds.Decompiler;
			}
		}

		public string PluginName
		{
			get
			{
				return pluginName;
			}
		}

		/// <summary>
		/// Stores the host's provider. The same provider is also handed to syntax documents created
		/// in OpenFileView and to ApplySyntaxScheme.
		/// </summary>
		public void SetServiceProvider(IServiceProvider provider)
		{
			this.serviceProvider = provider;
		}

		private DecompilerMenuItem[] GetOptionsSubMenu() 
		{
			Array vals = Enum.GetValues(typeof(DecompilerOptions));
			ArrayList subMenu = new ArrayList();
			for (int i = 0; i < vals.Length; i++) 
			{
				// Casting to int filters out the zero member. Any combined member defined in the
				// enum would still get its own item.
				if (((int)vals.GetValue(i)) != 0) 
				{
					DecompilerOptions val = (DecompilerOptions)vals.GetValue(i);
					string name = Enum.GetName(typeof(DecompilerOptions), val);
					DecompilerMenuItem subMenuItem = new DecompilerMenuItem(this, name, MenuType.Item, OptionNames.GetText(val), new EventHandler(this.ToggleOption));
					subMenuItem.CheckOnClick = true;
					subMenuItem.Checked = (this.Options & val) != 0;
					subMenu.Add(subMenuItem);
				}
			}
			return (DecompilerMenuItem[])subMenu.ToArray(typeof(DecompilerMenuItem));
		}

		/// <summary>
		/// The setter only notifies when the reference actually changes, so assigning the same
		/// document again does not refresh the menus.
		/// </summary>
		internal JalveVex.Windows.Forms.SyntaxDocument CurrentDocument
		{
			get
			{
				return this.currentDocument;
			}
			set
			{
				if (this.currentDocument != value)
				{
					this.currentDocument = value;
					this.OnSyncSyntaxDocChanged();
				}
			}
		}

		/// <summary>
		/// Menus are refreshed only when an IMenuRefresher service is registered. Otherwise the
		/// change of CurrentDocument is silent.
		/// </summary>
		private void OnSyncSyntaxDocChanged()
		{
			IMenuRefresher menuRefresher = serviceProvider.GetService(typeof(IMenuRefresher)) as IMenuRefresher;
			if (menuRefresher != null)
			{
				menuRefresher.RefreshMenus();
			}
		}

		/// <summary>
		/// Returns, in this order: the split button with IL, C# and VB source items; the visual
		/// item with the same three languages; the naming conventions item; a separator; the option
		/// toggles; and the separator again. The visual and source item arrays are also kept in
		/// fields.
		/// </summary>
		public DecompilerMenuItem[] GetMenuItems() 
		{
			sourceMenuItems =
				new DecompilerMenuItem[]
				{
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.IL), MenuType.Button, GetLanguageIcon(LanguageType.IL), new EventHandler(DecompileAsIl)),
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.CSharp), MenuType.Button, GetLanguageIcon(LanguageType.CSharp), new EventHandler(OnCSharpDecompile)),
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.VB), MenuType.Button, GetLanguageIcon(LanguageType.VB), new EventHandler(OnVbDecompile))
				};
			DecompilerMenuItem mi = new DecompilerMenuItem(this, ilMenuTitle, MenuType.Button, GetLanguageIcon(currentLanguage), sourceMenuItems, new EventHandler(DecompileInCurrentLanguage));
			Image img = ImageCache.Get(ImageResources.VisualIcon());
			visualMenuItems =
				new DecompilerMenuItem[]
				{
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.IL), MenuType.Button, img, new EventHandler(OnIlSelected)),
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.CSharp), MenuType.Button, img, new EventHandler(OnCSharpSelected)),
					new DecompilerMenuItem(this, StringTable.SegmentAt1778Len2() + GetLanguageName(LanguageType.VB), MenuType.Button, img, new EventHandler(OnVbSelected))
				};
			syntaxToggleItem = new DecompilerMenuItem(this, StringTable.SegmentAt8468Len36(), MenuType.Item, img, visualMenuItems, new EventHandler(this.DecompileSelected));
			DecompilerMenuItem mni = new DecompilerMenuItem(this, StringTable.SegmentAt7876Len38(), MenuType.Item, ImageCache.Get(ImageResources.NamingIcon()), new EventHandler(ShowNamingConventions));
			// A separator is a plain item with no image and no handler. The same instance is
			// appended twice to the list.
			DecompilerMenuItem separator = new DecompilerMenuItem(this, StringTable.SegmentAt1560Len2(), MenuType.Item, (Image)null, (EventHandler)null);
			ArrayList items = new ArrayList();
			items.AddRange(new object[] { mi, syntaxToggleItem, mni, separator });
			items.AddRange(this.GetOptionsSubMenu());
			items.Add(separator);
			return items.ToArray(typeof(DecompilerMenuItem)) as DecompilerMenuItem[];
		}

		/// <summary>
		/// Maps a language to a cached bitmap. Any value without a case, including None, gets the
		/// unknown icon.
		/// </summary>
		internal Bitmap GetLanguageIcon(LanguageType t) 
		{
			switch (t) 
			{
				case LanguageType.VB :
					return (Bitmap)ImageCache.Get(ImageResources.VbIcon());
				case LanguageType.CSharp :
					return (Bitmap)ImageCache.Get(ImageResources.CSharpIcon());
				case LanguageType.MCPP :
					return (Bitmap)ImageCache.Get(ImageResources.McppIcon());
				case LanguageType.IL :
					return (Bitmap)ImageCache.Get(ImageResources.IlIcon());
				case LanguageType.Delphi :
					return (Bitmap)ImageCache.Get(ImageResources.DelphiIcon());
				default :
					return (Bitmap)ImageCache.Get(ImageResources.UnknownIcon());
			}
		}

		/// <summary>
		/// Returns the language's file extension, with a leading separator segment prepended when
		/// dot is true. None and any unlisted value fall back to the default segment. GetFileImage
		/// and OpenFileView compare the dot form against Path.GetExtension output, so the dot form
		/// must match exactly.
		/// </summary>
		internal static string GetExtension(LanguageType t, bool dot)
		{
			string str = StringTable.SegmentAt7228Len6();
			switch (t) 
			{
				case LanguageType.VB :
					str = StringTable.SegmentAt6586Len4();
					break;
				case LanguageType.CSharp :
					str = StringTable.SegmentAt7050Len4();
					break;
				case LanguageType.MCPP :
					str = StringTable.SegmentAt6842Len6();
					break;
				case LanguageType.IL :
					str = StringTable.SegmentAt224Len4();
					break;
				case LanguageType.Delphi :
					str = StringTable.SegmentAt6746Len6();
					break;
			}
			if (dot)
				str = StringTable.SegmentAt106Len2() + str;
			return str;
		}

		/// <summary>
		/// Display names used in menu captions. UpdateMenuIcon compares against the name for None
		/// to skip one kind of menu entry.
		/// </summary>
		internal string GetLanguageName(LanguageType t) 
		{
			switch (t) 
			{
				case LanguageType.VB :
					return StringTable.SegmentAt6638Len24();
				case LanguageType.CSharp :
					return StringTable.SegmentAt6032Len4();
				case LanguageType.MCPP :
					return StringTable.SegmentAt5872Len8();
				case LanguageType.IL :
					return StringTable.SegmentAt1292Len4();
				case LanguageType.Delphi :
					return StringTable.SegmentAt16964Len12();
				default :
					return StringTable.SegmentAt2288Len18();
			}
		}

		internal void DecompileSelected(object sender, EventArgs e) 
		{
			IBrowserSelection selection = serviceProvider.GetService(typeof(IBrowserSelection)) as IBrowserSelection;
			ITaskScheduler scheduler = (ITaskScheduler)serviceProvider.GetService(typeof(ITaskScheduler));
			IUserInterface ui = serviceProvider.GetService(typeof(IUserInterface)) as IUserInterface;
			// The message sink is built before the try, so the catch block can report without
			// looking services up again.
			MessageSink sa = (ui != null) ? new MessageSink(ui.GetMessageWindow()) : null;

			try
			{
				NamedNode task = new NamedNode(this, selection.GetSelectedItem(), sender);
				if (scheduler != null)
					scheduler.QueueTask(task, this.DecompilationPriority);
				else
					task.Run();
			}
			catch(Exception ex)
			{
				// At the end of this catch the runtime raises ThreadAbortException again, so the
				// abort continues after the warning is shown. Other exceptions go to the message
				// window, or to an error dialog when there is no UI service.
				if (ex is ThreadAbortException)
				{
					if (sa != null)
						sa.ShowWarning(StringTable.SegmentAt5102Len58());
					else
						MessageBox.Show(StringTable.SegmentAt5102Len58());
				}
				else if (sa != null)
				{
					sa.ShowError(ex.Message + StringTable.DecodeTextAt452Len4());
					sa.ShowError(ExceptionHelper.GetStackTrace(ex) + StringTable.DecodeTextAt452Len4());
				}
				else
					ErrorDialog.Show(ex);
			}
		}

		/// <summary>
		/// The dialog edits the live Conventions object. OK saves it only when IsModified reports
		/// changes. Cancel drops the cached object, so the next Conventions read calls
		/// NamingConventions.CreateDefault instead of keeping the edited instance.
		/// </summary>
		internal void ShowNamingConventions(object sender, EventArgs e)
		{
			PropertiesDialog dialog = new PropertiesDialog(this.Conventions, true);
			dialog.Text = StringTable.SegmentAt3862Len10() + typeof(NamingConventions).Name;
			IWin32Window owner = serviceProvider.GetService(typeof(IWin32Window)) as IWin32Window;
			if (dialog.ShowDialog(owner) == DialogResult.OK)
			{
				if (this.Conventions.IsModified())
				{
					this.Conventions.Save();
				}
			}
			else
			{
				namingConventions = null;
			}
		}

		internal void DecompileInCurrentLanguage(object sender, EventArgs e)
		{
			switch (currentLanguage)
			{
				case LanguageType.IL:
				default:
					DecompileAsIl(sender, e);
					break;
				case LanguageType.CSharp:
					OnCSharpDecompile(sender, e);
					break;
				case LanguageType.MCPP:
					OnMcppDecompile(sender, e);
					break;
				case LanguageType.VB:
					OnVbDecompile(sender, e);
					break;
				case LanguageType.Delphi:
					OnDelphiDecompile(sender, e);
					break;
			}
		}

		/// <summary>
		/// The button has already flipped its own Checked state because CheckOnClick is set.
		/// Checked adds the flag. Unchecked flips it with XOR, which clears a set bit: for Options
		/// 0b011 and an option of 0b001, the result is 0b010. RefreshToolbar then persists the
		/// settings, and the menus are refreshed.
		/// </summary>
		internal void ToggleOption(object sender, EventArgs e) 
		{
			ButtonItem tb = sender as ButtonItem;
			if (tb != null) 
			{	
				DecompilerOptions decompilerOption = (DecompilerOptions)Enum.Parse(typeof(DecompilerOptions), tb.ToolTipText);
				if (tb.Checked) 
				{
					this.Options |= decompilerOption;
				}
				else 
				{
					this.Options ^= decompilerOption;
				}
				RefreshToolbar();
				IUserInterface ui = (IUserInterface)serviceProvider.GetService(typeof(IUserInterface));
				if (ui != null)
					ui.RefreshMenus();
			}
		}

		/// <summary>
		/// Trims the name with NameHelper.Trim, replaces each of the eight listed path characters
		/// with an underscore, then applies Composer.PathFormat. For example, if Trim leaves it
		/// unchanged, A&lt;B&gt; becomes A_B_ before formatting.
		/// </summary>
		private string MakeSafeName(string name)
		{
			char[] invalidChars = new char[] { '\\', '/', ':', '?', '"', '<', '>', '|' };
			name = NameHelper.Trim(name);
			foreach (char ch in invalidChars)
			{
				name = name.Replace(ch, '_');
			}
			name = Composer.PathFormat(name);
			return name;
		}

		internal void DecompileAsIl(object sender, EventArgs e)
		{
			IBrowserSelection selection = (IBrowserSelection)serviceProvider.GetService(typeof(IBrowserSelection));
			IUpdateScope scope = (IUpdateScope)serviceProvider.GetService(typeof(IUpdateScope));
			if (scope != null)
				scope.BeginUpdate();
			try
			{
				currentLanguage = LanguageType.IL;
				this.UpdateMenuIcon(sender, currentLanguage);
				if (selection != null && selection.GetSelectedItem() != null)
				{
					IMessageWindowFactory windows = (IMessageWindowFactory)serviceProvider.GetService(typeof(IMessageWindowFactory));
					// The sanitized name is used both as the window title passed to GetWindow and
					// as the sink's name.
					string name = selection.GetSelectedItem().GetName() + GetExtension(LanguageType.IL, true);
					name = MakeSafeName(name);
					IILOMessages output = (IILOMessages)windows.GetWindow(name, (Bitmap)ImageCache.Get(ImageResources.IlIcon()), typeof(ISourceWindow), true);
					IServiceProvider provider = output as IServiceProvider;
					ICodeOutput outLine = null;
					JalveVex.Windows.Forms.ISyntaxDocument syntaxDocument = provider.GetService(typeof(JalveVex.Windows.Forms.ISyntaxDocument)) as JalveVex.Windows.Forms.ISyntaxDocument;
					if (syntaxDocument != null)
					{
						// The document is made read-only and given its syntax scheme before any
						// text is written. It is then seeded with a banner, and DoEvents lets the
						// window repaint before the blocking MethodCollector run.
						syntaxDocument.ReadOnly = true;
						ApplySyntaxScheme(syntaxDocument, LanguageType.IL, provider);
						outLine = new SyntaxDocumentSink(syntaxDocument, name, LanguageType.IL);
						(outLine as SyntaxDocumentSink).SetOutlining((JalveVex.Windows.Forms.SyntaxDocument.GlobalSyntaxSettings.OutlineOptions & QWhale.Editor.OutlineOptions.DrawButtons) != 0);
						syntaxDocument.Text = name + StringTable.SegmentAt28390Len76();
						Application.DoEvents();
					}
					else
						outLine = new MessageSink(output);
					((IMemberDecompiler)new MethodCollector(outLine)).DecompileMember(selection.GetSelectedItem());

					// Links the document to the browser node that was selected, so that focusing
					// the window later reselects that node. If AssociatedMember is already set,
					// the GotFocus handler was attached earlier, so it is removed first to keep
					// exactly one subscription when the window is reused.
					JalveVex.Windows.Forms.SyntaxDocument document1 = syntaxDocument as JalveVex.Windows.Forms.SyntaxDocument;
					if (document1 != null)
					{
						JalveVex.Windows.Forms.AssemblyBrowser a = selection.GetBrowser() as JalveVex.Windows.Forms.AssemblyBrowser;
						if (a != null)
						{
							if (document1.AssociatedMember != null)
							{
								document1.GotFocus -= new EventHandler(OnExternalCodeFocus);
							}
							document1.AssociatedMember = a.Selected;
							document1.GotFocus += new EventHandler(OnExternalCodeFocus);
						}
					}
				}
			}
			finally
			{
				if (scope != null)
					scope.EndUpdate();
			}
		}

		private void OnExternalCodeFocus(object sender, EventArgs e)
		{
			JalveVex.Windows.Forms.SyntaxDocument document = sender as JalveVex.Windows.Forms.SyntaxDocument;
			if (lastFocusedDocument != document && document != null && document.AssociatedMember != null)
			{
				if (serviceProvider.GetService(typeof(IBrowserSelection)) is IBrowserSelection)
				{
					JalveVex.Windows.Forms.BrowserNode node = document.AssociatedMember as JalveVex.Windows.Forms.BrowserNode;
					if (node != null)
					{
						try
						{
							// The full namespace is required here because NodeBase in this file is
							// an alias for ProgressTask.
							JalveVex.Windows.Forms.AssemblyBrowser browser = ((JalveVex.Windows.Forms.Data.NodeBase)node.Owner).FlyGrid as JalveVex.Windows.Forms.AssemblyBrowser;
							if (browser != null)
							{
								browser.Selected = node;
							}
						}
						catch
						{
						}
					}
				}
				// Recorded whether or not the selection succeeded, so a failing node is not
				// retried until another document takes focus.
				lastFocusedDocument = document;
			}
		}

		internal string GetOutputFolder(LoadedAssembly item, LanguageType language)
		{
			string tmpPath = this.DecompileToFileOptions.DefaultDecompilationFolder;
			if (!string.IsNullOrEmpty(tmpPath)) 
			{
				try 
				{
					if (!Directory.Exists(tmpPath))
						Directory.CreateDirectory(tmpPath);
					return tmpPath;
				}
				catch 
				{
				}
			}
			string folderName = StringTable.SegmentAt2276Len44();

			if (language != LanguageType.None)
				folderName = Composer.PathFormat(language.ToString() + StringTable.SegmentAt1560Len2() + folderName);

			if (item != null)
				tmpPath = Path.Combine(Path.GetDirectoryName(item.Location()), folderName);
			else {
				DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(this.GetType().Assembly.Location));
				tmpPath = Path.Combine(Composer.PathFormat(di.Parent.FullName), folderName);
			}
			return tmpPath;
		}

		/// <summary>
		/// Writes every assembly in fileClasses to disk. The keys are assembly names and each value
		/// is a Hashtable mapping a namespace to an ArrayList of types. The whole run holds the
		/// lock on this instance and the host's update scope, and it clears the shared output
		/// window first.
		/// </summary>
		internal void DecompileAssemblies(ProgressTask feedback, Hashtable fileClasses, LanguageType lang)
		{
			lock (this)
			{
				if (fileClasses == null) return;
				IUpdateScope scope = (IUpdateScope)serviceProvider.GetService(typeof(IUpdateScope));
				JalveVex.ILOMD.Options.Project project = scope.GetActiveProject();
				IMessageWindowFactory windows = (IMessageWindowFactory)serviceProvider.GetService(typeof(IMessageWindowFactory));
				((IUserInterface)serviceProvider.GetService(typeof(IUserInterface))).SetStatus(progressText);
				IILOMessages output = (IILOMessages)windows.GetWindow(StringTable.SegmentAt1422Len42(), GetLanguageIcon(lang), typeof(IILOMessages), true);
				output.Clear();
				if (scope != null)
					scope.BeginUpdate();
				try
				{
					// The progress maximum is the assembly count plus one for each enabled extra
					// step. Each assembly then advances by one, plus one per enabled step. For
					// example, one assembly with resources, assembly info and project all enabled
					// gives a maximum of 4, and the value reaches 4.
					feedback.SetMaximum(fileClasses.Count);
					feedback.SetValue(0);
					if (this.DecompileToFileOptions.ExtractManagedResources)
					{
						feedback.SetMaximum(feedback.GetMaximum() + 1);
					}
					if (this.DecompileToFileOptions.GenerateAssemblyInfo)
					{
						feedback.SetMaximum(feedback.GetMaximum() + 1);
					}
					if (this.DecompileToFileOptions.GenerateProject)
					{
						feedback.SetMaximum(feedback.GetMaximum() + 1);
					}

					currentLanguage = lang;

					try
					{
						foreach (DictionaryEntry de in fileClasses)
						{
							string fileKey = de.Key as string;
							LoadedAssembly item = null;
							Hashtable types = de.Value as Hashtable;
							// Finds the loaded assembly whose name equals the key by loading each
							// project entry through AssemblyCache until one matches. If none
							// matches, item stays null and GetOutputFolder uses the
							// plugin-relative fallback.
							for (int i = 0; i < project.AssemblyList.Count; i++)
							{
								LoadedAssembly fn = AssemblyCache.Load(project.GetAbsolutePath(project.AssemblyList[i].Name));
								if (fn.GetName() == fileKey)
								{
									item = fn;
									break;
								}
							}

							string decPath = this.GetOutputFolder(item, lang);

							if (!Directory.Exists(decPath))
								Directory.CreateDirectory(decPath);
											
							output.AddLine(string.Format(StringTable.SegmentAt866Len86(), fileKey));
							ArrayList resultList = new ArrayList();
							// resultList gathers an OutputEntry for every file written for this
							// assembly, and ProjectWriter later uses it to build the project.
							this.DecompileItem(fileKey, decPath, types, lang, output, resultList);

							feedback.SetValue(feedback.GetValue() + 1);
							if (this.DecompileToFileOptions.ExtractManagedResources)
							{
								this.DecompileResources(item, decPath, output, resultList);
								feedback.SetValue(feedback.GetValue() + 1);
							}
										
							if (this.DecompileToFileOptions.GenerateAssemblyInfo)
							{
								this.DecompileAssemblyInfo(decPath, item, lang, output, resultList);
								feedback.SetValue(feedback.GetValue() + 1);
							}
														
							if (this.DecompileToFileOptions.GenerateProject)
							{
								string prjName = ProjectWriter.GenerateProject(decPath, item, lang, resultList);
								if (prjName != null)
									output.AddLine(string.Format(StringTable.SegmentAt30424Len44(), prjName));
								feedback.SetValue(feedback.GetValue() + 1);
							}
										
							output.AddLine(string.Format(StringTable.SegmentAt29624Len98(), fileKey));
						}
					}
					catch (Exception exception)
					{
						output.AddFormatted(StringTable.SegmentAt420Len20() + exception.Message, Color.Red);
						output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(exception), Color.Red);
					}
				} 
				finally
				{
					// Clearing the map in finally means a later run never skips resources because
					// of an earlier one.
					writtenFilesByAssembly = null;
					if (scope != null)
						scope.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Writes assembly-level code to a fixed file name plus the language extension inside
		/// decPath/assemblyName. The entry is added even when WriteAssemblyInfo reported a
		/// conversion error, because that method catches its own exceptions.
		/// </summary>
		private void DecompileAssemblyInfo(string decPath, LoadedAssembly item, LanguageType lang, IILOMessages output, ArrayList resultList)
		{
			string fileName = Composer.PathFormat(StringTable.SegmentAt16488Len24() + GetExtension(lang, true));
			fileName = Path.Combine(Path.Combine(Composer.PathFormat(decPath), item.GetName()), fileName);
			MessageFileWriter o_s = new MessageFileWriter(fileName);
			try
			{
				ICodeOutput outLine = new MessageSink(o_s);
				this.WriteAssemblyInfo(fileName, item, lang, outLine, output);
				resultList.Add(new OutputEntry(fileName));
			}
			finally
			{
				o_s.Dispose();
			}
		}

		/// <summary>
		/// fullFilePath is decPath combined with the assembly name. SeparatedByClass writes one
		/// file per type under a folder per namespace. SeparatedByNameSpace writes one file per
		/// namespace. Any other setting writes the whole assembly into one file.
		/// </summary>
		private void DecompileItem(string fileKey, string decPath, Hashtable classes, LanguageType lang, IILOMessages output, ArrayList resultList)
		{
			string fullFilePath = Path.Combine(Composer.PathFormat(decPath), fileKey);
			if (this.DecompileToFileOptions.ClassesSeparationOptions == ClassesSeparationOptions.SeparatedByClass) 
			{
				foreach (DictionaryEntry deNameSpace in classes) 
				{
					string nameSpace = deNameSpace.Key as string;
					ArrayList types = deNameSpace.Value as ArrayList;
					output.AddLine(string.Format(StringTable.SegmentAt27228Len88(), nameSpace));
					this.DecompileClasses(nameSpace, fullFilePath, types, lang, output, resultList);
				}
			}
			else if (this.DecompileToFileOptions.ClassesSeparationOptions == ClassesSeparationOptions.SeparatedByNameSpace) 
			{
				this.DecompileNameSpaces(fullFilePath, classes, lang, output, resultList);
			}
			else
			{
				this.DecompileAll(fileKey, fullFilePath, classes, lang, output, resultList);
			}
		}
		
		/// <summary>
		/// Flattens every namespace list into one array, keeping only non-null types that are not
		/// excluded. Empty or non-ArrayList values are skipped.
		/// </summary>
		private NamedItem[] FilterOutSelectedMembers(Hashtable classes)
		{
			ArrayList ar = new ArrayList();

			foreach (DictionaryEntry de in classes)
			{
				ArrayList nodes = de.Value as ArrayList;
				if (nodes != null && nodes.Count > 0)
				{
					nodes = this.FilterOutSelectedMembers(nodes);
					ar.AddRange(nodes);
				}
			}
			return (NamedItem[])ar.ToArray(typeof(NamedItem));
		}

		private ArrayList FilterOutSelectedMembers(ArrayList containingNodes)
		{
			ArrayList ar = new ArrayList();
			foreach (TypeItem container in containingNodes)
			{
				if (container != null && !container.IsExcluded())
				{
					ar.Add(container);
				}
			}
			return ar;
		}

		/// <summary>
		/// Writes all kept types of one assembly into a single file named after the assembly. For
		/// example, an assembly key A under decPath D gives D/A/A plus the extension. When
		/// prompting is enabled, cancelling the dialog returns before any file is created.
		/// </summary>
		private void DecompileAll(string fileKey, string decPath, Hashtable classes, LanguageType lang, IILOMessages output, ArrayList resultList)
		{
			string classnode = Composer.PathFormat(fileKey + GetExtension(lang, true));
			classnode = Path.Combine(decPath, classnode);

			// If should always prompt for the file name, ask now; else, just go ahead and decompile into the default location for the assembly.
			if (this.DecompileToFileOptions.PromptForFileName && !((IUserInterface)serviceProvider.GetService(typeof(IUserInterface))).PromptForFileName(savePromptTitle, GetExtension(lang, true).ToUpper() + StringTable.SegmentAt25386Len18() + GetExtension(lang, true) + StringTable.SegmentAt25408Len6() + GetExtension(lang, true) + StringTable.SegmentAt25376Len42(), ref classnode)) return;

			// The file is opened only after the prompt has accepted the name, because
			// FileMode.Create would truncate an existing file.
			MessageFileWriter o_s = new MessageFileWriter(classnode);
			try
			{
				ICodeOutput outLine = new MessageSink(o_s);
				NamedItem[] nodes = this.FilterOutSelectedMembers(classes);
				this.DecompileToFile(classnode, nodes, lang, outLine, output, resultList);
			}
			finally
			{
				o_s.Dispose();
			}
		}

		/// <summary>
		/// Writes one file per namespace. The file name is the namespace plus the extension, with
		/// invalid file-name characters replaced and the result fitted by Composer.FitFileName to
		/// the folder. An empty namespace key yields a name made only of the extension. Cancelling
		/// a prompt ends the whole method, so the remaining namespaces are skipped.
		/// </summary>
		private void DecompileNameSpaces(string decPath, Hashtable classes, LanguageType lang, IILOMessages output, ArrayList resultList)
		{
			decPath = Composer.PathFormat(decPath);
			foreach (DictionaryEntry de in classes)
			{
				string nameSpace = de.Key as string;
				ArrayList nodes = de.Value as ArrayList;
				nodes = FilterOutSelectedMembers(nodes);
				NamedItem[] tn = (NamedItem[])nodes.ToArray(typeof(NamedItem));
				string file = Composer.StringsReplace(nameSpace + GetExtension(lang, true), Path.GetInvalidFileNameChars()); //creating filename
				file = Composer.FitFileName(decPath, file);
				file = Composer.PathFormat(Path.Combine(decPath, file));

				// If should always prompt for the file name, ask now; else, just go ahead and decompile into the default location for the assembly.
				if (this.DecompileToFileOptions.PromptForFileName && !((IUserInterface)serviceProvider.GetService(typeof(IUserInterface))).PromptForFileName(savePromptTitle, GetExtension(lang, true).ToUpper() + StringTable.SegmentAt25386Len18() + GetExtension(lang, true) + StringTable.SegmentAt25408Len6() + GetExtension(lang, true) + StringTable.SegmentAt25376Len42(), ref file)) return;

				output.AddLine(string.Format(StringTable.SegmentAt27228Len88(), nameSpace));
				MessageFileWriter o_s = new MessageFileWriter(file);
				try
				{
					ICodeOutput outLine = new MessageSink(o_s);
					this.DecompileToFile(file, tn, lang, outLine, output, resultList);
				}
				finally
				{
					o_s.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes one file per kept type, named by its short name, inside a folder named after the
		/// namespace with invalid path characters replaced. For an empty namespace, Path.Combine
		/// returns decPath unchanged, so global types land directly in the assembly folder.
		/// Cancelling a prompt stops the remaining types.
		/// </summary>
		private void DecompileClasses(string nameSpace, string decPath, ArrayList classes, LanguageType lang, IILOMessages output, ArrayList resultList)
		{
			ArrayList nodes = FilterOutSelectedMembers(classes);
			decPath = Composer.PathFormat(decPath);
			nameSpace = Composer.PathFormat(Composer.StringsReplace(nameSpace, Path.GetInvalidPathChars()));
			string fullFilePath = Path.Combine(decPath, nameSpace);
			foreach (TypeItem node in nodes)
			{
				string name = node.GetShortName();
				string file = Composer.StringsReplace(name + GetExtension(lang, true), Path.GetInvalidFileNameChars()); //creating filename
				file = Composer.FitFileName(fullFilePath, file);
				file = Composer.PathFormat(Path.Combine(fullFilePath, file));

				// If should always prompt for the file name, ask now; else, just go ahead and decompile into the default location for the assembly.
				if (this.DecompileToFileOptions.PromptForFileName && !((IUserInterface)serviceProvider.GetService(typeof(IUserInterface))).PromptForFileName(savePromptTitle, GetExtension(lang, true).ToUpper() + StringTable.SegmentAt25386Len18() + GetExtension(lang, true) + StringTable.SegmentAt25408Len6() + GetExtension(lang, true) + StringTable.SegmentAt25376Len42(), ref file)) return;

				MessageFileWriter o_s = new MessageFileWriter(file);
				try
				{
					ICodeOutput outLine = new MessageSink(o_s);
					this.DecompileToFile(file, node, lang, outLine, output, resultList);
				}
				finally
				{
					o_s.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes every manifest resource of the assembly that was not already extracted per type.
		/// Names with one fixed extension go straight into the assembly folder, and all others go
		/// into a subfolder that is created on first need. Each resource has its own try, so a
		/// failing one is logged and the loop continues.
		/// </summary>
		private void DecompileResources(LoadedAssembly item, string decPath, IILOMessages output, ArrayList resultList)
		{
			try
			{
				string[] resourceNames = item.ManifestResourceNames();
				decPath = Composer.PathFormat(decPath);
				string assemblyFolder = Composer.PathFormat(item.GetName());
				string resourcePath = Path.Combine(decPath, assemblyFolder);
				resourcePath = Composer.PathFormat(resourcePath);
				string otherPath = Path.Combine(resourcePath, StringTable.SegmentAt24176Len18());
				// When no per-type extraction happened, written is null and every resource is
				// written here.
				ArrayList written = writtenFilesByAssembly != null ? writtenFilesByAssembly[item] as ArrayList : null;
				bool folderChecked = false;
				foreach (string resourceName in resourceNames)
				{
					if (written == null || !written.Contains(resourceName))
					{
						string file = null;
						// The extension is upper-cased before comparing, so the match ignores case
						// as long as the table value is in upper case.
						if (Path.GetExtension(resourceName).ToUpper() == StringTable.SegmentAt11972Len10())
						{
							file = Path.Combine(resourcePath, Composer.PathFormat(resourceName));
						}
						else
						{
							// folderChecked limits the existence check and creation of the
							// subfolder to the first resource that needs it.
							if (!folderChecked && !Directory.Exists(otherPath))
								Directory.CreateDirectory(otherPath);
							folderChecked = true;
							file = Path.Combine(otherPath, Composer.PathFormat(resourceName));
						}
						try
						{
							if (Path.GetExtension(resourceName).ToUpper() == StringTable.SegmentAt23732Len20())
							{
								// Resources with this extension are converted through
								// FileWriter.WriteResources under a changed extension. Everything
								// else is copied byte for byte.
								file = Path.ChangeExtension(file, StringTable.SegmentAt16110Len10());
								MemoryStream stream = item.GetManifestResource(resourceName) as MemoryStream;
								FileWriter.WriteResources(file, stream);
								output.AddLine(string.Format(StringTable.SegmentAt23344Len76(), resourceName, file));
								resultList.Add(new OutputEntry(file, true));
							}
							else
							{
								// FileMode.Create overwrites any earlier copy, and Close in
								// finally releases the file even when reading the resource fails.
								BinaryWriter writer = new BinaryWriter(new FileStream(file, FileMode.Create, FileAccess.Write));
								try
								{
									MemoryStream stream = item.GetManifestResource(resourceName) as MemoryStream;
									writer.Write(stream.ToArray());
									resultList.Add(new OutputEntry(file, true));
								}
								finally
								{
									writer.Close();
								}
								output.AddLine(string.Format(StringTable.SegmentAt22150Len74(), resourceName, file));
							}
						}
						catch (Exception ex)
						{
							output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
							output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
						}
					}
				}
			}
			catch (Exception ex)
			{
				output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
				output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
			}
		}

		/// <summary>
		/// Converts the whole assembly with ConvertAssembly and writes it with no declaring type.
		/// Timing lines are printed only with OutputStatistics. The finished line sits in a
		/// finally, so it also appears after a failed write. Errors are reported in the output
		/// window and not in the file.
		/// </summary>
		private void WriteAssemblyInfo(string fileName, LoadedAssembly item, LanguageType lang, ICodeOutput outLine, IILOMessages output)
		{
			try
			{
				if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
					output.AddLine(string.Format(startFormatWithTime, fileName, DateTime.Now.ToLongTimeString()));
				else
					output.AddLine(string.Format(startFormat, fileName));
				try
				{
					CodeConverter decompiler = new CodeConverter(this.Options, this.Conventions, false);
					CodeObject code = decompiler.ConvertAssembly(item, lang);
					if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
						output.AddLine(string.Format(parseDoneFormat, DateTime.Now.ToLongTimeString()));
					if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
						output.AddLine(string.Format(generateStartFormat, DateTime.Now.ToLongTimeString()));
					try
					{
						decompiler.WriteCodeOf(code, null, this.CreateCodeGeneratorOptions(), (this.Options & DecompilerOptions.Regioning) != 0, outLine, lang);
					}
					finally
					{
						if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
							output.AddLine(string.Format(finishedFormat, DateTime.Now.ToLongTimeString()));
					}
				}
				catch (Exception ex)
				{
					output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
					output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
				}
			}
			catch (Exception ex)
			{
				output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
				output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
			}
		}

		private bool HasTypeResources(LanguageType lang, NamedItem item)
		{
			if (lang == LanguageType.CSharp || lang == LanguageType.VB)
			{
				if (item != null)
				{
					TypeItem type = item as TypeItem;
					if (type != null)
					{
						LoadedAssembly assembly = type.GetAssembly();
						if (assembly != null)
						{
							string[] names = assembly.ManifestResourceNames();
							if (names != null && names.Length != 0)
							{
								string resName = type.GetName() + StringTable.SegmentAt24548Len20();
								if (Array.IndexOf<string>(names, resName) != -1)
									return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Moves designer-generated members of a single-type, single-namespace unit into a new
		/// partial type built by converter.ConvertType(typeItem, true). The input unit is changed
		/// in place, and its type is marked partial. Null is returned for any other shape, or when
		/// the type carries no TypeItem in its UserData.
		/// </summary>
		private CodeCompileUnit SplitDesignerCode(CodeCompileUnit unit, CodeConverter converter)
		{
			if (unit != null && unit.Namespaces.Count == 1)
			{
				CodeNamespace ns = unit.Namespaces[0];
				if (ns.Types.Count == 1)
				{
					CodeTypeDeclaration type = ns.Types[0];
					CodeCompileUnit result = new CodeCompileUnit();
					CodeNamespace resultNamespace = new CodeNamespace(ns.Name);
					TypeItem typeItem = type.UserData[UserDataKey.TypeItem] as TypeItem;
					if (typeItem != null)
					{
						CodeTypeDeclaration designerType = converter.ConvertType(typeItem, true);
						ArrayList methods = new ArrayList();
						ArrayList fields = new ArrayList();
						ArrayList controlNames = new ArrayList();
						for (int i = 0; i < type.Members.Count; i++)
						{
							CodeTypeMember member = type.Members[i];
							CodeMemberMethod method = member as CodeMemberMethod;
							if (method != null)
							{
								// Methods with either of two fixed names move to the designer
								// type.
								if (method.Name == StringTable.DecodeTextAt21144Len14() || method.Name == StringTable.DecodeTextAt9882Len38())
								{
									// After RemoveAt, the next member shifts into slot i.
									// Decrementing i makes the loop's increment land on it, so no
									// member is skipped.
									type.Members.RemoveAt(i);
									i--;
									methods.Add(method);
								}
							}
							else
							{
								CodeMemberField field = member as CodeMemberField;
								if (field != null)
								{
									if (field.Name == StringTable.SegmentAt4542Len20())
									{
										// A field with a fixed name and one of two fixed base
										// types is moved as-is. The continue skips the attribute
										// check for it.
										if (field.Type.BaseType == StringTable.SegmentAt13380Len20() || field.Type.BaseType == StringTable.SegmentAt13336Len64())
										{
											type.Members.RemoveAt(i);
											i--;
											fields.Add(field);
											continue;
										}
									}
									SourceMetadata metadata = field.UserData[UserDataKey.Metadata] as SourceMetadata;
									if (metadata != null)
									{
										AttributeInfo[] attributes = metadata.GetCustomAttributes();
										if (attributes != null)
										{
											for (int j = 0; j < attributes.Length; j++)
											{
												AttributeInfo attribute = attributes[j];
												TypeDefinition constructor = attribute.Constructor() as TypeDefinition;
												// A field carrying an attribute whose constructor's
												// declaring type has a fixed name is moved. When the
												// attribute has exactly one argument, its string
												// value renames the field and is recorded as a
												// control name. With any other argument count the
												// field is still moved, just not renamed.
												if (constructor != null && ((SymbolSource)constructor).GetDeclaringType().GetName() == StringTable.SegmentAt19642Len128())
												{
													type.Members.RemoveAt(i);
													i--;
													fields.Add(field);
													AttributeInfo.CustomAttributeArgument[] arguments = attribute.Arguments();
													if (arguments == null || arguments.Length != 1)
														break;
													string name = arguments[0].Value as string;
													controlNames.Add(name);
													field.Name = name;
													break;
												}
											}
										}
									}
								}
							}
						}
						// This second pass runs after every control name is known. It removes
						// properties named after those controls from the main type.
						for (int i = 0; i < type.Members.Count; i++)
						{
							CodeMemberProperty property = type.Members[i] as CodeMemberProperty;
							if (property != null && controlNames.Contains(property.Name))
							{
								type.Members.RemoveAt(i);
								i--;
							}
						}
						for (int i = 0; i < methods.Count; i++)
						{
							designerType.Members.Add(methods[i] as CodeMemberMethod);
						}
						for (int i = 0; i < fields.Count; i++)
						{
							designerType.Members.Add(fields[i] as CodeMemberField);
						}
						// These UserData flags tell the code writer to emit both parts as partial
						// and the new one as designer code.
						designerType.UserData[UserDataKey.IsPartial] = true;
						designerType.UserData[UserDataKey.IsDesigner] = true;
						type.UserData[UserDataKey.IsPartial] = true;
						resultNamespace.Types.Add(designerType);
						result.Namespaces.Add(resultNamespace);
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Walks the base-type chain recursively until a type has the fixed form type name, or the
		/// chain ends at null.
		/// </summary>
		private bool IsFormType(TypeItem type)
		{
			if (type != null)
			{
				if (type.GetName() == StringTable.SegmentAt9956Len50())
					return true;
				return this.IsFormType(type.GetBaseType());
			}
			return false;
		}

		/// <summary>
		/// Same base-chain walk as IsFormType, but against the fixed user control type name.
		/// </summary>
		private bool IsUserControlType(TypeItem type)
		{
			if (type != null)
			{
				if (type.GetName() == StringTable.SegmentAt20452Len64())
					return true;
				return IsUserControlType(type.GetBaseType());
			}
			return false;
		}

		/// <summary>
		/// Converts one item, a TypeItem or a NamedItem array, and writes it through outLine. It
		/// optionally writes a designer file and extracts the type's resource. Every written file
		/// is added to resultList with a SubType: Form, UserControl or Code. All failures are
		/// logged rather than thrown.
		/// </summary>
		private void DecompileToFile(string fileName, object item, LanguageType lang, ICodeOutput outLine, IILOMessages output, ArrayList resultList)
		{
			try
			{
				fileName = Composer.PathFormat(fileName);
				if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
					output.AddLine(string.Format(startFormatWithTime, fileName, DateTime.Now.ToLongTimeString()));
				else
					output.AddLine(string.Format(startFormat, fileName));
				try
				{
					CodeConverter decompiler = new CodeConverter(this.Options, this.Conventions, false);
					string designerFile = null;
					try
					{
						CodeObject code = decompiler.Convert(item, lang);
						// The designer split runs before the main code is written, because
						// SplitDesignerCode removes designer members from the same code object.
						CodeObject designerCode = this.HasTypeResources(lang, item as NamedItem) ? this.SplitDesignerCode(code as CodeCompileUnit, decompiler) : null;
						if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
							output.AddLine(string.Format(parseDoneFormat, DateTime.Now.ToLongTimeString()));
						TypeItem declaringType = null;
						if (item is SymbolSource)
							declaringType = (item as SymbolSource).GetDeclaringType();
						if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
							output.AddLine(string.Format(generateStartFormat, DateTime.Now.ToLongTimeString()));
						try
						{
							decompiler.WriteCodeOf(code, declaringType, this.CreateCodeGeneratorOptions(), (this.Options & DecompilerOptions.Regioning) != 0, outLine, lang);
							SubType subType = SubType.Code;
							if (this.IsFormType(item as TypeItem))
								subType = SubType.Form;
							else if (IsUserControlType(item as TypeItem))
								subType = SubType.UserControl;
							resultList.Add(new OutputEntry(fileName, subType));
							if (designerCode != null)
							{
								// Path.ChangeExtension replaces the main file's last extension
								// with a fixed suffix plus the language extension, so the designer
								// file sits beside the main file with the same base name.
								designerFile = Path.ChangeExtension(fileName, StringTable.SegmentAt17718Len18() + GetExtension(lang, true));
								MessageFileWriter designerWriter = new MessageFileWriter(designerFile);
								try
								{
									ICodeOutput designerOutput = new MessageSink(designerWriter);
									decompiler.WriteCodeOf(designerCode, declaringType, this.CreateCodeGeneratorOptions(), (this.Options & DecompilerOptions.Regioning) != 0, designerOutput, lang);
									resultList.Add(new OutputEntry(designerFile, fileName, false, subType));
								}
								finally
								{
									designerWriter.Dispose();
								}
							}
						}
						finally
						{
							if ((this.Options & DecompilerOptions.OutputStatistics) != 0)
								output.AddLine(string.Format(finishedFormat, DateTime.Now.ToLongTimeString()));
						}
						decompiler = null;
					}
					finally
					{
						// A full collection and a wait for finalizers run after every file,
						// whether or not conversion succeeded. This blocks the calling thread for
						// that time.
						GC.Collect();
						GC.WaitForPendingFinalizers();
					}

					if (this.DecompileToFileOptions.ExtractManagedResources)
					{
						TypeItem typeItem = item as TypeItem;
						if (typeItem != null)
						{
							string[] r = typeItem.GetAssembly().ManifestResourceNames();
							if (r != null && r.Length != 0)
							{
								// The resource name must equal the type's name plus the same
								// suffix HasTypeResources uses. The .resx-style file is written
								// next to the code file, named by the type's short name.
								string resName = typeItem.GetName() + StringTable.SegmentAt24548Len20();
								foreach (string resourceName in r)
								{
									if (resourceName == resName)
									{
										try
										{
											string decPath = Path.GetDirectoryName(fileName);
											string resName1 = Composer.StringsReplace(typeItem.GetShortName(), Path.GetInvalidFileNameChars());
											string resFile = Path.Combine(decPath, resName1 + StringTable.SegmentAt16110Len10());
											FileWriter.WriteResources(resFile, typeItem.GetAssembly().GetManifestResource(resName));
											if (this.writtenFilesByAssembly == null)
												this.writtenFilesByAssembly = new Hashtable();
											ArrayList resItems = null;
											if (this.writtenFilesByAssembly.Contains(typeItem.GetAssembly()))
												resItems = this.writtenFilesByAssembly[typeItem.GetAssembly()] as ArrayList;
											else
											{
												resItems = new ArrayList();
												this.writtenFilesByAssembly[typeItem.GetAssembly()] = resItems;
											}
											resItems.Add(resName);
											// The resource entry depends on the designer file when
											// one was written, and on the main code file
											// otherwise.
											resultList.Add(new OutputEntry(resFile, designerFile != null ? designerFile : fileName, true, SubType.Resource));
											output.AddLine(string.Format(StringTable.SegmentAt23344Len76(), resourceName, resFile));
											// The break stops the search after the first
											// successful write. After a failure the loop keeps
											// scanning the remaining names.
											break;
										}
										catch (Exception rx)
										{
											output.AddFormatted(StringTable.SegmentAt29276Len44() + resourceName + StringTable.SegmentAt16910Len28() + rx.Message, Color.Red);
											output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(rx), Color.Red);
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
					output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
				}
			}
			catch (Exception ex)
			{
				output.AddFormatted(StringTable.SegmentAt420Len20() + ex.Message, Color.Red);
				output.AddFormatted(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex), Color.Red);
			}
		}

		/// <summary>
		/// Builds fresh CodeDom generator options for every write: a fixed bracing style, else on a
		/// new line, two-space indent, and no blank lines between members.
		/// </summary>
		private System.CodeDom.Compiler.CodeGeneratorOptions CreateCodeGeneratorOptions()
		{
			System.CodeDom.Compiler.CodeGeneratorOptions opts = new System.CodeDom.Compiler.CodeGeneratorOptions();
			opts.BracingStyle = StringTable.SegmentAt48Len2();
			opts.ElseOnClosing = false;
			opts.IndentString = new String(' ', 2);
			opts.BlankLinesBetweenMembers = false;
			return opts;
		}

		private void StartDecompileTask(object sender, object target, LanguageType language)
		{
			ITaskScheduler scheduler = (ITaskScheduler)serviceProvider.GetService(typeof(ITaskScheduler));
			IUserInterface ui = serviceProvider.GetService(typeof(IUserInterface)) as IUserInterface;
			MessageSink sa = (ui != null) ? new MessageSink(ui.GetMessageWindow()) : null;
			try
			{
				LanguageNode task = new LanguageNode(this, target, language, sender);
				if (scheduler != null)
					scheduler.QueueTask(task, this.DecompilationPriority);
				else
					task.Run();
			}
			catch (Exception ex)
			{
				if (ex is ThreadAbortException)
				{
					if (sa != null)
						sa.ShowWarning(StringTable.SegmentAt16170Len48());
					else
						MessageBox.Show(StringTable.SegmentAt16170Len48());
				}
				else if (sa != null)
				{
					sa.ShowError(ex.Message + StringTable.DecodeTextAt452Len4());
					sa.ShowError(ExceptionHelper.GetStackTrace(ex) + StringTable.DecodeTextAt452Len4());
				}
				else
					ErrorDialog.Show(ex);
			}
		}

		/// <summary>
		/// ShowBlockFlow and ShowMethodFlow call this through the window factory's Invoke, passing
		/// host, builder and ui. IL flow uses builder.CreateOptions and other languages use
		/// CreateDefaultOptions, matching what each Show method applies afterwards.
		/// </summary>
		private SyntaxView CreateSyntaxView(Control parent, FlowBuilder builder, IUserInterface ui)
		{
			SyntaxView view = new SyntaxView();
			SyntaxViewFactory factory = new SyntaxViewFactory(serviceProvider, ImageCache.Get(ImageResources.VisualIcon()) as Bitmap, (string[])null, (string[])null);
			factory.Initialize(view);
			view.SetOptions(pendingLanguage == LanguageType.IL ? builder.CreateOptions() : builder.CreateDefaultOptions());
			view.Dock = DockStyle.Fill;
			view.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
			// Without a UI service, the view falls back to the system info color and keeps its
			// default font.
			view.BackColor = (ui != null) ? ui.GetBackColor() : SystemColors.Info;
			if (ui != null)
			{
				view.Font = ui.GetFont();
			}
			view.SetIndent(4);
			view.SetEditable(false);
			// The view is added to its parent before factory.Complete and context menu setup run.
			parent.Controls.Add(view);
			factory.Complete(view);
			view.OnInitContextMenu();
			return view;
		}

		/// <summary>
		/// Shows an IL block-flow diagram in a window titled after the member. Null or empty block
		/// lists do nothing. An existing view in the window is reused, and its items are replaced
		/// inside BeginUpdate/EndUpdate.
		/// </summary>
		private void ShowBlockFlow(string title, ArrayList blocks)
		{
			if (blocks != null && blocks.Count > 0)
			{
				FlowBuilder builder = new FlowBuilder();
				JalveVex.UML.UmlObjectsCollection objects = builder.BuildBlockFlow(blocks);
				IMessageWindowFactory windows = serviceProvider.GetService(typeof(IMessageWindowFactory)) as IMessageWindowFactory;
				IUserInterface ui = serviceProvider.GetService(typeof(IUserInterface)) as IUserInterface;
				Control host = windows.GetWindow(title, ImageCache.Get(ImageResources.VisualIcon()) as Bitmap, typeof(Control), true) as Control;
				SyntaxView view = null;
				// Only the first control of the host is treated as the view, so one window holds
				// one diagram.
				if (host.Controls.Count == 0)
					view = windows.Invoke(new CreateViewHandler(this.CreateSyntaxView), new object[] { host, builder, ui }) as SyntaxView;
				else
					view = host.Controls[0] as SyntaxView;
				IToolTipService tips = serviceProvider.GetService(typeof(IToolTipService)) as IToolTipService;
				if (tips != null)
					tips.SetToolTip(view, StringTable.SegmentAt15344Len50());
				view.GetItems().BeginUpdate();
				try
				{
					view.GetItems().Clear();
					view.GetItems().AddRange(objects);
					view.SetTitle(title);
					view.ApplyOptions(builder.CreateOptions());
				}
				finally
				{
					view.GetItems().EndUpdate();
				}
			}
		}

		private void ShowMethodFlow(string title, CodeObject code)
		{
			CodeMemberMethod method = code as CodeMemberMethod;
			if (method != null)
			{
				FlowBuilder builder = new FlowBuilder();
				JalveVex.UML.UmlObjectsCollection objects = builder.BuildMethodFlow(method, VisualDecompilerLanguage);
				IMessageWindowFactory windows = serviceProvider.GetService(typeof(IMessageWindowFactory)) as IMessageWindowFactory;
				IUserInterface ui = serviceProvider.GetService(typeof(IUserInterface)) as IUserInterface;
				Control host = windows.GetWindow(title, ImageCache.Get(ImageResources.VisualIcon()) as Bitmap, typeof(Control), true) as Control;
				SyntaxView view = null;
				if (host.Controls.Count == 0)
					view = windows.Invoke(new CreateViewHandler(this.CreateSyntaxView), new object[] { host, builder, ui }) as SyntaxView;
				else
					view = host.Controls[0] as SyntaxView;
				IToolTipService tips = serviceProvider.GetService(typeof(IToolTipService)) as IToolTipService;
				if (tips != null)
					tips.SetToolTip(view, StringTable.SegmentAt15344Len50());
				view.GetItems().BeginUpdate();
				try
				{
					view.GetItems().Clear();
					view.GetItems().AddRange(objects);
					view.SetTitle(title);
					view.ApplyOptions(builder.CreateDefaultOptions());
				}
				finally
				{
					view.GetItems().EndUpdate();
				}
			}
		}

		internal void OnIlSelected(object sender, EventArgs e)
		{
			pendingLanguage = LanguageType.IL;
			this.DecompileSelected(sender, e);
		}

		internal void OnCSharpSelected(object sender, EventArgs e)
		{
			pendingLanguage = LanguageType.CSharp;
			this.DecompileSelected(sender, e);
		}

		internal void OnVbSelected(object sender, EventArgs e)
		{
			pendingLanguage = LanguageType.VB;
			this.DecompileSelected(sender, e);
		}

		internal void OnMcppSelected(object sender, EventArgs e)
		{
			pendingLanguage = LanguageType.MCPP;
			this.DecompileSelected(sender, e);
		}

		internal void OnDelphiSelected(object sender, EventArgs e)
		{
			pendingLanguage = LanguageType.Delphi;
			this.DecompileSelected(sender, e);
		}

		internal void DecompileToTarget(NodeBase target, object sender)
		{
			if (sender == null) 
				return;

			IUpdateScope scope = (IUpdateScope)serviceProvider.GetService(typeof(IUpdateScope));
			if (scope != null)
				scope.BeginUpdate();

			try
			{
				string className = null;
				if (sender is NamedItem)
				{
					className = (sender as NamedItem).GetName();
					(sender as NamedItem).GetOwnerAssembly();
				}
				else
				{
					TypeItem first = (sender as NamedItem[])[0] as TypeItem;
					first.GetOwnerAssembly();
					className = first.DisplayName();
				}
				className = MakeSafeName(className);
				target.SetCaption(className);
				IUserInterface infoWindow = (IUserInterface)serviceProvider.GetService(typeof(IUserInterface));
				// OptimizeCode is cleared only for this converter. For example, Options equal to
				// OptimizeCode | Regioning gives a converter built with Regioning alone.
				CodeConverter decompiler = new CodeConverter(this.Options & ~DecompilerOptions.OptimizeCode, this.Conventions, false);

				lock (this)
				{
					// Three progress steps: conversion, status update, and the final increment
					// after the diagram is shown.
					target.SetMaximum(3);
					target.SetValue(0);
					try
					{
						try 
						{
							// pendingLanguage is copied once, inside the lock, so the whole run
							// uses one language.
							LanguageType lLanguage = pendingLanguage;
							if (lLanguage != LanguageType.IL)
							{
								CodeObject code = decompiler.Convert(sender, lLanguage);
								target.SetValue(target.GetValue() + 1);
								infoWindow.SetStatus(progressText);
								target.SetValue(target.GetValue() + 1);
								this.ShowMethodFlow(className, code);
							}
							else
							{
								// The IL path needs a TypeDefinition sender. Any other sender only
								// advances the progress without drawing anything.
								TypeDefinition definition = sender as TypeDefinition;
								TypeDefinition method = definition;
								if (method != null)
								{
									ArrayList blocks = MethodCollector.CollectBlocks(method);
									this.ShowBlockFlow(className, blocks);
								}
							}
							target.SetValue(target.GetValue() + 1);
						}
						catch(Exception ex)
						{
							infoWindow.AddMessage(StringTable.SegmentAt420Len20() + ex.Message);
							infoWindow.AddMessage(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex));
							infoWindow.GetMessageWindow().Activate();
						}
					}
					catch(Exception ex)
					{
						infoWindow.AddMessage(StringTable.SegmentAt420Len20() + ex.Message);
						infoWindow.AddMessage(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex));
						infoWindow.GetMessageWindow().Activate();
					}
				}
			}
			finally
			{
				if (scope != null)
					scope.EndUpdate();
			}
		}

		internal void DecompileToTargetWithLanguage(NodeBase target, object sender, LanguageType language)
		{
			if (sender == null) return;

			IUpdateScope scope = (IUpdateScope)serviceProvider.GetService(typeof(IUpdateScope));
			if (scope != null)
				scope.BeginUpdate();

			try
			{
				IMessageWindowFactory windows = (IMessageWindowFactory)serviceProvider.GetService(typeof(IMessageWindowFactory));
				LoadedAssembly fileItem = null;
				string className = null;

				NamedItem member = sender as NamedItem;
				if (member != null)
				{
					className = member.GetName();
					fileItem = member.GetOwnerAssembly();
				}
				else
				{
					TypeItem first = (sender as NamedItem[])[0] as TypeItem;
					fileItem = first.GetOwnerAssembly();
					className = first.DisplayName();
				}
				className = MakeSafeName(className);
				if (target != null)
					target.SetCaption(className);

				IILOMessages output = null;
				ICodeOutput outLine = null;
				IUserInterface infoWindow = (IUserInterface)serviceProvider.GetService(typeof(IUserInterface));
				CodeConverter decompiler = new CodeConverter(this.Options, this.Conventions, false);
				MessageFileWriter o_s = null;
				JalveVex.Windows.Forms.ISyntaxDocument syntaxDocument = null;

				try 
				{
					// The file name is the sanitized class name plus the extension, with invalid
					// file-name characters replaced. In window mode it only appears in the
					// statistics message.
					string fileName = Composer.StringsReplace(className + GetExtension(language, true), Path.GetInvalidFileNameChars());
					if ((this.Options & DecompilerOptions.DecompileToFile) != 0)
					{
						string decPath = this.GetOutputFolder(fileItem, language);
						fileName = Composer.FitFileName(decPath, fileName);
						fileName = Path.Combine(decPath, fileName);

						// Cancelling the prompt returns before anything is written. The outer
						// finally still ends the update scope.
						if (this.DecompileToFileOptions.PromptForFileName)
						{
							if (infoWindow.PromptForFileName(savePromptTitle, GetExtension(language, true).ToUpper() + StringTable.SegmentAt25386Len18() + GetExtension(language, true) + StringTable.SegmentAt25408Len6() + GetExtension(language, true) + StringTable.SegmentAt25376Len42(), ref fileName))
								className = fileName;
							else
								return;
						}

						o_s = new MessageFileWriter(fileName);
						outLine = new MessageSink(o_s);
					}
					else
					{
						// The window is found or created by class name plus extension and shown
						// with the language icon.
						output = (IILOMessages)windows.GetWindow(className + GetExtension(language, true), GetLanguageIcon(language), typeof(ISourceWindow), true);

						// Set the document to read-only such that it cannot receive any messages.
						syntaxDocument = (output as IServiceProvider).GetService(typeof(JalveVex.Windows.Forms.ISyntaxDocument)) as JalveVex.Windows.Forms.ISyntaxDocument;
						if (syntaxDocument != null)
						{
							string name = className + GetExtension(language, true);
							syntaxDocument.ReadOnly = true;
							ApplySyntaxScheme(syntaxDocument, language, serviceProvider);
							outLine = new SyntaxDocumentSink(syntaxDocument, name, language);
							(outLine as SyntaxDocumentSink).SetOutlining((JalveVex.Windows.Forms.SyntaxDocument.GlobalSyntaxSettings.OutlineOptions & QWhale.Editor.OutlineOptions.DrawButtons) != 0);

							SyntaxEdit editor1 = syntaxDocument as SyntaxEdit;
							if (editor1 != null)
							{
								// Enter and Leave keep CurrentDocument pointing at the focused
								// editor whose lexer is a NetSyntaxParser.
								editor1.Enter += new EventHandler(OnEditorEnter);
								editor1.Leave += new EventHandler(OnEditorLeave);
							}

							IBrowserSelection notifier = (IBrowserSelection)serviceProvider.GetService(typeof(IBrowserSelection));
							JalveVex.Windows.Forms.SyntaxDocument document1 = syntaxDocument as JalveVex.Windows.Forms.SyntaxDocument;
							if (document1 != null && notifier != null)
							{
								JalveVex.Windows.Forms.AssemblyBrowser a = notifier.GetBrowser() as JalveVex.Windows.Forms.AssemblyBrowser;
								if (a != null)
								{
									if (document1.AssociatedMember != null)
									{
										document1.GotFocus -= new EventHandler(OnExternalCodeFocus);
									}
									document1.AssociatedMember = a.Selected;
									document1.GotFocus += new EventHandler(OnExternalCodeFocus);
								}
							}

							// Setting CurrentDocument refreshes the menus. The banner text and
							// DoEvents let the window paint before the long conversion starts.
							this.CurrentDocument = syntaxDocument as JalveVex.Windows.Forms.SyntaxDocument;
							document1.Text = name + StringTable.SegmentAt14642Len72();
							Application.DoEvents();
						}
						else
							outLine = new MessageSink(output);
					}

					lock (this)
					{
						this.currentLanguage = language;
						if (target != null) 
						{
							// Three progress steps: conversion, status update, and writing.
							target.SetMaximum(3);
							target.SetValue(0);
						}
						try 
						{
							if ((this.Options & DecompilerOptions.OutputStatistics) != 0) 
							{
								infoWindow.AddMessage(string.Format(startFormatWithTime, fileName, DateTime.Now.ToLongTimeString()));
							}
							try 
							{
								CodeObject code = decompiler.Convert(sender, language);
								if (target != null) 
								{
									target.SetValue(target.GetValue() + 1);
								}

								if ((this.Options & DecompilerOptions.OutputStatistics) != 0) 
								{
									infoWindow.AddMessage(string.Format(parseDoneFormat, DateTime.Now.ToLongTimeString()));
								}

								TypeItem declaringType = null;
								if (sender is SymbolSource)
									declaringType = (sender as SymbolSource).GetDeclaringType();
								infoWindow.SetStatus(progressText);

								if (target != null) 
								{
									target.SetValue(target.GetValue() + 1);
								}

								if ((this.Options & DecompilerOptions.OutputStatistics) != 0) 
								{
									infoWindow.AddMessage(string.Format(generateStartFormat, DateTime.Now.ToLongTimeString()));
								}

								// The sink batches editor updates during writing. EndUpdate sits
								// in finally, so the document leaves update mode even when
								// WriteCodeOf throws.
								if (outLine is SyntaxDocumentSink)
								{
									(outLine as SyntaxDocumentSink).BeginUpdate();
								}

								try 
								{
									decompiler.WriteCodeOf(code, declaringType, this.CreateCodeGeneratorOptions(), (this.Options & DecompilerOptions.Regioning) != 0, outLine, language);
								}
								finally
								{
									if ((this.Options & DecompilerOptions.OutputStatistics) != 0) 
									{
										infoWindow.AddMessage(string.Format(finishedFormat, DateTime.Now.ToLongTimeString()));
									}
									if (outLine is SyntaxDocumentSink)
									{
										(outLine as SyntaxDocumentSink).EndUpdate();
									}
								}

								if (target != null) 
								{
									target.SetValue(target.GetValue() + 1);
								}
							}
							catch(Exception ex)
							{
								infoWindow.AddMessage(StringTable.SegmentAt420Len20() + ex.Message + StringTable.DecodeTextAt452Len4());
								infoWindow.AddMessage(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex) + StringTable.DecodeTextAt452Len4());
								infoWindow.GetMessageWindow().Activate();
							}
						}
						catch(Exception ex)
						{
							infoWindow.AddMessage(StringTable.SegmentAt420Len20() + ex.Message + StringTable.DecodeTextAt452Len4());
							infoWindow.AddMessage(StringTable.SegmentAt16722Len28() + ExceptionHelper.GetStackTrace(ex) + StringTable.DecodeTextAt452Len4());
							infoWindow.GetMessageWindow().Activate();
						}
					}
				}
				finally
				{
					// The file writer exists only in file mode. It is closed here even when
					// conversion failed or the prompt path returned.
					if (o_s != null)
						o_s.Dispose();
				}
			}
			finally
			{
				if (scope != null)
					scope.EndUpdate();
			}
		}

		/// <summary>
		/// Builds an embedded resource name from this class's namespace, a fixed folder segment, a
		/// per-language segment and a fixed suffix. ReadLexical uses it only for VB.
		/// </summary>
		private static string GetLexicalFilePath(LanguageType t)
		{
			string name = typeof(DecompilerManager).Namespace;
			name += StringTable.SegmentAt13400Len16();
			switch (t)
			{
				case LanguageType.CSharp:
					name += StringTable.SegmentAt7050Len4();
					break;
				case LanguageType.VB:
					name += StringTable.SegmentAt6586Len4();
					break;
				case LanguageType.Delphi:
					name += StringTable.SegmentAt6746Len6();
					break;
				case LanguageType.IL:
					name += StringTable.SegmentAt1214Len4();
					break;
				case LanguageType.MCPP:
					name += StringTable.SegmentAt6842Len6();
					break;
				default:
					name += StringTable.SegmentAt224Len4();
					break;
			}
			name += StringTable.SegmentAt13122Len14();
			return name;
		}

		/// <summary>
		/// Returns the cached XML scheme for a language. VB reads its scheme from the embedded
		/// resource, and the other listed languages take LanguageParser's built-in scheme. Unlisted
		/// languages store null, which the as-cast treats as a miss, so they are looked up again on
		/// every call.
		/// </summary>
		private static string ReadLexical(LanguageType it)
		{
			string v = schemeCache[it] as string;
			if (v == null)
			{
				using (LanguageParser p = new LanguageParser())
				{
					switch (it)
					{
						case LanguageType.CSharp:
							p.Language = Languages.CSharp;
							v = p.XmlScheme;
							break;
						case LanguageType.VB:
							{
								// GetManifestResourceStream returns null for a missing name, and
								// StreamReader then throws. ApplySyntaxScheme, the caller path,
								// swallows that exception.
								using (Stream strm = typeof(DecompilerManager).Assembly.GetManifestResourceStream(GetLexicalFilePath(it)))
								using (StreamReader sr = new StreamReader(strm))
									v = sr.ReadToEnd();
							}
							break;
						case LanguageType.Delphi:
							p.Language = Languages.Delphi;
							v = p.XmlScheme;
							break;
						case LanguageType.IL:
							p.Language = Languages.IL;
							v = p.XmlScheme;
							break;
						case LanguageType.MCPP:
							p.Language = Languages.ManagedC;
							v = p.XmlScheme;
							break;
					}
					schemeCache[it] = v;
				}
			}
			return v;
		}

		/// <summary>
		/// Creates a new lexer on every call. VB uses its scheme text; managed C++ and Delphi use a
		/// configured LanguageParser; unknown languages get a plain Parser. Every ISyntaxParser
		/// gets PostProcessing turned on and Indent turned off.
		/// </summary>
		private static ILexer GetLexerByLanguageType(LanguageType lt)
		{
			ILexer lexer = null;
			switch (lt)
			{
				case LanguageType.CSharp:
					lexer = new CsParser();
					break;
				case LanguageType.VB:
					{
						VbParser vb = new VbParser();
						vb.UseScheme = true;
						vb.XmlScheme = ReadLexical(lt);
						lexer = vb;
					}
					break;
				case LanguageType.MCPP:
					LanguageParser p = new LanguageParser();
					p.Language = Languages.ManagedC;
					lexer = p;
					break;
				case LanguageType.Delphi:
					LanguageParser _p = new LanguageParser();
					_p.Language = Languages.Delphi;
					lexer = _p;
					break;
				case LanguageType.IL:
					lexer = new ILParser();
					break;
				default:
					lexer = new QWhale.Syntax.Parser();
					break;
			}
			if (lexer is ISyntaxParser)
			{
				(lexer as ISyntaxParser).Options |= SyntaxOptions.PostProcessing;

				(lexer as ISyntaxParser).Options &= ~SyntaxOptions.Indent;
			}
			return lexer;
		}

		private static void ApplySyntaxScheme(JalveVex.Windows.Forms.ISyntaxDocument document, LanguageType toLanguage, IServiceProvider serviceProvider)
		{
			try
			{
				SyntaxEdit editor = document as SyntaxEdit;
				if (editor != null)
				{
					JalveVex.Windows.Forms.SyntaxDocument sd = document as JalveVex.Windows.Forms.SyntaxDocument;
					bool enableSyntax = false;
					IUserInterface ui = (IUserInterface)serviceProvider.GetService(typeof(IUserInterface));
					if (ui != null)
					{
						JalveVex.ILOGUI.Settings settings = ui.GetSettings() as JalveVex.ILOGUI.Settings;
						if (settings != null)
						{
							enableSyntax = (settings.GetInsertDecompilationOptions() & JalveVex.ILOGUI.InsertDecompilationOptions.InsertDecompilerSyntaxScheme) != 0;
						}
						editor.BackColor = ui.GetBackColor();
					}
					if (enableSyntax)
					{
						string ending = GetExtension(toLanguage, false);

						// The extension without its dot must be longer than one character for a
						// lexer to be attached.
						if (ending != null && ending.Length > 1)
						{
							ILexer l = GetLexerByLanguageType(toLanguage);
							if (l != null)
							{
								// Off the editor's thread, the lexer is attached by marshalling
								// SyntaxDocument.AttachLexer through Invoke. On its thread, it is
								// set directly on the text source.
								if (editor.InvokeRequired)
									editor.Invoke(new AttachLexerHandler(sd.AttachLexer), new object[] { l });
								else
									((QWhale.Editor.TextSource.ITextParsing)editor.Source).Lexer = l;
							}
							Application.DoEvents();
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		internal void OnDelphiDecompile(object sender, EventArgs e) 
		{
			this.DecompileSelection(sender, LanguageType.Delphi);
		}

		internal void OnMcppDecompile(object sender, EventArgs e) 
		{
			this.DecompileSelection(sender, LanguageType.MCPP);
		}

		/// <summary>
		/// When the sender is a menu button whose text differs from the None language name, the
		/// parent button's image is set to the icon of the language just used.
		/// </summary>
		internal void UpdateMenuIcon(object sender, LanguageType toLang) 
		{
			MenuButtonItem menu = sender as MenuButtonItem;
			if (menu != null && menu.Text != GetLanguageName(LanguageType.None))
			{
				MenuItemBase parent = menu.Parent;
				if (parent != null)
				{
					Bitmap img = GetLanguageIcon(toLang);
					if (img != null)
						((ImageItemBase)parent).Image = img;
				}
			}
		}

		internal void OnCSharpDecompile(object sender, EventArgs e) 
		{
			this.DecompileSelection(sender, LanguageType.CSharp);
		}

		internal void OnVbDecompile(object sender, EventArgs e) 
		{
			this.DecompileSelection(sender, LanguageType.VB);
		}

		private void StartAssemblyTask(object sender, Hashtable classes, LanguageType language)
		{
			ITaskScheduler scheduler = (ITaskScheduler)serviceProvider.GetService(typeof(ITaskScheduler));
			IUserInterface ui = serviceProvider.GetService(typeof(IUserInterface)) as IUserInterface;
			MessageSink sa = (ui != null) ? new MessageSink(ui.GetMessageWindow()) : null;
			try
			{
				AssemblyDecompileTask task = new AssemblyDecompileTask(this, classes, language, sender);
				if (scheduler != null)
					scheduler.QueueTask(task, this.DecompilationPriority);
				else
					task.Run();
			}
			catch (Exception ex)
			{
				if (ex is ThreadAbortException)
				{
					if (sa != null)
						sa.ShowWarning(StringTable.SegmentAt16170Len48());
					else
						MessageBox.Show(StringTable.SegmentAt16170Len48());
				}
				else if (sa != null)
				{
					sa.ShowError(ex.Message + StringTable.DecodeTextAt452Len4());
					sa.ShowError(ExceptionHelper.GetStackTrace(ex) + StringTable.DecodeTextAt452Len4());
				}
				else
					ErrorDialog.Show(ex);
			}
		}

		/// <summary>
		/// Collects the distinct reference paths of every existing project assembly, after alias
		/// expansion, then loads each one with the project as context. Missing files and null
		/// entries are skipped.
		/// </summary>
		private void LoadReferencedAssemblies(JalveVex.ILOMD.Options.Project project)
		{
			ArrayList references = new ArrayList();
			for (int i = 0; i < project.AssemblyList.Count; i++)
			{
				JalveVex.ILOMD.Options.AssemblyFileName fileName = project.AssemblyList[i];
				if (fileName != null)
				{
					string path = project.GetAbsolutePath(fileName.Name);
					if (PathAliases.IsAlias(path))
						path = PathAliases.Expand(path);
					if (File.Exists(path))
					{
						LoadedAssembly assembly = AssemblyCache.Load(path);
						if (assembly != null)
						{
							ResourceEntry[] entries = assembly.GetReferences();
							if (entries != null)
							{
								for (int j = 0; j < entries.Length; j++)
								{
									string location = entries[j].GetPath();
									if (!references.Contains(location))
										references.Add(location);
								}
							}
						}
					}
				}
			}
			for (int i = 0; i < references.Count; i++)
			{
				AssemblyCache.Load(references[i] as string, project);
			}
		}

		private void DecompileSelection(object sender, LanguageType tolanguage)
		{
			if ((this.Options & DecompilerOptions.DecompileToFile) != 0) 
			{
				IUserInterface ui = (IUserInterface)serviceProvider.GetService(typeof(IUserInterface));
				ui.SetStatus(progressText);
				IBrowserSelection nodeManager = (IBrowserSelection)serviceProvider.GetService(typeof(IBrowserSelection));
				Hashtable item = null;
				if (nodeManager != null)
				{
					this.LoadReferencedAssemblies(nodeManager.GetProject());
				}

				if (this.DecompileToFileOptions.PromptForSelection)
				{
					JalveVex.ILOMD.Options.Project project = nodeManager.GetProject();
					item = ClassSelector.SelectClasses(StringTable.SegmentAt25604Len60(), StringTable.SegmentAt12066Len90(), ui, project);
				}
				else if (nodeManager != null)
				{
					NamedItem selected = nodeManager.GetSelectedItem();
					if (selected != null)
					{
						if (selected is LoadedAssembly || selected is NamespaceItem)
						{
							// A selected namespace maps to its assembly, and every namespace of
							// that assembly is added, not only the selected one.
							LoadedAssembly assembly = selected is LoadedAssembly ? selected as LoadedAssembly : selected.GetAssembly();
							string assemblyName = assembly.GetName();
							item = new Hashtable();
							Hashtable sub = new Hashtable();
							item[assemblyName] = sub;
							string[] namespaces = assembly.GetTypeNames();
							for (int i = 0; i < namespaces.Length; i++)
							{
								ArrayList types = new ArrayList(assembly.GetNestedTypes(namespaces[i], false));
								// Null namespaces become empty strings because Hashtable rejects
								// null keys.
								string nameSpace = namespaces[i] != null ? namespaces[i] : string.Empty;
								sub[nameSpace] = types;
							}
						}
						else if (selected is TypeItem)
						{
							TypeItem type = selected as TypeItem;
							string assemblyName = type.GetOwnerAssembly().GetName();
							string nameSpace = type.GetNamespace();
							if (nameSpace == null)
								nameSpace = string.Empty;
							Hashtable sub = new Hashtable();
							ArrayList tmp = new ArrayList();
							tmp.Add(type);
							sub[nameSpace] = tmp;
							item = new Hashtable();
							item[assemblyName] = sub;
						}
						else if (selected is SymbolSource)
						{
							SymbolSource symbol = selected as SymbolSource;
							TypeItem declaringType = symbol.GetDeclaringType();
							string assemblyName = (declaringType != null ? declaringType.GetOwnerAssembly() : ((NamedItem)symbol).GetOwnerAssembly()).GetName();
							string nameSpace = declaringType != null ? declaringType.GetNamespace() : string.Empty;
							if (nameSpace == null)
								nameSpace = string.Empty;
							Hashtable sub = new Hashtable();
							ArrayList tmp = new ArrayList();
							// A symbol without a declaring type adds a null entry.
							// FilterOutSelectedMembers drops it later, so nothing is written for
							// it.
							tmp.Add(declaringType);
							sub[nameSpace] = tmp;
							item = new Hashtable();
							item[assemblyName] = sub;
						}
					}
					else if (nodeManager.GetSelectedItems() != null)
					{
						NamedItem[] nodes = nodeManager.GetSelectedItems();
						if (nodes.Length != 0)
						{
							Hashtable sub = new Hashtable();
							// In a multi-selection, every item is filed under the first item's
							// namespace and assembly.
							TypeItem first = nodes[0] as TypeItem;
							string nameSpace = first.GetNamespace();
							LoadedAssembly assembly = first.GetOwnerAssembly();
							if (nameSpace == null)
								nameSpace = string.Empty;
							sub[nameSpace] = new ArrayList(nodes);
							item = new Hashtable();
							item[assembly.GetName()] = sub;
						}
					}
				}

				// No task starts when there is no selection or the table is empty.
				if (item != null && item.Count > 0)
				{
					this.StartAssemblyTask(sender, item, tolanguage);
				}
			}
			else
			{
				IBrowserSelection nodeManager = (IBrowserSelection)serviceProvider.GetService(typeof(IBrowserSelection));
				if (nodeManager != null)
				{
					object stk = null;
					if (nodeManager.GetSelectedItem() != null)
						stk = nodeManager.GetSelectedItem();
					else if (nodeManager.GetSelectedItems() != null)
						stk = nodeManager.GetSelectedItems();

					this.StartDecompileTask(sender, stk, tolanguage);
				}
			}
		}

		public bool IsConfigurable() 
		{
			return true;
		}

		/// <summary>
		/// Shows a property grid over this manager itself, then persists whatever was changed.
		/// </summary>
		public void Configure() 
		{
			PropertiesDialog dialog = new PropertiesDialog(this, false);
			dialog.Text = string.Format(configureTitleFormat, this.PluginName);
			IWin32Window owner = serviceProvider.GetService(typeof(IWin32Window)) as IWin32Window;
			dialog.ShowDialog(owner);
			RefreshToolbar();
		}

		public void ResetHotKey() 
		{
			hotKey = Shortcut.F6;
			RefreshToolbar();
		}

		/// <summary>
		/// Despite its name, this only saves the current property values under PluginName through
		/// SettingsStore.Save.
		/// </summary>
		internal void RefreshToolbar()
		{
			SettingsStore.Save(this, this.PluginName);
		}

		internal NamingConventions Conventions
		{
			get
			{
				if (namingConventions == null)
					namingConventions = NamingConventions.CreateDefault();
				return namingConventions;
			}
		}

		/// <summary>
		/// When SettingsStore.Load finds no stored settings, the plugin is registered with
		/// RegistrySettings.
		/// </summary>
		internal void EnsureRegistered()
		{
			if (!SettingsStore.Load(this, this.PluginName))
				RegisterPlugin();
		}

		internal void RegisterPlugin()
		{
			// GetEntryAssembly is null when the process was not started from a managed entry
			// point. In that case the key uses a fixed prefix with the plugin name instead of the
			// company and product names.
			Assembly assembly = Assembly.GetEntryAssembly();
			string keyName = (assembly != null) ? StringTable.SegmentAt9322Len18() + AssemblyInfoHelper.GetCompanyName(assembly) + StringTable.SegmentAt5284Len2() + AssemblyInfoHelper.GetProductName(assembly) + StringTable.SegmentAt5284Len2() + this.PluginName :
				StringTable.SegmentAt10618Len72() + this.PluginName;
			RegistrySettings.Register(this, keyName);
		}

		[DefaultValue(DecompilerOptions.OptimizeCode | DecompilerOptions.DecompileNestedClasses | DecompilerOptions.Regioning)]
		public DecompilerOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		[DefaultValue(ThreadPriority.Normal)]
		[Description("Gets/sets decompilation tasks(threads) priority.")]
		public ThreadPriority DecompilationPriority
		{
			get
			{
				return decompilationPriority;
			}
			set
			{
				decompilationPriority = value;
			}
		}

		[Description("Options that used on the decompilation to disk")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DecompileToFileOptions DecompileToFileOptions
		{
			get
			{
				return decompileToFileOptions;
			}
		}

		[Description("Hot Key that used to start decompilation")]
		[DefaultValue(Shortcut.F6)]
		public Shortcut HotKey
		{
			get
			{
				return hotKey;
			}
			set
			{
				hotKey = value;
			}
		}

		[DefaultValue(LanguageType.None)]
		[Description("Default language that used for decompilation")]
		public LanguageType DefaultLanguage
		{
			get
			{
				return defaultLanguage;
			}
			// Also moves the split button's default action to the new language straight away.
			set
			{
				defaultLanguage = value;
				currentLanguage = defaultLanguage;
			}
		}

		[DefaultValue(LanguageType.CSharp)]
		[Description("Default language that used for visual decompilation")]
		public LanguageType VisualDecompilerLanguage
		{
			get
			{
				return visualDecompilerLanguage;
			}
			set
			{
				visualDecompilerLanguage = value;
			}
		}

		/// <summary>
		/// Matches the file's extension against each language's dotted extension with an ordinal,
		/// case-sensitive comparison. An extension differing only in case returns null. None is
		/// included, so its default extension maps to the unknown icon.
		/// </summary>
		public Image GetFileImage(string name)
		{
			string ext = Path.GetExtension(name);
			foreach (LanguageType lt in Enum.GetValues(typeof(LanguageType)))
			{
				if (GetExtension(lt, true) == ext)
				{
					return GetLanguageIcon(lt);
				}
			}
			return null;
		}

		/// <summary>
		/// For a matching extension, creates a syntax document on the host's provider, applies the
		/// scheme, then loads the file as plain text. Unmatched extensions return null.
		/// </summary>
		public Control OpenFileView(string name)
		{
			string ext = Path.GetExtension(name);
			foreach (LanguageType lt in Enum.GetValues(typeof(LanguageType)))
			{
				if (GetExtension(lt, true) == ext)
				{
					JalveVex.Windows.Forms.SyntaxDocument doc = new JalveVex.Windows.Forms.SyntaxDocument(serviceProvider);
					ApplySyntaxScheme(doc, lt, serviceProvider);
					SyntaxEdit result = doc as SyntaxEdit;
					((JalveVex.Windows.Forms.ISyntaxDocument)doc).LoadFile(name, RichTextBoxStreamType.PlainText);
					return result;
				}
			}
			return null;
		}

		public void OnFileClosed(string fileItemFilePath)
		{
		}

		/// <summary>
		/// A new array is built on each read, so callers cannot change the stored values.
		/// </summary>
		public string[] Aliases
		{
			get
			{
				return new string[] {
					StringTable.DecodeTextAt16474Len14(),
					StringTable.DecodeTextAt21000Len14(),
					StringTable.SegmentAt8184Len22(),
					StringTable.SegmentAt7928Len14(),
					StringTable.SegmentAt7668Len16(),
					StringTable.SegmentAt7338Len22()
				};
			}
		}

		/// <summary>
		/// Lists the dotted extensions of the five concrete languages. The default extension used
		/// for None is not included.
		/// </summary>
		public string[] Extensions
		{
			get
			{
				return new string[] {
					GetExtension(LanguageType.IL, true),
					GetExtension(LanguageType.CSharp, true),
					GetExtension(LanguageType.VB, true),
					GetExtension(LanguageType.MCPP, true),
					GetExtension(LanguageType.Delphi, true)
				};
			}
		}

		public bool ShouldOpenWith(IDecompileSettings settings)
		{
			return true;
		}

		/// <summary>
		/// The editor becomes current only when its lexer is a NetSyntaxParser; otherwise
		/// CurrentDocument is cleared.
		/// </summary>
		private void OnEditorEnter(object sender, EventArgs e)
		{
			SyntaxEdit editor = sender as SyntaxEdit;

			this.CurrentDocument = ((editor.Lexer is NetSyntaxParser) ? editor as JalveVex.Windows.Forms.SyntaxDocument : null);
		}

		private void OnEditorLeave(object sender, EventArgs e)
		{
			// Only the document that is current is cleared, so a Leave from another editor does
			// not reset it.
			if (sender == this.CurrentDocument)
				this.CurrentDocument = null;
		}

		/// <summary>
		/// Runs once before first use. It fills the shared format and caption strings and creates
		/// the scheme cache used by ReadLexical.
		/// </summary>
		static DecompilerManager()
		{
			pluginName = StringTable.DecodeTextAt15752Len34();
			finishedFormat = StringTable.DecodeTextAt6426Len60();
			generateStartFormat = StringTable.DecodeTextAt10308Len60();
			parseDoneFormat = StringTable.DecodeTextAt3898Len68();
			startFormatWithTime = StringTable.DecodeTextAt2756Len64();
			startFormat = StringTable.DecodeTextAt1618Len52();
			savePromptTitle = StringTable.DecodeTextAt30768Len82();
			ilMenuTitle = StringTable.DecodeTextAt30480Len22();
			progressText = StringTable.DecodeTextAt30062Len164();
			schemeCache = new Hashtable();
			configureTitleFormat = StringTable.DecodeTextAt27368Len38();
		}

		internal class MessageFileWriter : IILOMessages, IDisposable
		{
			private StreamWriter writer;

			internal MessageFileWriter(string fileName)
			{
				string directory = Path.GetDirectoryName(fileName);
				// The target folder is created first. FileMode.Create then truncates any existing
				// file.
				if (!Directory.Exists(directory))
					Directory.CreateDirectory(directory);
				FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				// Encoding.UTF8 makes StreamWriter emit a byte order mark at the start of the new
				// file.
				writer = new StreamWriter(stream, Encoding.UTF8);
			}

			public void AddLine(string msg)
			{
				writer.WriteLine(msg);
			}

			public void Activate()
			{
			}

			public void Add(string msg)
			{
				writer.Write(msg);
			}

			public void Clear()
			{
				// Text still buffered goes out first, so that none of it lands after the cut.
				writer.Flush();
				// FileStream.SetLength moves the position back to the new length when it lay
				// beyond it, so later writes start at offset zero. No byte order mark is written
				// again.
				writer.BaseStream.SetLength(0L);
			}

			public bool IsRtf
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Both AddFormatted overloads drop the syntax id or color and write the raw text.
			/// </summary>
			public void AddFormatted(string msg, JalveVex.Common.SyntaxId id)
			{
				Add(msg);
			}

			public void AddFormatted(string msg, Color color)
			{
				Add(msg);
			}

			public void BeginUpdate()
			{
			}

			public void EndUpdate()
			{
			}

			/// <summary>
			/// Closing also closes the underlying FileStream. The null guard makes a second Dispose
			/// do nothing.
			/// </summary>
			public void Dispose()
			{
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
		}
	}
}
