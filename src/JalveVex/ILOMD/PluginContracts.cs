using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace JalveVex.ILOMD
{
	/// <summary>
	/// What the host asks of a decompiler plug-in: it takes the host as its service provider, gives
	/// the items of its menu and toolbar, and opens views of the files whose extensions it names.
	/// </summary>
	internal interface DecompilerBase
	{
		string PluginName { get; }
		void SetServiceProvider(IServiceProvider provider);
		DecompilerMenuItem[] GetMenuItems();
		string[] Extensions { get; }
		Image GetFileImage(string name);
		Control OpenFileView(string name);
	}

	/// <summary>A plug-in whose settings the user edits (the host's Configure command).</summary>
	internal interface IPluginConfigurable
	{
		bool IsConfigurable();
		void Configure();
	}

	/// <summary>Settings a host passes when it asks whether a plug-in opens a file.</summary>
	internal interface IDecompileSettings
	{
	}

	internal static class PluginIds
	{
		public static readonly Guid Decompiler = new Guid("6d1f3a52-8c47-4e0b-9a3e-2f5b7c81d904");
	}

	/// <summary>Where the host puts an item: Button goes on the toolbar and into the menu, Item into the menu only.</summary>
	internal enum MenuType
	{
		Item,
		Button
	}

	/// <summary>
	/// One entry of a plug-in's menu: its text, image, sub-items and click handler. An entry
	/// with neither a handler nor sub-items is a separator. A CheckOnClick entry toggles its check
	/// mark when clicked; its name (the tool tip) says what it toggles.
	/// </summary>
	internal class DecompilerMenuItem
	{
		private readonly string text;
		private readonly string toolTipText;
		private readonly MenuType type;
		private readonly Image image;
		private readonly DecompilerMenuItem[] items;
		private readonly EventHandler click;
		private bool checkOnClick;
		private bool isChecked;

		public DecompilerMenuItem(DecompilerBase owner, string text, MenuType type, Image image, EventHandler click)
			: this(owner, text, type, image, null, click)
		{
		}

		public DecompilerMenuItem(DecompilerBase owner, string text, MenuType type, Image image, DecompilerMenuItem[] items, EventHandler click)
		{
			this.text = text;
			this.toolTipText = text;
			this.type = type;
			this.image = image;
			this.items = items;
			this.click = click;
		}

		/// <summary>An entry shown as text, whose name is its tool tip.</summary>
		public DecompilerMenuItem(DecompilerBase owner, string name, MenuType type, string text, EventHandler click)
			: this(owner, text, type, (Image)null, null, click)
		{
			this.toolTipText = name;
		}

		public string Text { get { return text; } }
		public string ToolTipText { get { return toolTipText; } }
		public MenuType Type { get { return type; } }
		public Image Image { get { return image; } }
		public DecompilerMenuItem[] Items { get { return items; } }
		public EventHandler Click { get { return click; } }

		public bool IsSeparator
		{
			get { return click == null && items == null; }
		}

		public bool CheckOnClick
		{
			get { return checkOnClick; }
			set { checkOnClick = value; }
		}

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}
	}

	/// <summary>The menu texts of the decompiler options: each option's name in words.</summary>
	internal static class OptionNames
	{
		public static string GetText(DecompilerOptions option)
		{
			return Regex.Replace(option.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
		}
	}
}
