/*
 * Turns a CodeDOM-style statement tree into a graph of flow-chart nodes held in a
 * UmlObjectsCollection that starts with an EntryPoint. BuildMethodFlow and BuildBlockFlow walk the
 * statements in order, convert each one to a node, and link each new node from the one before it;
 * try and if statements get nested collections built by the same walk. Goto and label statements
 * share one label node per name through the labels list, so a jump can point at its target before
 * that target is reached. After the walk, ResolveGotoTargets passes over the whole tree again to
 * adjust condition branches and goto links. Expressions and plain statements become node text
 * through a code generator that is created on first use and kept for the instance.
 */
using System.Collections;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources;
using System.CodeDom;
using System.CodeDom.Compiler;
using ParentLink = FlowchartExtensions.ConnectorHolder;
using ConditionBranch = FlowchartExtensions.ConnectorLabel;

namespace App.Resources{
	public partial class FlowBuilder
	{
		public FlowBuilder()
		{
		}

		public string StatementPrefix()
		{
			return "ee.d";
		}
		public string StatementSuffix()
		{
			return "ee.d";
		}
		
		/// <summary>
		/// Label nodes made by FindOrAddLabel, so that a goto and its label share one object per
		/// name.
		/// </summary>
		private ArrayList labels=new ArrayList();
		private Hashtable labelTargets = new System.Collections.Hashtable();
		private JalveVex.ILOMD.LanguageType languageType;
		/// <summary>
		/// Stores the language first, because the generator chosen in GetGenerator depends on it; a
		/// method with no statements yields a collection holding only the entry point.
		/// </summary>
		internal JalveVex.UML.UmlObjectsCollection BuildMethodFlow(CodeMemberMethod a, JalveVex.ILOMD.LanguageType i)
		{
			languageType=i;
			JalveVex.UML.UmlObjectsCollection lst = new JalveVex.UML.UmlObjectsCollection(null);
			JalveVex.UML.EntryPoint ep = new JalveVex.UML.EntryPoint();
			lst.Add(ep);

			AppendStatementList(a.Statements, lst, ep);
			// Runs only after the whole tree exists, because it rewrites links on nested
			// conditions and gotos that the walk has already built.
			ResolveGotoTargets(lst, lst);
			return lst;
		}
		internal JalveVex.UML.UmlObjectsCollection BuildBlockFlow(ArrayList a)
		{
			JalveVex.UML.UmlObjectsCollection lst = new JalveVex.UML.UmlObjectsCollection(null);
			JalveVex.UML.EntryPoint ep = new JalveVex.UML.EntryPoint();
			lst.Add(ep);
			
			// Creates the emitter and the collector together on first use and reuses them for
			// later blocks; languageType is not set here, so the field keeps whatever value it
			// already had.
			if(methodCollector==null) 
			{
				expressionEmitter = new ExpressionEmitter();
				methodCollector = new CodeModel.MethodCollector(expressionEmitter);
			}
			AppendStatements(a, lst, ep);
			ResolveGotoTargets(lst, lst);
			return lst;
		}
		/// <summary>
		/// Linear search by text. The first call for a name creates the node and later calls return
		/// that same object, so for "goto L" before "L:" the goto's jump target and the node added
		/// at the label are one node.
		/// </summary>
		private JalveVex.UML.FlowLabelStatement FindOrAddLabel(string a)
		{
			foreach(JalveVex.UML.FlowLabelStatement i in labels)
			{
				if(i!=null && i.GetText()==a)
				{
					return i;
				}
			}
			JalveVex.UML.FlowLabelStatement ret = new JalveVex.UML.FlowLabelStatement(a);
			labels.Add(ret);
			return ret;
		}

		/// <summary>
		/// Same chaining as AppendStatementList, but items are converted by ConvertBlockStatement,
		/// which receives the whole list and the index.
		/// </summary>
		private void AppendStatements(ArrayList a, JalveVex.UML.UmlObjectsCollection b, JalveVex.UML.UmlObject j)
		{
			for(int i=0;i<a.Count;i++)
			{
				JalveVex.UML.UmlObject o = ConvertBlockStatement(a, i);
				if(o!=null)
				{
					this.LinkPreviousStatement(o, j);
					b.Add(o);
					j = o;
				}

			}
		}
		/// <summary>
		/// Each non-null node is linked from the previous node j and then becomes the new j;
		/// passing a holder as j makes it point at the first statement, while passing null leaves
		/// the first statement unlinked.
		/// </summary>
		private void AppendStatementList(System.Collections.IList a, JalveVex.UML.UmlObjectsCollection b, JalveVex.UML.UmlObject j)
		{
			for(int i=0;i<a.Count;i++)
			{
				JalveVex.UML.UmlObject o = this.ConvertStatement(a, i);
				if(o!=null)
				{
					this.LinkPreviousStatement(o, j);
					b.Add(o);
					j = o;
				}
			}
		}

