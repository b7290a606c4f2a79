using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>The base control of the grid: its border and the area left inside it for the views.</summary>
	public class SplitViews : Control
	{
		private BorderStyle borderStyle = BorderStyle.Fixed3D;

		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				if (borderStyle != value)
				{
					borderStyle = value;
					OnLayout(new LayoutEventArgs(this, "BorderStyle"));
					Invalidate();
				}
			}
		}

		/// <summary>The client area less the border.</summary>
		protected Rectangle ViewsBounds
		{
			get
			{
				int border = borderStyle == BorderStyle.None ? 0 : borderStyle == BorderStyle.FixedSingle ? 1 : 2;
				return Rectangle.Inflate(ClientRectangle, -border, -border);
			}
		}

		/// <summary>Ends a drag in progress by letting the mouse go.</summary>
		internal void CancelSplitterMove(Point point)
		{
			Capture = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (borderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
			}
			else if (borderStyle == BorderStyle.Fixed3D)
			{
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
			}
			base.OnPaint(e);
		}
	}
}
