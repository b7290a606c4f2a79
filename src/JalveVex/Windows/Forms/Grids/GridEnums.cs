using System;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>How a header part is painted.</summary>
	public enum PaintAs
	{
		AsColumn,
		AsRow,
		AsButton,
	}

	/// <summary>Drawing state of a header or button; each member has its own bit.</summary>
	[Flags]
	public enum ColumnState
	{
		None = 0,
		Up = 0x1,
		Down = 0x2,
		MouseOver = 0x4,
		MouseDown = 0x8,
		Disabled = 0x10,
		Default = 0x20,
		Pressed = 0x40,
		Hovered = 0x80,
		Pushed = 0x100,
		Normal = 0x200,
		DropDownBtnUp = 0x400,
		DrawMask = Up | Down | MouseOver | MouseDown | Disabled | Default | DropDownBtnUp,
	}

	public enum ButtonStyle
	{
		None,
		Classic,
		Flat,
		LiteBorder,
	}

	public enum GridStyle
	{
		Standard,
		Flat,
		Lite,
		NoBorders,
		OfficeXP,
		XP,
		Vista,
	}

	[Flags]
	public enum GridOptions
	{
		None = 0,
		ShowHorzLines = 0x1,
		ShowVertLines = 0x2,
		RowSelect = 0x4,
		MultiSelect = 0x8,
		ExpandCollapseNodeOnDblClick = 0x10,
		SpinCellValueOnDblClick = 0x20,
		PixelHorzScrollbar = 0x40,
		Default = ShowHorzLines | ShowVertLines | ExpandCollapseNodeOnDblClick,
	}

	[Flags]
	internal enum GridStates
	{
		None = 0,
		BtnLaunchedEditor = 0x1,
		DropDownClosing = 0x2,
		DropDownCommit = 0x4,
		FilterLaunched = 0x8,
		InValueSet = 0x10,
		IsNewSelection = 0x20,
		NeedsRefresh = 0x40,
		NoDefault = 0x80,
		ResizeCol = 0x100,
	}

	public enum EditorStyle
	{
		None = 0,
		DropDown,
		DropDownResizable,
		Dialog,
		Spin,
	}

	public enum InvalidationMode
	{
		Full,
		FullColumn,
		Header,
	}

	public enum Direction
	{
		Left,
		Top,
		Right,
		Bottom,
	}

	[Flags]
	public enum RowsOptions
	{
		None = 0,
		ShowIndicators = 0x1,
	}

	[Flags]
	public enum ColumnsOptions
	{
		None = 0,
		ShowHeaders = 0x1,
		ShowSortOrderMark = 0x2,
	}

	public delegate void ColumnChangedHandler(object column, InvalidationMode mode, bool refreshMap);
	public delegate void SortOrderChangingHandler(object column, SortOrder value, ref bool sorted);
	public delegate void SortOrderChangedHandler(object column);
	public delegate void ColumnPropertyChangedHandler(object column);
	public delegate bool ColumnFieldNameChangingHandler(object column, string newFieldName);
	public delegate void ColumnFieldNameChangedHandler(object column);
	public delegate void FilterSummaryChangedHandler(Column column);
}

namespace JalveVex.Windows.Forms
{
	using Grids;

	public delegate void NodeHandler(object sender, NodeBase node);
	public delegate void NodeClickHandler(object sender, NodeBase node, Column column);
	public delegate bool NodeCellFocusChangingHandler(object sender, FlyGridViewPort port, NodeBase node, int col);
	public delegate void NodeCellFocusChangeHandler(object sender, FlyGridViewPort port, NodeBase node, int col);
	public delegate void DialogButtonClickHandler(object sender, FlyGridViewPort port, Column column, NodeBase node);
}