		/// <summary>
		/// Removes every link from j whose target is a; the index steps back after a removal so
		/// that the element shifted into slot i is checked too.
		/// </summary>
		private void RemoveLinksTo(JalveVex.UML.UmlObject j, JalveVex.UML.UmlObject a)
		{
			for(int i=0;i<j.GetLinks().Count;i++)
			{
				if(j.GetLinks().GetItem(i).GetTarget()==a)
				{
					j.GetLinks().RemoveAt(i);
					i--;
				}
			}
		}
		/// <summary>
		/// A return node gets no outgoing links, so nothing is drawn as following a return.
		/// </summary>
		private void AddJumpLink(JalveVex.UML.UmlObject l, JalveVex.UML.UmlObject m)
		{
			if(!(l is JalveVex.UML.ReturnStatement))
				l.GetLinks().Add(new ParentLink(m));
		}

		/// <summary>
		/// Links predecessor m to the new node l. A goto predecessor gets no fall-through link,
		/// since it leaves only by its jump. For a condition, the last node of each branch that
		/// does not end in a goto links to l; if no branch did so, because both are empty or end in
		/// gotos, the condition itself links to l. For a try, the last node of each holder links on
		/// to l in the same way.
		/// </summary>
		private void LinkPreviousStatement(JalveVex.UML.UmlObject l, JalveVex.UML.UmlObject m)
		{
			if(m==null || m is JalveVex.UML.FlowGotoStatement)
				return;

			if(m is JalveVex.UML.FlowConditionStatement)
			{
				JalveVex.UML.FlowConditionStatement fs = m as JalveVex.UML.FlowConditionStatement;
				bool bComln = false;

				for(int i=0;i<fs.CollectionCount;i++)
				{
					JalveVex.UML.UmlObjectsCollection lst = fs.GetCollection(i);
					if(lst.Count>0)
					{
						JalveVex.UML.UmlObject o = lst.GetItem(lst.Count-1);
						if(!(o is JalveVex.UML.FlowGotoStatement))
						{
							this.AddJumpLink(o, l);
							bComln = true;
						}

					}
				}
				if(!bComln)
					this.AddJumpLink(m, l);
			}
			else if(m is JalveVex.UML.TryCatchFinallyStatement)
			{
				JalveVex.UML.TryCatchFinallyStatement tfs = m as JalveVex.UML.TryCatchFinallyStatement;
				for(int i=0;i<tfs.GetStatements().Count;i++)
				{
					// The end of each block (try, catch, finally) goes on after the try statement,
					// unless it is a goto, which leaves by its jump only.
					if(tfs.GetStatements().GetItem(i) is FlowchartExtensions.CollectionContainer)
					{
						FlowchartExtensions.CollectionContainer fs = tfs.GetStatements().GetItem(i) as FlowchartExtensions.CollectionContainer;
						if(fs.GetStatements().Count>0 && !(fs.GetStatements().GetItem(fs.GetStatements().Count-1) is JalveVex.UML.FlowGotoStatement))
						{
							this.AddJumpLink(fs.GetStatements().GetItem(fs.GetStatements().Count-1), l);
						}
					}
				}
			}
			else
				this.AddJumpLink(m, l);
		}
		private CodeGeneratorBase codeGenerator;
		/// <summary>
		/// Built once per instance from languageType at the first call; messageContainer and
		/// messageSink are created along with it, and the generator writes into that sink.
		/// </summary>
		private CodeGeneratorBase GetGenerator()
		{
			if(codeGenerator==null)
			{
				messageContainer = new CodeModel.ILOMDContainer();
				messageSink = new CodeModel.MessageSink(messageContainer);
				switch(languageType)
				{
					case JalveVex.ILOMD.LanguageType.MCPP:
						codeGenerator = new CSharpCodeGenerator(null);
						break;
					case JalveVex.ILOMD.LanguageType.Delphi:
						codeGenerator = new CSharpCodeGenerator2(null);
						break;
					case JalveVex.ILOMD.LanguageType.VB:
						codeGenerator = new CSharpCodeGenerator3(null);
						break;
					default:
						codeGenerator = new CSharpWriter(null);
						break;
				}
				codeGenerator.SetWriter(messageSink);
			}
			return codeGenerator;
		}
		private string ExpressionToText(ExpressionNode i)
		{
			// Cleared first so that the returned text holds only this expression's output; on the
			// very first call the container does not exist yet and is created inside GetGenerator.
			if(messageContainer!=null)
				messageContainer.Clear();
			this.GetGenerator().Generate((CodeExpression)i, messageSink, codeGenerator.GetOptions());
			return messageContainer.GetText();
		}
		private string StatementToText(StatementNode i)
		{
			if(messageContainer!=null)
				messageContainer.Clear();
			this.GetGenerator().Generate((CodeStatement)i, messageSink, codeGenerator.GetOptions());
			return messageContainer.GetText();
		}
		/// <summary>
		/// Converts the item at index i into one node; nested bodies are built by recursive calls
		/// to AppendStatementList.
		/// </summary>
		private JalveVex.UML.UmlObject ConvertStatement(System.Collections.IList a, int i)
		{
			StatementNode ocm = a[i] as StatementNode;
			JalveVex.UML.UmlObject ret = null;
			switch(ocm.Kind())
			{
				case StatementKind.Try:
				{
					TryStatementSource tfs = ocm as TryStatementSource;
					JalveVex.UML.TryCatchFinallyStatement t = new JalveVex.UML.TryCatchFinallyStatement();
					JalveVex.UML.TryStatementsHolder tc = new JalveVex.UML.TryStatementsHolder();
					// The holder is passed as predecessor so that it links to its first statement,
					// and the try node links to each holder in turn.
					this.AppendStatementList(tfs.GetTryStatements(), tc.GetStatements(), tc);
					t.GetStatements().Add(tc);
					t.GetLinks().Add(new ParentLink(tc));

					// The catch holders, then the finally holder.
					if(tfs.GetCatchClauses().Count>0)
					{
						for(int x=0;x<tfs.GetCatchClauses().Count;x++)
						{
							CatchClauseSource cat = tfs.GetCatchClauses().GetItem(x);
							JalveVex.UML.CatchClauseHolder cc = new JalveVex.UML.CatchClauseHolder();
							cc.SetText(StringTable.DecodeSegment76() + cat.GetCatchTypeName());
							this.AppendStatementList(cat.GetStatements(), cc.GetStatements(), cc);
							t.GetStatements().Add(cc);
							t.GetLinks().Add(new ParentLink(cc));
						}
					}
					if(tfs.GetFinallyStatements().Count>0)
					{
						JalveVex.UML.FinallyStatementsHolder fn = new JalveVex.UML.FinallyStatementsHolder();
						this.AppendStatementList(tfs.GetFinallyStatements(), fn.GetStatements(), fn);
						t.GetStatements().Add(fn);
						t.GetLinks().Add(new ParentLink(fn));
					}

					ret = t;
					break;
				}
				case StatementKind.VariableDeclaration:
				{
					DeclarationStatementSource vd = ocm as DeclarationStatementSource;
					ret = new JalveVex.UML.DataDeclarationStatement(StatementToText(vd));
					break;
				}
				case StatementKind.Return:
				{
					ReturnStatementSource mr = ocm as ReturnStatementSource;
					// A bare return gets empty text, which ReturnStatement draws at its small
					// fixed size.
					ret = new JalveVex.UML.ReturnStatement(mr.GetExpression()!=null?ExpressionToText(mr.GetExpression()):string.Empty);
					break;
				}
				case StatementKind.Goto:
				{
					GotoStatementSource gt = ocm as GotoStatementSource;
					JalveVex.UML.FlowGotoStatement gto = new JalveVex.UML.FlowGotoStatement(gt.GetLabel());
					// The goto's only link goes to the shared label node for its name.
					this.AddJumpLink(gto, this.FindOrAddLabel(gto.GetLabel()));
					ret = gto;
					break;
				}
				case StatementKind.Label:
				{
					ExpressionStatementSource lb = ocm as ExpressionStatementSource;
					ret = FindOrAddLabel(lb.GetLabel());
					break;
				}
				case StatementKind.If:
				{
					IfStatementSource cnd = ocm as IfStatementSource;
					JalveVex.UML.FlowConditionStatement ifStmt = new JalveVex.UML.FlowConditionStatement(ExpressionToText(cnd.GetCondition()));
					if(cnd.GetTrueStatements().Count>0)
					{
						// Branch lists start with a null predecessor, so their first node is
						// reached only through the True or False ConditionBranch added below; an
						// if with an empty body gets no branch link for it.
						AppendStatementList(cnd.GetTrueStatements(), ifStmt.GetTrueStatements(), null);
						if(ifStmt.GetTrueStatements().Count>0)
						{
							ifStmt.GetLinks().Add(new ConditionBranch(true.ToString(), ifStmt.GetTrueStatements().GetItem(0)));
						}
					}
					if(cnd.GetFalseStatements().Count>0)
					{
						AppendStatementList(cnd.GetFalseStatements(), ifStmt.GetFalseStatements(), null);
						if(ifStmt.GetFalseStatements().Count>0)
						{
							ifStmt.GetLinks().Add(new ConditionBranch(false.ToString(), ifStmt.GetFalseStatements().GetItem(0)));
						}
					}

					ret = ifStmt;

					break;
				}
				default:
					// Any other statement kind becomes a plain node whose text is the generated
					// source of the statement.
					ret = new JalveVex.UML.CommonFlowStatement(StatementToText(ocm));
					break;
			}
			return ret;
		}
		
