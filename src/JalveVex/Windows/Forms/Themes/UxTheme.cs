using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace JalveVex.Windows.Forms.Themes
{
	/// <summary>
	/// Visual-style class names, parts and states (the values of the Windows theme API), drawn
	/// through WinForms' VisualStyleRenderer.
	/// </summary>
	internal static class UxTheme
	{
		/// <summary>True when the application draws with visual styles.</summary>
		internal static bool AppThemed
		{
			get { return Application.RenderWithVisualStyles && VisualStyleRenderer.IsSupported; }
		}

		internal static class WindowClasses
		{
			internal const string Button = "BUTTON";
			internal const string ComboBox = "COMBOBOX";
			internal const string ScrollBar = "SCROLLBAR";
			internal const string Spin = "SPIN";
			internal const string Status = "STATUS";
			internal const string TreeView = "TREEVIEW";
		}

		internal static class TreeViewParts
		{
			internal const int TVP_GLYPH = 2;
		}

		internal const int GLPS_CLOSED = 1, GLPS_OPENED = 2;

		internal const int BP_PUSHBUTTON = 1, BP_RADIOBUTTON = 2, BP_CHECKBOX = 3;
		internal const int PBS_NORMAL = 1, PBS_HOT = 2, PBS_PRESSED = 3, PBS_DISABLED = 4;
		internal const int RBS_UNCHECKEDNORMAL = 1, RBS_UNCHECKEDDISABLED = 4, RBS_CHECKEDNORMAL = 5, RBS_CHECKEDDISABLED = 8;
		internal const int CBS_UNCHECKEDNORMAL = 1, CBS_UNCHECKEDDISABLED = 4, CBS_CHECKEDNORMAL = 5, CBS_CHECKEDDISABLED = 8;

		internal const int CP_DROPDOWNBUTTON = 1;
		internal const int CBXS_NORMAL = 1, CBXS_HOT = 2, CBXS_PRESSED = 3;

		internal const int SPNP_UP = 1, SPNP_DOWN = 2;
		internal const int UPS_PRESSED = 3, DNS_HOT = 2;

		internal const int SP_GRIPPERPANE = 1, SP_GRIPPER = 3;

		internal const int SBP_ARROWBTN = 1, SBP_THUMBBTNHORZ = 2, SBP_THUMBBTNVERT = 3, SBP_LOWERTRACKHORZ = 4,
			SBP_UPPERTRACKHORZ = 5, SBP_LOWERTRACKVERT = 6, SBP_UPPERTRACKVERT = 7, SBP_GRIPPERHORZ = 8, SBP_GRIPPERVERT = 9;
		internal const int SCRBS_NORMAL = 1, SCRBS_HOT = 2, SCRBS_PRESSED = 3, SCRBS_DISABLED = 4;
		internal const int ABS_UPNORMAL = 1, ABS_UPHOT = 2, ABS_UPPRESSED = 3, ABS_UPDISABLED = 4,
			ABS_DOWNNORMAL = 5, ABS_DOWNHOT = 6, ABS_DOWNPRESSED = 7, ABS_DOWNDISABLED = 8,
			ABS_LEFTNORMAL = 9, ABS_LEFTHOT = 10, ABS_LEFTPRESSED = 11, ABS_LEFTDISABLED = 12,
			ABS_RIGHTNORMAL = 13, ABS_RIGHTHOT = 14, ABS_RIGHTPRESSED = 15, ABS_RIGHTDISABLED = 16;
	}
}
