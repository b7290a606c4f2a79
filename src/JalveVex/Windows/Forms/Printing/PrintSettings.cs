using System;
using System.Drawing;
using System.Drawing.Printing;

namespace JalveVex.Windows.Forms.Printing
{
	[Flags]
	public enum PrintOptions
	{
		None = 0,
		ShowPageSetupDialog = 0x1,
		ShowPrintDialog = 0x2,
		ShowPreviewDialog = 0x4,
		FitToPage = 0x8,
		FitToPageWidth = 0x10,
		ShowMarginsInPreview = 0x20,
	}

	/// <summary>
	/// What to print and how: dialogs, scaling, page header and footer (tab-separated left,
	/// centre and right parts with %PN%, %PC%, %DN% and date placeholders), and the rows and
	/// columns to print (-1 for no limit; EndRow and EndCol are included).
	/// </summary>
	public class PrintSettings
	{
		public PrintOptions Options = PrintOptions.ShowPreviewDialog;
		public PrinterSettings PrinterSettings = new PrinterSettings();
		public PageSettings PageSettings;
		public Font HeaderFont;
		public Font FooterFont;
		public string Header;
		public string Footer;
		public string DocumentName;
		public int StartRow = -1;
		public int EndRow = -1;
		public int StartCol = -1;
		public int EndCol = -1;

		public PrintSettings()
		{
			PageSettings = new PageSettings(PrinterSettings);
		}
	}
}
