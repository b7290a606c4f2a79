/*
 * Lets the user pick a type or member from an assembly browser as the edited value. Form_Init must
 * run first: it splits the incoming value array into the value itself and a list of assembly
 * names, loads those names into an AssemblyBrowser that fills the form, and hooks node focus
 * changes so that Value follows the selection.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;

using Coord=System.Int32;


namespace JalveVex.Windows.Forms
{
 public class MemberEditorForm:EditorForm
 {
  public MemberEditorForm(): base()
  {
  }
//==============================================

  public override void Form_Init(object value, IWindowsFormsEditorService svc)
  {
   base.Form_Init(value, svc);
   object[] val =(object[])GetValueAsArray();
   string[] asms=(string[])val[1];
   SetValueFromArray(val[0]);
   _asms = asms;
   _t=new AssemblyBrowser();
       if (asms!=null)
    { foreach(string s in asms) _t.AddAssembly(s); }
   // A placeholder node keeps the tree from being empty when no assembly produced a row.
   if(_t.Rows.Items.Count==0) 
    _t.Rows.Items.Add(new NoAssemblyNode(_t));
    
   _t.Dock=DockStyle.Fill;
   ((JalveVex.Windows.Forms.Grids.SplitViews)_t).BorderStyle=BorderStyle.None;
   _t.NodeFocusChange+=new NodeHandler(_t_FocusChange);
   this.Controls.Add(_t);
  }//method


//==================================
  private void _t_FocusChange(object s, NodeBase n)
  {
   this.Value=Member_get(  );
  }
//.............
  object Member_get()
  {
  BrowserNode nd=_t.Selected as BrowserNode;
  if(nd!=null )
  { if(nd is FieldNode || nd is MethodNode || nd is ConstructorNode || nd is PropertyNode || nd is EventNode || nd is TypeNode )
    {
     // Other node kinds, or no selection, leave the current value array unchanged.
     return new string[]{nd.SerializableName, nd.AssemblyName};
   }
   }//if selected not null
   return GetValueAsArray();
  }//method

//.................
  AssemblyBrowser _t;
  string[] _asms;
 }//class


}//namespace