		public JalveVex.UML.IFlowOptions CreateOptions()
		{
			return new DefaultOptions();
		}
		public JalveVex.UML.IFlowOptions CreateDefaultOptions()
		{
			return new DefaultOptions();
		}
		/// <summary>
		/// Depth-first search for the node whose links target i, looking into nested collections
		/// after checking a node's own links; returns the first match or null.
		/// </summary>
		private JalveVex.UML.UmlObject FindContainingStatement(JalveVex.UML.UmlObject i, JalveVex.UML.UmlObjectsCollection b)
		{
			foreach(JalveVex.UML.UmlObject o in b)
			{
				foreach(JalveVex.UML.UmlConnector n in o.GetLinks())
				{
					if(n.GetTarget()==i)
					{
						return o;
					}
				}
				if(o is JalveVex.UML.IUmlObjectsCollectionContainer)
				{
					JalveVex.UML.IUmlObjectsCollectionContainer ofh = o as JalveVex.UML.IUmlObjectsCollectionContainer;
					for(int x=0;x<ofh.CollectionCount;x++)
					{
						JalveVex.UML.UmlObjectsCollection lst = ofh.GetCollection(x);
						JalveVex.UML.UmlObject ret = this.FindContainingStatement(i, lst);
						if(ret!=null)
							return ret;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the first link from i to n, or null.
		/// </summary>
		private JalveVex.UML.UmlConnector FindLinkTo(JalveVex.UML.UmlObject i, JalveVex.UML.UmlObject n)
		{
			foreach(JalveVex.UML.UmlConnector t in i.GetLinks())
			{
				if(t.GetTarget()==n)
					return t;
			}
			return null;
		}

		/// <summary>
		/// Walks collection a and recurses into every nested collection.
		/// </summary>
		private void ResolveGotoTargets(JalveVex.UML.UmlObjectsCollection a, JalveVex.UML.UmlObjectsCollection j)
		{
			for(int i=0;i<a.Count;i++)
			{
				JalveVex.UML.FlowConditionStatement s = a.GetItem(i) as JalveVex.UML.FlowConditionStatement;
				if(s!=null)
				{
					// An if with only a True branch plus a further plain link, as
					// LinkPreviousStatement adds when the True branch ends in a goto, has its
					// first plain link replaced by a False branch to the same target.
					if(s.GetTrueStatements().Count>0 && s.GetFalseStatements().Count == 0 && s.GetLinks().Count>1)
					{
						for(int x=0;x<s.GetLinks().Count;x++)
						{
							JalveVex.UML.UmlConnector t = s.GetLinks().GetItem(x);
							if(!(t is ConditionBranch))
							{
								ConditionBranch ln = new ConditionBranch(false.ToString(), t.GetTarget());
								s.GetLinks().RemoveAt(x);
								s.GetLinks().Add(ln);
								break;
							}
						}			
					}
					else if(s.GetTag() is int)
					{
						// Otherwise an int tag is turned into a key with IdFactory.Create; when
						// labelTargets holds a node under that key, a True branch to that node is
						// added.
						int a3 = (int)s.GetTag();
						JalveVex.UML.UmlObject o = labelTargets[IdFactory.Create(a3)] as JalveVex.UML.UmlObject;
						if(o!=null)
						{
							ConditionBranch t = new ConditionBranch(true.ToString(), o);
							s.GetLinks().Add(t);
						}
					}
				}

				JalveVex.UML.FlowGotoStatement g = a.GetItem(i) as JalveVex.UML.FlowGotoStatement;
				if(g!=null)
				{
					// A goto gains an extra link to the node stored in labelTargets for its label,
					// when one exists.
					JalveVex.UML.UmlObject o = labelTargets[g.GetLabel()] as JalveVex.UML.UmlObject;
					if(o!=null)
						this.AddJumpLink(g, o);
				}

				JalveVex.UML.IUmlObjectsCollectionContainer h =  a.GetItem(i) as JalveVex.UML.IUmlObjectsCollectionContainer;
				if(h!=null)
				{
					for(int x=0;x<h.CollectionCount;x++)
					{
						ResolveGotoTargets(h.GetCollection(x), a);
					}
				}
			}
		}
	}
}
