/*
 * Lets the user paste lines of text, turns them into a tree of methods from the current project's
 * assemblies, and expands that tree along call-graph children on demand. Each edit runs
 * ProcessSettings, which enables the button and turns on chain mode when a line holds "!!". In
 * chain mode the button builds one chain of nodes from "assembly;token" lines, with the last line
 * as the root. Otherwise it finds a type named by the last path-like line and lists its matching
 * methods. Expanding a node asks the CallGraph made by the last click for children, and focusing a
 * node passes its member to the project provider.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalveVex.ILOMD.Options;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using App.Resources;
using AssemblyImage = App.Resources.BoxedValue;
using AssembliesCollector = App.Resources.ValueBoxer;
using IMemberEntry = App.Resources.TableEntry;
using IMemberInfo = App.Resources.TableEntry;
using ITypeEntry = App.Resources.MetadataType;
using ITypeMember = App.Resources.MemberItem;
using IMethodReference = App.Resources.MethodDefinition;
using IAssemblyReference = App.Resources.AssemblyReference;

namespace App
{
    internal partial class MethodTreeControl :
      UserControl
  {
    #region Fields

    Button btn;
    TextBox txt;
    AssemblyBrowser brw;
    Label label1;
    Panel panel1;
    Label label2;
    CheckBox fltAll;
    IContainer components;
    IServiceProvider services;

    /// <summary>
    /// Taken from the project provider in the service constructor. It is null without services, and
    /// then ProcessSettings keeps the button disabled.
    /// </summary>
    Project project;
    /// <summary>
    /// The project's save directory, always ending in a separator so a bare file name can be
    /// appended, as GetConvInProj and GetProject do. It is null when no project was found.
    /// </summary>
    string path;
    /// <summary>
    /// Filtered lines from the last click. A node's Tag is an index into this array, and that
    /// node's children compare their names against the entry at Tag - 1.
    /// </summary>
    string[] lastMethodItems;
    /// <summary>
    /// Created again by each click that finds something to show, and read by
    /// brw_NodeExpandChanging, so a click must come before any expansion.
    /// </summary>
    CallGraph bComp;
    JalveVex.ILOGUI.Settings Settings;

    #endregion

    #region Constructors

    public
MethodTreeControl(
) {
      SuspendLayout();
      InitializeComponent();
      // The browser is built here, not in the designer code, and docked into panel1. With
      // ClearNodesOnCollapse off, loaded children stay after a collapse, so the empty-items check
      // in brw_NodeExpandChanging loads each node only once.
      brw = new AssemblyBrowser();
      brw.BorderStyle = BorderStyle.FixedSingle;
      brw.Name = "brw";
      brw.BackColor = SystemColors.Info;
      brw.TabIndex = 4;
      brw.NodeExpandChanging += brw_NodeExpandChanging;
      brw.NodeFocusChange += brw_NodeFocusChange;
      brw.Dock = DockStyle.Fill;
      brw.ClearNodesOnCollapse = false;
      panel1.Controls.Add(brw);
      ResumeLayout(true);
    }

    private
void brw_NodeFocusChange(
      object sender,
      NodeBase e
) {
      // Only a node gaining focus counts, and nothing happens while the browser reports it is
      // updating. BeginInvoke queues NodeFocusChanged, so ShowMember runs after the browser has
      // finished handling this event.
      if (e != null && e.Focused) {
        BrowserNode bn = e as BrowserNode;

        if (bn == null) {
          return;
        }
        AssemblyBrowser abrw = bn.AssemblyBrowser;
        if (abrw == null || abrw.IsUpdating) {
          return;
        }
        abrw.BeginInvoke(new NodeCallback(NodeFocusChanged), e);
      }
    }

    private
void NodeFocusChanged(
      NodeBase node
) {
      BrowserNode bn = node as BrowserNode;
      if (bn != null && services != null) {
        IProjectProvider provider;
        provider = services.GetService(typeof(IProjectProvider)) as IProjectProvider;
        if (provider != null) {
          // ConnectedTo may be a definition swapped in during expansion, so the member shown is
          // the one the node points to now.
          provider.ShowMember(
            bn.ConnectedTo as IMemberInfo
            );
        }
      }
    }

    public
MethodTreeControl(
      IServiceProvider services
  )
      : this(){
      this.services = services;
      // Every lookup is checked for null, so a missing host or provider only leaves Settings,
      // project or path null.
      if (services != null) {
        IHostContext host;
        host = (IHostContext)services.GetService(typeof(IHostContext));

        if (host != null) {
          Settings = (JalveVex.ILOGUI.Settings)host.GetSettings();
        }
        IProjectProvider cps;
        cps = (IProjectProvider)services.GetService(typeof(IProjectProvider));
        if (cps != null) {
          project = cps.GetProject();
        }
        if (project != null) {
          path = project.GetAbsolutePath(project.SaveToDirectory);
          // Example: a save directory of C:\out becomes C:\out\, so later code can write path +
          // "Lib.dll".
          if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())) {
            path += Path.DirectorySeparatorChar;
          }
        }
      }
    }

    #endregion

    #region Methods

    protected
override
void Dispose(
      bool disposing
) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
        // The call graph is released; the loaded assemblies stay in AssembliesCollector, which
        // the browser shares.
        bComp = null;
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Designer layout for the text box, button, checkbox, labels and the panel that later hosts
    /// the browser. It must run before the constructor adds brw to panel1.
    /// </summary>
    private
void InitializeComponent(
) {
      btn = new Button();
      txt = new TextBox();
      label1 = new Label();
      panel1 = new Panel();
      label2 = new Label();
      fltAll = new CheckBox();
      SuspendLayout();
      // The size comes first: Mono anchors each control to the size the parent has when it is added.
      Size = new Size(474, 419);
      btn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      btn.BackColor = SystemColors.Info;
      btn.Enabled = false;
      btn.FlatStyle = FlatStyle.Popup;
      btn.Location = new Point(354, 155);
      btn.Name = "btn";
      btn.Size = new Size(112, 32);
      btn.TabIndex = 2;
      btn.Text = "Extract methods";
      btn.UseVisualStyleBackColor = false;
      btn.Click += btn_Click;
      txt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      txt.BackColor = SystemColors.Info;
      txt.BorderStyle = BorderStyle.FixedSingle;
      txt.Location = new Point(8, 24);
      txt.Multiline = true;
      txt.Name = "txt";
      txt.ScrollBars = ScrollBars.Vertical;
      txt.Size = new Size(458, 125);
      txt.TabIndex = 0;
      txt.WordWrap = false;
      txt.TextChanged += txt_TextChanged;

      label1.AutoSize = true;
      label1.Location = new Point(8, 0);
      label1.Name = "label1";
      label1.Size = new Size(69, 13);
      label1.TabIndex = 5;
      label1.Text = "Attach string:";
      panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      panel1.Location = new Point(8, 242);
      panel1.Name = "panel1";
      panel1.Size = new Size(458, 174);
      panel1.TabIndex = 3;

      label2.AutoSize = true;
      label2.Location = new Point(8, 215);
      label2.Name = "label2";
      label2.Size = new Size(109, 13);
      label2.TabIndex = 7;
      label2.Text = "Selected Attaches:";
      fltAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      fltAll.AutoSize = true;
      fltAll.FlatStyle = FlatStyle.Flat;
      fltAll.Location = new Point(329, 193);
      fltAll.Name = "fltAll";
      fltAll.Size = new Size(137, 17);
      fltAll.TabIndex = 1;
      fltAll.Text = "Filter lines on each Proj";
      fltAll.UseVisualStyleBackColor = true;

      BackColor = SystemColors.Window;
      Controls.Add(fltAll);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(txt);
      Controls.Add(panel1);
      Controls.Add(btn);
      Name = "AttachedMethodBrowser";
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private
void ProcessSettings(
) {
      // The button needs both text and a project. This code only sets the checkbox and never
      // clears it, so it stays checked until the user clears it.
      btn.Enabled = txt.Text != string.Empty && project != null;
      if (txt.Lines.Length > 0) {
        for (int i = 0; i < txt.Lines.Length; i++) {
          if (txt.Lines[i].Contains(@"!!")) {
            fltAll.Checked = true;
          }
        }
      }
    }

    private
string[] AnalyzeGlobalStrings(
      string[] lines
) {
      ArrayList dt;
      dt = new ArrayList();

      // Keeps only lines that look like a path with an extension: a backslash with a dot somewhere
      // after it. First, everything up to and including the first "ENVIRONMENT" is cut off.
      // Example: "set ENVIRONMENT C:\bin\Lib.dll" becomes "C:\bin\Lib.dll" and is kept, while
      // "Lib.dll" has no backslash and is dropped.
      for (int i = 0; i < lines.Length; i++) {
        string line;
        line = lines[i];

        string prefix;
        prefix = "ENVIRONMENT";

        int x;
        x = line.IndexOf(prefix);

        if (x != -1) {
          line = line.Remove(0, x + prefix.Length);
          line = line.Trim();
        }
        
        int p;
        p = line.IndexOf(@"\");
        if (p != -1) {
          if (line.IndexOf(".", p) != -1) {
            dt.Add(line);
          }
        }
      }
      return (string[])dt.ToArray(typeof(string));
    }

    private
string[] AnalyzeStrings(
      string[] lines
) {
      ArrayList dt;
      dt = new ArrayList();

      for (int i = 0; i < lines.Length; i++) {
        string line;
        line = lines[i];
        // Drops marker lines: the "!!" line that turned chain mode on in ProcessSettings, and any
        // line holding "**". Empty input gives an empty array, which btn_Click treats as nothing
        // to show.
        if (
          !line.Contains(@"!!")
          &&
          !line.Contains(@"**")
          ) {
          dt.Add(line);
        }
      }
      return (string[])dt.ToArray(typeof(string));
    }

    internal
string GetMemberName(
      IMemberInfo ic
) {
      string fp;
      fp = string.Empty;

      // Returns an empty string for null, so comparing it with a text line never matches.
      if (ic != null) {
        fp += AssemblyImage.FormatName(ic, NameFormat.FullName);
      }
      return fp;
    }

    private
bool IsConvInProj(
      IMemberEntry ic
) {
      string fn;
      // Matches by file name only, ignoring directories, so a member loaded from a copy elsewhere
      // still counts as belonging to a project assembly.
      fn = Path.GetFileName(((IMemberInfo)ic).Module().Location());

      foreach (AssemblyFileName afn in project.AssemblyList) {
        string trg;
        trg = Path.GetFileName(project.GetAbsolutePath(afn.Name));

        if (trg == fn) {
          return true;
        }
      }
      return false;
    }

    private
AssemblyImage GetSourceAssembly(
      IMemberEntry ic
) {
      if (ic != null) {
        AssemblyImage asm;
        asm = ((IMemberInfo)ic).Module();

        if (asm != null) {
          string fn;
          fn = Path.GetFileName(asm.Location());

          // Like IsConvInProj it matches on the file name, but it loads the assembly from the
          // project's own path rather than from the member's location.
          foreach (AssemblyFileName afn in project.AssemblyList) {
            string trg;
            trg = project.GetAbsolutePath(afn.Name);

            if (Path.GetFileName(trg) == fn) {
              return AssembliesCollector.LoadAssembly(trg);
            }
          }
        }
      }
      return null;
    }

    private
AssemblyImage GetConvInProj(
      IMemberEntry ic
) {
      if (ic != null) {
        AssemblyImage asm;
        asm = ((IMemberInfo)ic).Module();

        if (asm != null) {
          foreach (AssemblyFileName afn in project.AssemblyList) {
            string trg;
            trg = project.GetAbsolutePath(afn.Name);

            // Here the full location must equal the project path. The match is then loaded again
            // from the save directory under the same file name.
            if (trg == asm.Location()) {
              string path;
              path = Path.GetFileName(trg);

              path = this.path + path;

              return AssembliesCollector.LoadAssembly(path);
            }
          }
        }
      }
      return null;
    }

    private
IMemberEntry Convert(
      IMemberEntry orig
) {
      // For a member of a project assembly, resolves the same metadata token again in the assembly
      // from GetSourceAssembly, so the result comes from the project's copy. Members of other
      // assemblies come back unchanged. A null result means the assembly could not be matched or
      // the token did not resolve; callers then skip the node or fall back to the original.
      if (
        orig != null
        &&
        IsConvInProj(orig)
        ) {
        int ti;
        ti = ((IMemberInfo)orig).MetadataToken();

        AssemblyImage asm;
        asm = GetSourceAssembly(orig);

        if (asm == null) {
          return null;
        }
        return asm.ResolveToken(ti) as IMemberEntry;
      }
      return orig;
    }

    private
void brw_NodeExpandChanging(
      object sender,
      NodeBase e
) {
      // Loads children only the first time a collapsed node with no items is expanded.
      if (
        e != null
        &&
        e.Expanded == false
        &&
        e.Items.Count == 0
        ) {
        this.Cursor = Cursors.WaitCursor;
        try {
          BrowserNode node = e as BrowserNode;
          node.Items.Clear();

          IMemberEntry mi;
          mi = node.ConnectedTo as IMemberEntry;

          IMemberEntry[] pmis;
          // bComp must have been created by btn_Click before this runs.
          pmis = (IMemberEntry[])bComp.GetChildren(mi);

          if (pmis != null && pmis.Length > 0) {
            int li;
            // Children sit one step closer to the start of lastMethodItems. Example with three
            // lines: the root has Tag 2, its children compare against lastMethodItems[1],
            // grandchildren against [0], and deeper nodes get -1 and are never bold.
            li = (int)node.Tag - 1;

            foreach (IMemberEntry cp in pmis) {
              IMemberEntry pd;
              pd = cp;

              BrowserNode bn;
              bn = new MethodNode(pd, brw);
              bn.Tag = li;

              IMemberEntry fc;
              fc = Convert(pd);

              // A child whose conversion gives null is not added at all.
              if (fc != null) {
                bn.Text = GetInfo(fc);

                if (
                  li >= 0
                  &&
                  lastMethodItems != null
                  &&
                  GetMemberName((IMemberInfo)pd) == lastMethodItems[li]
                  ) {
                  bn.NodeFlags = NodeFlags.Bold;

                  // A bold method reference above the lowest level is replaced by its definition,
                  // resolved in the save-directory copy of the converted member's assembly, so its
                  // children come from the definition. GetConvInProj returns null for assemblies
                  // outside the project, and then the node keeps the reference.
                  if (li > 0 && ((IMemberInfo)pd).Kind() == MetadataKind.MethodRef) {
                    IMemberEntry pdt;

                    pdt = GetConvInProj(fc)?.ResolveMethod(pd as IMethodReference);

                    if (pdt != null) {
                      pd = pdt;
                      bn.ConnectedTo = pdt;
                    }
                  }
                }
                node.Items.Add(bn);

                try {
                  object[] cks;
                  // Children are looked up for the member after any swap. A failure here only
                  // leaves the expander off, and the member's name, the message and the details
                  // are logged.
                  cks = bComp.GetChildren(pd);

                  bn.HasChildren = cks != null && cks.Length > 0;
                } catch (Exception ex) {
                  IHostContext ils;
                  ils = (IHostContext)services.GetService(typeof(IHostContext));

                  if (ils != null) {
                    ils.Log(
                      "Exception in assembly: " + ((IMemberInfo)pd).GetFullName()
                      );

                    ils.Log(
                      ex.Message
                      );

                    ils.Log(
                      DiagnosticsHost.ExceptionInfo.GetDetails(ex)
                      );
                  }
                }
              }
            }
          }
        } finally {
          this.Cursor = Cursors.Default;
        }
      }
    }

    private
string GetInfo(
      IMemberEntry ic
) {
      // The text has the form "OuterType --> signature", the same arrow that GetProject splits a
      // line on.
      return ((IMemberInfo)((ITypeMember)ic).OuterType()).Name() + " --> " +
        AssemblyImage.FormatName((IMemberInfo)ic, NameFormat.Signature);
    }

    private
void Explore(
      int index,
      string[] dt,
      IMemberEntry[] methodLines
) {
      // The roots are only those project-type methods whose full name equals the chosen line,
      // ignoring case. Each root is bold, its Tag is the line's index so its children compare
      // against the line before it, and HasChildren is set to true so calls are only looked up on
      // expansion.
      brw.Rows.Items.Clear();

      string projLine;
      projLine = dt[index];

      for (int i = 0; i < methodLines.Length; i++) {
        if (
          string.Compare(GetMemberName((IMemberInfo)methodLines[i]), projLine, true) == 0) {
          IMemberEntry fln;
          fln = Convert(methodLines[i]);

          BrowserNode bn;
          bn = new MethodNode(methodLines[i], brw);
          bn.NodeFlags = NodeFlags.Bold;
          bn.Tag = index;
          bn.Text = GetInfo(fln ?? methodLines[i]);
          bn.HasChildren = true;
          brw.Rows.Items.Add(bn);
        }
      }
    }

    private
ITypeEntry GetProject(
      string projFileName
) {
      // The text is cut after the last dot, keeping the dot, and then cut again before the last "
      // --> ". The part before the arrow is the type name being searched for. If either marker is
      // missing, the whole text is searched for, and is found nowhere.
      projFileName = projFileName.Substring(0, projFileName.LastIndexOf(".") + 1);
      string projSimpleName;
      projSimpleName = projFileName.LastIndexOf(" --> ") < 0 ? projFileName : projFileName.Substring(0, projFileName.LastIndexOf(" --> "));

      IHostContext asl;

      foreach (AssemblyFileName afn in project.AssemblyList) {
        string path;
        path = project.GetAbsolutePath(afn.Name);
        // Searches the copies in the save directory, not the project paths. Missing files are
        // skipped, a load failure is logged and the search moves on, and the first type whose
        // simple name matches is returned.
        path = this.path + Path.GetFileName(path);

        try {
          if (File.Exists(path)) {
            ITypeEntry[] sti;
            sti = AssembliesCollector.LoadAssembly(path).GetTypeDefinitions(true);

            foreach (ITypeEntry isl in sti) {
              if (((IMemberInfo)isl).Name() == projSimpleName) {
                return isl;
              }
            }
          }
        } catch (Exception ex) {
          IHostContext host;
          host = services.GetService(typeof(IHostContext)) as IHostContext;
          if (host != null) {
            host.LogException(ex);
          }
        }
      }

      // Reached only when no assembly held a matching type.
      asl = services.GetService(typeof(IHostContext)) as IHostContext;
      if (asl != null) {
        asl.Log(
          string.Format("Couldn't get assembly description for project file name {0}", projSimpleName)
          );
      }
      return null;
    }

    private
void btn_Click(
      object sender,
      EventArgs e
) {
      brw.Rows.Items.Clear();
      // Chain mode: each remaining line has the form "assembly;token". Writing the filtered lines
      // back to txt raises TextChanged, which runs ProcessSettings again.
      if (fltAll.Checked) {
        lastMethodItems = AnalyzeStrings(txt.Lines);
        txt.Text = string.Join("\r\n", lastMethodItems);

        if (lastMethodItems != null && lastMethodItems.Length > 0) {
          bComp = new CallGraph(new DecompilerContext((services.GetService(typeof(IHostContext)) as IHostContext).GetOptions()));
          brw.BeginInit();
          try {
            BrowserNode node = null;

            // Lines are walked from last to first, and each node becomes the parent of the next.
            // So the last line is the root and the first line is the deepest node. If RootExplore
            // returns null, the next line starts a new root.
            for (int i = lastMethodItems.Length - 1; i >= 0; i--) {
              node = RootExplore(node, i, lastMethodItems);
            }
          } finally {
            brw.Rows.ExpandAll();
            brw.EndInit();
          }
        }
      } else { 
        // Path mode: only the last filtered line is used. If no type is found, the tree stays
        // empty and bComp keeps its previous value.
        lastMethodItems = AnalyzeGlobalStrings(txt.Lines);
        txt.Text = string.Join("\r\n", lastMethodItems);

        if (lastMethodItems != null && lastMethodItems.Length > 0) {
          string line;
          line = lastMethodItems[lastMethodItems.Length - 1];

          ITypeEntry proj;
          proj = GetProject(line);

          if (proj != null) {
            IMemberEntry[] methodLines;
            methodLines = proj.Methods();

            DecompilerContext ev;
            ev = new DecompilerContext((services.GetService(typeof(IHostContext)) as IHostContext).GetOptions());

            bComp = new CallGraph(ev);

            Explore(lastMethodItems.Length - 1, lastMethodItems, methodLines);
          }
        }
      }
    }

    private
AssemblyImage RecProjectCom(
      Project project,
      string obj
) {
      // Loads each project assembly in order and returns the first whose assembly name equals the
      // text. Returns null for a null project or an empty name.
      if (project != null && !string.IsNullOrEmpty(obj)) {
        for (int i = 0; i < project.AssemblyList.Count; i++) {
          AssemblyFileName af;
          af = project.AssemblyList[i];

          AssemblyImage ic;
          ic = AssembliesCollector.LoadAssembly(project.GetAbsolutePath(af.Name));

          if (ic != null && ((IMemberInfo)ic).AssemblyName() == obj) {
            return ic;
          }
        }
      }
      return null;
    }

    private
AssemblyImage RecSolCom(
      Project project,
      string obj
) {
      if (project != null && !string.IsNullOrEmpty(obj)) {
        for (int i = 0; i < project.AssemblyList.Count; i++) {
          AssemblyFileName af;
          af = project.AssemblyList[i];

          AssemblyImage ic;
          ic = AssembliesCollector.LoadAssembly(project.GetAbsolutePath(af.Name));

          // Besides checking the project assemblies themselves, this checks each one's references
          // by name and returns the first matching reference that loads. A name found only among
          // references still resolves.
          if (ic != null) {
            if (((IMemberInfo)ic).AssemblyName() == obj) {
              return ic;
            }

            IAssemblyReference[] cis;
            cis = ic.GetAssemblyReferences();

            if (cis != null && cis.Length > 0) {
              for (int j = 0; j < cis.Length; j++) {
                IAssemblyReference cv;
                cv = cis[j];

                if (((IMemberInfo)cv).Name() == obj) {
                  AssemblyImage acv;
                  acv = AssemblyImage.LoadReferencedAssembly(cv);

                  if (acv != null) {
                    return acv;
                  }
                }
              }
            }
          }
        }
      }
      return null;
    }

    private
int GetIntValue(
      string inStr
) {
      // Returns -1 for empty or unparsable text. Callers treat -1 as no token, so a literal "-1"
      // has the same effect.
      if (!string.IsNullOrEmpty(inStr)) {
        try {
          return (int)new Int32Converter().ConvertFromString(inStr);
        } catch
        {
        }
      }
      return -1;
    }

    private
BrowserNode RootExplore(
      BrowserNode parentNode,
      int count,
      string[] strings
) {
      string str;
      str = strings[count];

      DecompilerContext cm;
      cm = new DecompilerContext((services.GetService(typeof(IHostContext)) as IHostContext).GetOptions());

      string[] us;
      // Only the first two fields are read: us[0] is the assembly name and us[1] the token.
      // Example: "Lib;42" looks up Lib, then resolves token 42 in it.
      us = str.Split(';');

      BrowserNode bn;
      bn = null;

      IProjectProvider cps;
      cps = services.GetService(typeof(IProjectProvider)) as IProjectProvider;

      if (cps != null) {
        Project project;
        project = cps.GetProject();

        if (project != null) {
          string fb;
          fb = us[0];

          bool fx;
          fx = false;
          AssemblyImage ici;
          ici = RecProjectCom(project, fb);
          if (ici == null) {
            // fx marks an assembly found only through RecSolCom, and such nodes are drawn bold.
            fx = true;
            ici = RecSolCom(project, fb);
          }
          if (ici != null) {
            int zs;
            zs = us.Length > 1 ? GetIntValue(us[1]) : -1;

            IMemberEntry ic;
            ic = zs != -1 ? ici.ResolveToken(zs) as IMemberEntry : null;

            if (ic != null) {
              bn = new MethodNode(ic, brw);

              if (fx) {
                bn.NodeFlags = NodeFlags.Bold;
              }
              bn.Tag = count;
              bn.Text = GetInfo(ic);
              if (parentNode != null) {
                parentNode.Items.Add(bn);
              } else {
                brw.Rows.Items.Add(bn);
              }
            } else {
              // A line whose token is missing, unparsable or unresolved still gets a bold
              // placeholder node. That node becomes the parent of the next line, so the chain
              // keeps its shape.
              bn = new NoAssemblyNode(brw);
              bn.NodeFlags = NodeFlags.Bold;
              bn.Tag = count;
              bn.Text = string.Format(@"Class '{0}' not found in member '{1}'. Check spelling", 
                fb, 
                us.Length > 1 ? us[1] : string.Empty
                );
              if (parentNode != null)
              {
                  parentNode.Items.Add(bn);
              }
              else
              {
                  brw.Rows.Items.Add(bn);
              }
            }
          } else {
            bn = new NoAssemblyNode(brw);
            bn.NodeFlags = NodeFlags.Bold;
            bn.Tag = count;
            bn.Text = string.Format(@"Assembly '{0}' not found in project or solution references", fb);
            if (parentNode != null)
            {
                parentNode.Items.Add(bn);
            }
            else
            {
                brw.Rows.Items.Add(bn);
            }
          }
        } else if (cm != null) {
          cm.SetError("No start up assembly");
        }
      }
      return bn;
    }

    private
void txt_TextChanged(
      object sender,
      EventArgs e
) {
      // Every edit, including the rewrite done by btn_Click, updates the button and checkbox
      // again.
      ProcessSettings();
    }

    /// <summary>
    /// Signature used to queue NodeFocusChanged through BeginInvoke.
    /// </summary>
    private delegate void NodeCallback(NodeBase node);

    #endregion
  }
}
