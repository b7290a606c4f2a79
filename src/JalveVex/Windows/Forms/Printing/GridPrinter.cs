/*
 * Prints a range of a grid viewport across as many pages as it needs. It owns a PrintDocument and
 * handles its events, splits the chosen rows and columns into page-sized strips, draws each page
 * into a bitmap, and scales that bitmap onto the printed margin area. Print can show page setup,
 * print and preview dialogs, then previews or prints. BeginPrint checks the settings, runs
 * Calculate to fill pageRect and the strip start lists, and sets the page window. Each PrintPage
 * call draws a header, a footer and one grid image, and advances pageNumber until maxPage.
 * EndPrint clears the counters, so each job recalculates.
 */
#pragma warning disable IDE1006 // Naming Styles

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Printing;
internal class GridPrinter
{
    /// <summary>
    /// Supplies rows, columns and the owning FlyGrid. Each page is painted through a temporary
    /// viewport that shares these rows and columns.
    /// </summary>
    FlyGridViewPort grid;
    /// <summary>
    /// Created on first use of the PrintDocument property and reused after that.
    /// </summary>
    PrintDocument? pd;
    PrintSettings ps;
    /// <summary>
    /// Zero-based index of the next page PrintPage renders. PageNumber adds one for display.
    /// </summary>
    int pageNumber;
    int pageCount;
    /// <summary>
    /// Zero-based index of the last page to print. It covers every page unless the user picks a
    /// page range in the print dialog.
    /// </summary>
    int maxPage;
    /// <summary>
    /// True only while the modal preview dialog is open. PrintPage reads it to decide whether to
    /// draw margin guides.
    /// </summary>
    bool inPrintPreviewDialog;
    /// <summary>
    /// Margin area in grid pixels, already multiplied by scaleFactor. Strip packing measures rows
    /// and columns against it.
    /// </summary>
    Rectangle pageRect;
    /// <summary>
    /// Ratio of grid size to page size. A value above 1 packs more grid into a page and shrinks it
    /// when printed.
    /// </summary>
    double scaleFactor = 1;
    /// <summary>
    /// First row of each vertical strip. The first column of each horizontal strip is in colStarts,
    /// and the page count is the product of the two counts.
    /// </summary>
    ArrayList rowStarts = new ArrayList();
    ArrayList colStarts = new ArrayList();
	
	/// <summary>
	/// Fills a missing header font, footer font or document name with the grid font or an empty
	/// string. Header drawing and CreatePrintDocument use these values without null checks.
	/// </summary>
	public GridPrinter(FlyGridViewPort grid, PrintSettings ps)
	{
        this.grid = grid;
        this.ps = ps;

        if (ps.HeaderFont == null)
            ps.HeaderFont = grid.FlyGrid.Font;
        if (ps.FooterFont == null)
            ps.FooterFont = grid.FlyGrid.Font;
        if (ps.DocumentName == null)
            ps.DocumentName = string.Empty;
    }

    /// <summary>
    /// Creates and wires the document on first access, so every caller shares one instance and its
    /// event handlers.
    /// </summary>
    public PrintDocument PrintDocument
    {
        get
        {
            if (pd == null)
                CreatePrintDocument();
            return pd!;
        }
    }

    /// <summary>
    /// Copies printer and page settings from ps and hooks the four print events. On platforms older
    /// than Win32NT it switches to StandardPrintController.
    /// </summary>
    private void CreatePrintDocument()
    {
        pd = new PrintDocument();
        pd.PrinterSettings = ps.PrinterSettings;
        pd.DefaultPageSettings = ps.PageSettings;
        pd.QueryPageSettings += QueryPageSettings;
        pd.BeginPrint += BeginPrint;
        pd.EndPrint += EndPrint;
        pd.PrintPage += PrintPage;
        if (Environment.OSVersion.Platform < PlatformID.Win32NT)
            pd.PrintController = new StandardPrintController();
        pd.DocumentName = ps.DocumentName;
    }

    /// <summary>
    /// One-based number of the page being printed. It is read by header and footer substitution
    /// before PrintPage advances pageNumber.
    /// </summary>
    public int PageNumber { get { return pageNumber + 1; } }
    public int PageCount { get { return pageCount; } }

