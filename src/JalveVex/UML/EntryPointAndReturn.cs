/*
 * Defines the start and return nodes of a flow chart: each sets its default colours, saves its
 * back colour only when it differs from that default, and creates its shape on first access; the
 * entry point is always 16 by 16, and a return shrinks to that size when it has no text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources;
using System.CodeDom;
using System.CodeDom.Compiler;

using JalveVex.UML;

namespace JalveVex.UML
{
	public partial class EntryPoint : JalveVex.UML.UmlObject
	{
		public EntryPoint()
		{
			this.BackColor = Color.BlueViolet;
			this.ForeColor = Color.Yellow;
		}
		/// <summary>
		/// The colour set in the constructor counts as the default, so only a changed colour is
		/// serialized.
		/// </summary>
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.BlueViolet;
		}

		public override UmlShape Shape
		{
			get
			{
				// The shape is created on first access and then reused.
				if(entryShape==null)
				{
					entryShape=new EntryShape();
				}
				return entryShape;
			}
		}
		public override SizeF Size
		{
			get
			{
				// Fixed at 16 by 16 whatever the text.
				return new System.Drawing.Size(16,16);
			}
		}
	}
	public partial class ReturnStatement : JalveVex.UML.UmlObject
	{
		public ReturnStatement():base()
		{
			this.BackColor = Color.Red;
		}
		public ReturnStatement(string txt):this()
		{
			this.SetText(txt);
		}
		public override bool ShouldSerializeBackColor()
		{
			return this.BackColor!=Color.Red;
		}
		public override JalveVex.UML.UmlShape Shape
		{
			get
			{
				if(returnShape==null)
				{
					returnShape = new ReturnShape();
				}
				return returnShape;
			}
		}
		public override void Recalculate(System.Drawing.Graphics bmp)
		{
			base.Recalculate (bmp);
			// After the base sizing, a return with no text, such as a bare return statement
			// produces, shrinks to a 16 by 16 marker.
			if(this.GetText()==null || this.GetText()==string.Empty)
			{
				this.obj_size = new SizeF(16,16);
			}
		}
	}
}
