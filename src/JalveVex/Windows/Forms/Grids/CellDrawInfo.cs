/*
 * Holds the mutable drawing state passed along while a grid viewport paints its cells: the
 * Graphics, clip area, current row and column, brushes, pen, font and text. A CellDrawInfo is
 * built once per viewport, then Init is called for each paint pass to attach the Graphics and clip
 * rectangle, and optionally the pen, font and row. GetStylistDrawInfo hands out one cached
 * StylistDrawInfo tied to this object. GridDrawInfo extends it with scroll and row-range data for
 * a whole-grid pass. DrawLayout is a separate snapshot of one element's text, image, colours and
 * bounds.
 */
#nullable enable
using JalveVex.Windows.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Windows.Forms.Grids
{

    public class CellDrawInfo: IDisposable
    {
        internal FlyGridViewPort? context;
        public FlyGridViewPort? grid;
        public bool Preview;
        public Graphics? g;
        public JalveVex.Windows.Forms.Data.NodeBase? node;
        public int row, col;
        public Rectangle cellRect, rowRect, clipRect, ClientRect;
        public int LeftCol, RightCol;
        public Point Location;
        public Size ClientSize;
        public bool cellSelected;
        public Column? currentColumn;
        public Brush? currentBrush;
        public Brush backBrush;
        public Color customBackColor;
        public Color customForeColor;
        public Pen? pen;
        public Font? Font;
        public string? Text;
        public bool RightToLeft;

        // do not use these
        internal int startRow = -1, endRow = -1, startCol = -1, endCol = -1;
        internal int FocusedRow;
        internal int FocusedColumn;
        private StylistDrawInfo? sdi;

        /// <summary>
        /// A preview gets a white background brush of its own. Otherwise the grid's shared
        /// BackgroundBrush is reused.
        /// </summary>
        internal CellDrawInfo(FlyGridViewPort grid, bool preview)
        {
            this.grid = grid;
            Preview = preview;
            if(preview)
                this.backBrush = new SolidBrush(Color.White);
            else
                this.backBrush = grid.FlyGrid.BackgroundBrush;
        }

        /// <summary>
        /// Same as the two-argument constructor with preview set to false.
        /// </summary>
        internal CellDrawInfo(FlyGridViewPort grid)
        {
            this.grid = grid;
            Preview = false;
            this.backBrush = grid.FlyGrid.BackgroundBrush;
        }

        internal void Init(Graphics g, Rectangle clipRect)
        {
            this.g = g;
            this.clipRect = clipRect;
        }
        /// <summary>
        /// Besides the Graphics and clip rectangle, this overload also sets the current row, pen
        /// and font. Fields it does not touch keep their values from earlier calls.
        /// </summary>
        internal void Init(Graphics g, Rectangle clipRect, Pen pen, Font font, int row)
        {
            this.g = g;
            this.clipRect = clipRect;
            this.row = row;
            this.pen = pen;
            this.Font = font;
        }

        public bool Focused
        {
            // The node check comes first, so grid is dereferenced only when a node is set. Focus
            // also requires the grid to hold focus, this viewport to be the active port, and
            // context to match the grid's internal focused port.
            get
            {
                // A cell without a node is never focused, and a preview never is.
                return node != null &&
                        (grid!.FlyGrid!.FocusInside &&
                        grid.FlyGrid.ActivePort == grid &&
                        context == grid.FlyGrid.InternalFocusedPort &&
                        !Preview);
            }
        }

        public void Dispose() { }

        /// <summary>
        /// The StylistDrawInfo is created on the first call and reused afterwards. Its Context
        /// points back to this object.
        /// </summary>
        public StylistDrawInfo GetStylistDrawInfo()
        {
            if (sdi == null)
            {
                // The right-to-left flag is fixed when the StylistDrawInfo is created. Later
                // changes to the grid's RightToLeft are not picked up by the cached instance.
                this.sdi = new StylistDrawInfo(grid!.FlyGrid!, g!, grid.FlyGrid!.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
                sdi.Context = this;
            }
            else
            {
                // Init can swap in a new Graphics between paint passes, so the cached instance is
                // re-pointed at the current one before it is returned.
                sdi.Graphics = this.g;
            }
            return sdi;
        }
    }

    /// <summary>
    /// Adds the first visible row, visible row count, total width and scroll bar info needed when
    /// painting the grid as a whole.
    /// </summary>
    class GridDrawInfo : CellDrawInfo
    {
        internal int TopRow, VisibleRows;
        internal int TotalWidth;
        
        internal ScrollBarInfo? VScrollBar;
        internal ScrollBarInfo? HScrollBar;
        internal GridDrawInfo(FlyGridViewPort grid, bool preview)
            : base(grid, preview)
        {
        }

        internal GridDrawInfo(FlyGridViewPort grid)
            : base(grid)
        {
        }
    }

    class DrawLayout
    {
        internal bool preview;
        internal IntPtr handle;
        internal string? text;
        internal Image? image;
        internal StringFormat? sf;
        internal ContentAlignment textAlign;
        internal ContentAlignment imageAlign;
        internal Font? font;
        internal Color backColor;
        internal Color foreColor;        
        internal GridStyle flatStyle;
        internal ColumnState state;
        internal RightToLeft rightToLeft;
        internal Rectangle rectangle;

        /// <summary>
        /// Each access builds a new instance, so a caller can fill in the result without affecting
        /// other users of Empty.
        /// </summary>
        static internal DrawLayout Empty {
            get {
                return new DrawLayout();
            }
        }
        /// <summary>
        /// Emptiness is judged only by the rectangle. For example, a layout with text but a
        /// Rectangle.Empty bounds still counts as empty.
        /// </summary>
        static internal bool IsEmpty(DrawLayout l)
        {
            return l.rectangle == Rectangle.Empty;
        }
        internal DrawLayout() {
            rectangle = Rectangle.Empty;
        }
        internal DrawLayout(
            IntPtr handle,
            string text,
            Image image,
            ContentAlignment textAlign,
            ContentAlignment imageAlign,
            Font? font,
            Color backColor,
            Color foreColor,
            GridStyle flatStyle,
            ColumnState state,
            StringFormat? sf,
            RightToLeft rightToLeft,
            Rectangle rectangle)
        {
            this.handle = handle;
            this.text = text;
            this.image = image;
            this.textAlign = textAlign;
            this.imageAlign = imageAlign;
            this.font = font;
            this.backColor = backColor;
            this.foreColor = foreColor;
            this.flatStyle = flatStyle;
            this.state = state;
            this.sf = sf;
            this.rightToLeft = rightToLeft;
            this.rectangle = rectangle;
        }
    }

}