    /// <summary>
    /// Returns false when the user cancels page setup or the print dialog. With preview it returns
    /// true unless the preview ends with Cancel; without preview it prints at once and returns
    /// true.
    /// </summary>
    internal bool Print()
    {
        if ((ps.Options & PrintOptions.ShowPageSetupDialog) != 0)
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = PrintDocument;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
            }
        }

        if ((ps.Options & PrintOptions.ShowPrintDialog) != 0)
        {
            // With no printers installed, it throws before the print dialog opens.
            if (PrinterSettings.InstalledPrinters.Count == 0)
                throw new InvalidPrinterException(PrintDocument.PrinterSettings);
            using (PrintDialog dialog = new PrintDialog())
            {
                PrinterSettings settings = PrintDocument.PrinterSettings;
                // Pages are counted here so the dialog can offer the range 1 to pageCount.
                // BeginPrint counts them again when printing starts.
                Calculate();
                settings.MinimumPage = 1;
                settings.MaximumPage = pageCount;

                int from = settings.FromPage;
                int to = settings.ToPage;
                // A value of 0 means no range was set. For a 5-page grid the dialog then starts
                // with pages 1 to 5.
                if (from == 0)
                    settings.FromPage = settings.MinimumPage;
                if (to == 0)
                    settings.ToPage = settings.MaximumPage;

                // Lets the user pick a page range. BeginPrint reads it back as
                // PrintRange.SomePages.
                dialog.AllowSomePages = true;
                dialog.Document = PrintDocument;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
            }
        }

        if ((ps.Options & PrintOptions.ShowPreviewDialog) != 0)
        {
            PrintPreviewDialog preview = new PrintPreviewDialog();
            preview.Document = PrintDocument;
            // The flag is true only while the modal dialog runs, so margin guides appear in
            // preview pages but not on paper.
            inPrintPreviewDialog = true;
            DialogResult result = preview.ShowDialog();
            inPrintPreviewDialog = false;
            return result != DialogResult.Cancel;
        }
        else
        {
            PrintDocument.Print();
            return true;
        }
    }

    /// <summary>
    /// Every page uses the same page settings as the document default, so all pages match the one
    /// pageRect computed per job.
    /// </summary>
    void QueryPageSettings(object? sender, QueryPageSettingsEventArgs e)
    {
        e.PageSettings = ps.PageSettings;
    }

    /// <summary>
    /// FitToPage and FitToPageWidth cannot both apply. FitToPage wins, and the width flag is
    /// cleared from ps itself, not just for this job.
    /// </summary>
    void ValidateOptions()
    {
        if (grid != null && ps != null)
        {
            bool fitToPage = (ps.Options & PrintOptions.FitToPage) != 0;
            bool fitToWidth = (ps.Options & PrintOptions.FitToPageWidth) != 0;
            if (fitToPage & fitToWidth)
            {
                ps.Options = ps.Options & ~PrintOptions.FitToPageWidth;
            }
        }
    }

    /// <summary>
    /// Order matters: ranges and options are checked before the grid's begin hook, and pages are
    /// counted only if the hook leaves Cancel false. A chosen range of pages 2 to 3 gives
    /// pageNumber 1 and maxPage 2.
    /// </summary>
    void BeginPrint(object? sender, PrintEventArgs e)
    {
        ValidateStartEndRow();
        ValidateOptions();
        OnBeginPrint(e);
        if (!e.Cancel)
        {
            Calculate();
            pageNumber = 0;
            maxPage = pageCount - 1;
            PrinterSettings settings = PrintDocument.PrinterSettings;
            if (settings.PrintRange == PrintRange.SomePages && settings.FromPage > 0 && settings.ToPage > 0)
            {
                pageNumber = settings.FromPage - 1;
                maxPage = settings.ToPage - 1;
            }
        }
    }

    /// <summary>
    /// A start or end value of -1 means unset. Any set row or column bound past the grid's count,
    /// or a start after its end, throws ArgumentOutOfRangeException before anything is printed.
    /// </summary>
    void ValidateStartEndRow()
    {
        if (grid != null)
        {
            if (ps != null)
            {
                if (ps.StartRow != - 1 && ps.StartRow >= grid.RowCount)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".StartRow is greater than available row count.");
                if (ps.EndRow != -1 && ps.EndRow >= grid.RowCount)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".EndRow is greater than available row count.");
                if (ps.EndRow != -1 && ps.StartRow != -1 && ps.StartRow > ps.EndRow)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".StartRow is greater than " + ps.GetType().Name + "EndRow.");
                if (ps.StartCol != -1 && ps.StartCol >= grid.ColumnCount)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".StartCol is greater than available columns count.");
                if (ps.EndCol != -1 && ps.EndCol >= grid.ColumnCount)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".EndCol is greater than available columns count.");
                if (ps.EndCol != -1 && ps.StartCol != -1 && ps.StartCol > ps.EndCol)
                    throw new ArgumentOutOfRangeException(ps.GetType().Name + ".StartCol is greater than " + ps.GetType().Name + "EndCol.");
            }
        }
    }

    /// <summary>
    /// The page rectangle must be computed first, because strip packing measures against pageRect.
    /// </summary>
    void Calculate()
    {
        CalulatePageRect();
        CalculateRanges();
    }

    /// <summary>
    /// Adds the left and right fixed widths to each scrollable column in range plus the vertical
    /// line width. With fixed width 50, columns 100 and 120 and a line of 1, the total is 50 + 101
    /// + 121 = 272.
    /// </summary>
    int GetTotalColumnsWidth()
    {
        int startCol = ps.StartCol != -1 ? ps.StartCol : grid.Columns.LeftFixedColumns;
        int endCol = ps.EndCol != -1 ? ps.EndCol + 1 : grid.Columns.VisibleColumns.Length - grid.Columns.RightFixedColumns ;
        int width = grid.Columns.LeftFixedInfo.Width + grid.Columns.RightFixedInfo.Width;
        int lineWidth = (grid.FlyGrid.Options & GridOptions.ShowVertLines) != 0 ? grid.FlyGrid.LineWidth : 0;
        // EndCol is inclusive in settings, so endCol is one past it.
        for (int i = startCol; i < endCol; i++)
        {
            width += grid.Columns.VisibleColumns[i].Width + lineWidth;
        }
        return width;
    }
		
    /// <summary>
    /// Subtracts the margins from the page bounds, then multiplies by scaleFactor. FitToPage with a
    /// 1600 by 900 grid on an 800 by 1000 area takes max(2, 0.9) = 2, so pageRect becomes 1600 by
    /// 2000. FitToPage never enlarges, but FitToPageWidth always uses the width ratio, so a
    /// 400-wide grid gets 0.5 and is enlarged.
    /// </summary>
    void CalulatePageRect()
    {
        PageSettings settings = PrintDocument.DefaultPageSettings;
        Rectangle rect = settings.Bounds;
        Margins margins = settings.Margins;
        rect.Width -= margins.Left + margins.Right;
        rect.Height -= margins.Top + margins.Bottom;
        // An unbounded area is passed so that the last row's Bottom can serve as the full grid
        // height.
        Rectangle rowBounds = new Rectangle(Point.Empty, new Size( int.MaxValue, int.MaxValue));
        scaleFactor = 1;
		int colCount = grid.Columns.VisibleColumns.Length;
		int rowCount = grid.RowCount;
        // For an empty grid, pageRect keeps its previous value and CalculateRanges yields zero
        // pages.
        if (colCount != 0 && rowCount != 0)
        {
            if ((ps.Options & PrintOptions.FitToPage) != 0)
            {
                double totalWidth = GetTotalColumnsWidth();
                double totalHeight = grid.InternalGetRectangle(rowCount - 1, rowBounds).Bottom;
                double scale = Math.Max(totalWidth / rect.Width, totalHeight / rect.Height);
                if (scale > 1)
                    scaleFactor = scale;
            }
            else if ((ps.Options & PrintOptions.FitToPageWidth) != 0)
            {
                double totalWidth = GetTotalColumnsWidth();
                scaleFactor = totalWidth / rect.Width;
            }
            rect.Width = (int)(rect.Width * scaleFactor);
            rect.Height = (int)(rect.Height * scaleFactor);
            pageRect = rect;
        }
    }

    /// <summary>
    /// FitToPage leaves one strip each way, so one page. FitToPageWidth leaves one column strip but
    /// still splits rows. With neither option, both directions are packed.
    /// </summary>
    void CalculateRanges()
    {
        pageCount = 0;
        rowStarts.Clear();
        colStarts.Clear();

        Column[] columns = grid.Columns.VisibleColumns;
        if (columns.Length != 0 && grid.RowCount > 0)
        {
            int startRow = ps.StartRow != -1 ? ps.StartRow : 0;
            int startCol = ps.StartCol != -1 ? ps.StartCol : grid.Columns.LeftFixedColumns;
            rowStarts.Add(startRow);
            colStarts.Add(startCol);
            if ((ps.Options & PrintOptions.FitToPage) == 0)
            {
                if ((ps.Options & PrintOptions.FitToPageWidth) == 0)
                {
                    int fixedWidth = grid.Columns.LeftFixedInfo.IsEmpty ? 0 : grid.Columns.LeftFixedInfo.Width;
                    int rightFixedWidth = grid.Columns.RightFixedInfo.IsEmpty ? 0 : grid.Columns.RightFixedInfo.Width;
                    int lineWidth = (grid.FlyGrid.Options & GridOptions.ShowVertLines) != 0 ? grid.FlyGrid.LineWidth : 0;
                    // Column loop bound is exclusive; EndCol is inclusive in settings.
                    int endCol = ps.EndCol != -1 ? ps.EndCol + 1 : columns.Length - grid.Columns.RightFixedColumns;
                    // Packs columns greedily, and every strip reserves room for both fixed parts.
                    // With pageRect width 500, fixed 100 and columns 200, 250 and 300, strips
                    // start at 0, 1 and 2. A column wider than a page alone gets its own strip,
                    // and the next strip starts after it.
                    while (startCol < endCol)
                    {
                        int prevStart = startCol;
                        int currWidth = fixedWidth + rightFixedWidth;
                        for (int i = startCol; i < endCol; i++)
                        {
                            currWidth += columns[i].Width + lineWidth;
                            if (currWidth > pageRect.Width)
                            {
                                if (i == startCol)
                                {
                                    startCol = i + 1;
                                    break;
                                }
                                else
                                {
                                    startCol = i;
                                    break;
                                }
                            }
                        }
                        // When the remaining columns all fit, startCol does not move, which ends
                        // the loop; the last strip then runs to endCol.
                        if (startCol == prevStart)
                            break;
                        colStarts.Add(startCol);
                    }
                }

                int endRow = ps.EndRow != -1 ? ps.EndRow + 1 : grid.RowCount;
                int lineHeight = (grid.FlyGrid.Options & GridOptions.ShowHorzLines) != 0 ? grid.FlyGrid.LineWidth : 0;
                while (startRow < endRow)
                {
                    int prevStart = startRow;
                    // Each vertical strip reserves the header height when headers are shown, and
                    // adds each row height plus the horizontal line width, packed the same way as
                    // the columns.
                    int currHeight = (grid.Columns.Options & ColumnsOptions.ShowHeaders) != 0 ? grid.Columns.HeadersHeight : 0;
                    for (int i = startRow; i < endRow; i++)
                    {
                        currHeight += (grid.Rows.InternalGetRowHeight(i) + lineHeight);
                        if (currHeight > pageRect.Height)
                        {
                            if (i == startRow)
                            {
                                startRow = i + 1;
                                break;
                            }
                            else
                            {
                                startRow = i;
                                break;
                            }
                        }
                    }
                    if (prevStart == startRow)
                        break;
                    rowStarts.Add(startRow);
                }
            }
            // For example, 3 column strips and 4 row strips give 12 pages.
            pageCount = rowStarts.Count * colStarts.Count;
        }
    }

    /// <summary>
    /// The grid's end hook runs first, then the counters reset so a later Print or PageCount never
    /// sees stale values.
    /// </summary>
    void EndPrint(object? sender, PrintEventArgs e)
    {
        OnEndPrint(e);
        pageCount = 0;
        pageNumber = 0;
        inPrintPreviewDialog = false;
    }

    void PrintPage(object? sender, PrintPageEventArgs e)
    {
        // Ends the job when the page lies outside the computed pages or the chosen range.
        if (pageNumber >= pageCount || pageNumber > maxPage || pageNumber < 0)
        {
            e.HasMorePages = false;
            e.Cancel = true;
            return;
        }
        Graphics g = e.Graphics!;
        Rectangle rect = e.MarginBounds;
        // The header band runs from one font height below the page top down to the top margin.
        // With a font height of 15 and a top margin at 100, it is Y 15, height 85. The footer
        // fills the space from the bottom margin to the page bottom.
        rect.Y = ps.HeaderFont!.Height;
        rect.Height = e.MarginBounds.Y - rect.Y;
        PrintHeaderFooter(g, ps.HeaderFont, rect, ps.Header);
        rect.Y = e.MarginBounds.Bottom;
        rect.Height = e.PageBounds.Bottom - rect.Y;
        PrintHeaderFooter(g, ps.FooterFont!, rect, ps.Footer);

        // The image is rendered at pageRect size and drawn at that size divided by scaleFactor, at
        // the margin origin. A 1600-wide image with scale 2 prints 800 wide.
        using (Image page = GetPage(pageNumber, pageRect)!)
        {
            rect = e.MarginBounds;
            rect.Width = (int)(page.Width / scaleFactor);
            rect.Height = (int)(page.Height / scaleFactor);
            g.DrawImage(page, rect);
            // Dashed margin guides are drawn only in preview, and only when the option asks for
            // them.
            if (inPrintPreviewDialog && (ps.Options & PrintOptions.ShowMarginsInPreview) != 0)
            {
                using (Pen pen = new Pen(SystemColors.ControlLight, 1))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    g.DrawLine(pen, new Point(e.MarginBounds.Left, e.PageBounds.Top), new Point(e.MarginBounds.Left, e.PageBounds.Bottom));
                    g.DrawLine(pen, new Point(e.MarginBounds.Right, e.PageBounds.Top), new Point(e.MarginBounds.Right, e.PageBounds.Bottom));
                    g.DrawLine(pen, new Point(e.PageBounds.Left, e.MarginBounds.Top), new Point(e.PageBounds.Right, e.MarginBounds.Top));
                    g.DrawLine(pen, new Point(e.PageBounds.Left, e.MarginBounds.Bottom), new Point(e.PageBounds.Right, e.MarginBounds.Bottom));
                }
            }
        }
        // The grid's page hook runs after this page is drawn and before pageNumber advances.
        OnPrintPage(e);
        pageNumber++;
        // HasMorePages is set only while pages remain, and is true only until maxPage is passed.
        // Otherwise it keeps its default, which ends the job.
        if (pageNumber < pageCount)
        {
            e.HasMorePages = pageNumber <= maxPage;
        }
    }

    /// <summary>
    /// Pages are ordered by column strip first, then row strip. With 2 row strips, page 2 is column
    /// strip 1 and row strip 0. The result is null when pagenum is past the last page.
    /// </summary>
    Image? GetPage(int pagenum, Rectangle bounds)
    {
        for (int c = 0; c < colStarts.Count; c++)
        {
            for (int r = 0; r < rowStarts.Count; r++)
            {
                if (pagenum == 0)
                {
                    int startCol = (int)colStarts[c]!;
                    int startRow = (int)rowStarts[r]!;
                    // A strip ends one row before the next strip starts. The last strip ends at
                    // EndRow, or at the grid's last row when EndRow is -1.
                    int endRow = r < rowStarts.Count - 1 ? (int)rowStarts[r + 1]! - 1 : ps.EndRow != -1 ? ps.EndRow : grid.RowCount - 1;
                    // The last column strip ends at EndCol inclusive, or the last scrolled column
                    // when EndCol is -1.
                    int endCol = c < colStarts.Count - 1 ? (int)colStarts[c + 1]! - 1 : ps.EndCol != -1 ? ps.EndCol : grid.Columns.VisibleColumns.Length - (grid.Columns.LeftFixedColumns + grid.Columns.RightFixedColumns + 1);
                    return GetPage(startRow, endRow, startCol, endCol, bounds);
                }
                pagenum--;
            }
        }
        return null;
    }

    /// <summary>
    /// Paints the given inclusive range through a temporary viewport that shares the grid's rows
    /// and columns, into a new bitmap of the given size. Any exception during painting is caught
    /// and gives null.
    /// </summary>
    Image? GetPage(int startRow, int endRow, int startCol, int endCol, Rectangle bounds)
    {
        using (FlyGridViewPort viewport = new FlyGridViewPort(grid.FlyGrid, true, grid.Rows, grid.Columns!))
        {
            try
            {
                Rectangle dstBounds = new Rectangle(Point.Empty, bounds.Size);
                viewport.Bounds = new Rectangle(Point.Empty, dstBounds.Size);
                // A bitmap at the grid's screen size is drawn into: Mono's GDI+ records no
                // metafile, so one would print blank.
                Image page = new Bitmap(dstBounds.Width, dstBounds.Height);
                GridDrawInfo info = new GridDrawInfo(viewport, true);
                using (Graphics g = Graphics.FromImage(page))
                {
                    grid.FlyGrid.PrepareInfo(info, g, dstBounds);
                    // These fields are set after PrepareInfo, so PaintGrid receives this page's
                    // range whatever PrepareInfo filled in.
                    info.startRow = startRow;
                    info.grid.TopRow = startRow;
                    info.endRow = endRow;
                    info.startCol = startCol;
                    info.endCol = endCol;
                    Grids.Drawing.GridPainter.PaintGrid(info);
                }
                return page;
            }
            catch (Exception)
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Swaps tokens for values: page number, page count, short and long date, short and long time,
    /// and document name. It then splits at tabs into left, center and right parts, each centered
    /// vertically in r. Parts after the third are ignored, and empty text draws nothing.
    /// </summary>
    void PrintHeaderFooter(Graphics g, Font font, Rectangle r, string text)
    {
        if (text != null && text != string.Empty)
        {
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;

            text = text.Replace("%PN%", PageNumber.ToString());
            text = text.Replace("%PC%", PageCount.ToString());
            text = text.Replace("%SD%", DateTime.Now.ToShortDateString());
            text = text.Replace("%LD%", DateTime.Now.ToLongDateString());
            text = text.Replace("%ST%", DateTime.Now.ToShortTimeString());
            text = text.Replace("%LT%", DateTime.Now.ToLongTimeString());
            text = text.Replace("%DN%", ps.DocumentName);

            // For example, "%DN%\tPage %PN% of %PC%" puts the document name on the left and "Page
            // 2 of 5" in the center.
            string[] strings = text.Split('\t');
            if (strings.Length > 0 && strings[0].Length > 0)
            {
                format.Alignment = StringAlignment.Near;
                g.DrawString(strings[0], font, Brushes.Black, r, format);
            }

            if (strings.Length > 1 && strings[1].Length > 0)
            {
                format.Alignment = StringAlignment.Center;
                g.DrawString(strings[1], font, Brushes.Black, r, format);
            }

            if (strings.Length > 2 && strings[2].Length > 0)
            {
                format.Alignment = StringAlignment.Far;
                g.DrawString(strings[2], font, Brushes.Black, r, format);
            }
        }
    }

    /// <summary>
    /// The hooks below pass events to the owning grid when there is one. Subclasses can override
    /// them, and setting Cancel in the begin hook skips page counting.
    /// </summary>
    protected virtual void OnEndPrint(PrintEventArgs e)
    {
        if (grid.FlyGrid != null)
            grid.FlyGrid.OnEndPrint(e);
    }

    protected virtual void OnBeginPrint(PrintEventArgs e)
    {
        if (grid.FlyGrid != null)
            grid.FlyGrid.OnBeginPrint(e);
    }

    protected virtual void OnPrintPage(PrintPageEventArgs e)
    {
        if (grid.FlyGrid != null)
            grid.FlyGrid.OnPrintPage(e);
    }
}
