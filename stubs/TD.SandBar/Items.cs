// Stand-in for the TD.SandBar menu and toolbar library: the item classes the decompiler plug-in
// reaches (ButtonItem, MenuButtonItem, MenuItemBase, ImageItemBase), made over WinForms
// ToolStripMenuItem, so a host puts them into a MenuStrip or a ToolStrip as real menus and buttons.
// Text, Image, ToolTipText, Checked, CheckOnClick and the Click event are the ToolStrip item's own.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>An item that shows an image beside its text.</summary>
	public abstract class ImageItemBase : ToolStripMenuItem
	{
		protected ImageItemBase(string text, Image image, EventHandler click) : base(text, image, click)
		{
		}
	}

	/// <summary>A button: a click runs its handler; with CheckOnClick a click toggles Checked first.</summary>
	public class ButtonItem : ImageItemBase
	{
		public ButtonItem(string text, Image image, EventHandler click) : base(text, image, click)
		{
		}
	}

	/// <summary>A button that can hold sub-items; Parent is the item whose drop-down holds it.</summary>
	public abstract class MenuItemBase : ButtonItem
	{
		protected MenuItemBase(string text, Image image, EventHandler click) : base(text, image, click)
		{
		}

		public new MenuItemBase Parent
		{
			get { return OwnerItem as MenuItemBase; }
		}
	}

	/// <summary>A menu entry (on a menu bar or a toolbar); sub-items go into Items.</summary>
	public class MenuButtonItem : MenuItemBase
	{
		public MenuButtonItem(string text, Image image, EventHandler click) : base(text, image, click)
		{
		}

		public ToolStripItemCollection Items
		{
			get { return DropDownItems; }
		}
	}
}
