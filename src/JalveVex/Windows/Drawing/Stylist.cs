using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Windows.Drawing
{
	/// <summary>The parts a stylist may be asked to draw.</summary>
	public enum Parts
	{
		ColumnHeader,
		RowHeader,
		DialogButton,
		SpinButton,
	}

	[Flags]
	public enum PartFlags
	{
		None = 0,
		SpinButtonUpHot = 0x1,
		SpinButtonUpPressed = 0x2,
		SpinButtonDnHot = 0x4,
		SpinButtonDnPressed = 0x8,
	}

	public enum ColumnHeaderState
	{
		None,
		Hovered,
		Pressed,
	}

	public enum RowHeaderState
	{
		None,
		Hovered,
		Pressed,
	}

	[Flags]
	public enum DialogButtonState
	{
		None = 0,
		Pressed = 0x1,
		Disabled = 0x2,
	}

	[Flags]
	public enum ScrollBarButtonState
	{
		None = 0,
		Vertical = 0x1,
		DecrementButton = 0x2,
		Hovered = 0x4,
		Pressed = 0x8,
		Disabled = 0x10,
	}

	[Flags]
	public enum ScrollBarThumbState
	{
		None = 0,
		Vertical = 0x1,
		Hovered = 0x2,
		Pressed = 0x4,
		Disabled = 0x8,
	}

	/// <summary>Draws parts of a control in its own look instead of the built-in styles.</summary>
	public interface IStylist
	{
		bool SupportsDrawing(StylistDrawInfo info);
		void Draw(StylistDrawInfo info);
		int GetSortArrowWidth();
	}

	/// <summary>A control whose parts an <see cref="IStylist"/> may draw.</summary>
	public interface IStylistSupport
	{
		IStylist Stylist { get; set; }
	}

	/// <summary>What a stylist is asked to draw: where, on what, which part in which state.</summary>
	public class StylistDrawInfo
	{
		public Control Control;
		public Graphics Graphics;
		public Rectangle Bounds;
		public bool RightToLeft;
		public Parts Part;
		public int Flags;
		public object Context;

		public StylistDrawInfo(Control control, Graphics graphics, bool rightToLeft)
		{
			this.Control = control;
			this.Graphics = graphics;
			this.RightToLeft = rightToLeft;
		}

		public StylistDrawInfo(Control control, Graphics graphics, Rectangle bounds, bool rightToLeft, Parts part, int flags)
			: this(control, graphics, rightToLeft)
		{
			this.Bounds = bounds;
			this.Part = part;
			this.Flags = flags;
		}
	}
}
