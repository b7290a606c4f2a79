using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

using JalveVex.Windows.Forms.Themes;

namespace JalveVex.Windows.Forms.Grids {
    public partial class DrawManager {
        /// <summary>
        /// Draws one part of a window class in the current visual style; nothing is drawn when
        /// the style has no such element.
        /// </summary>
        internal static void DrawThemedElement(Graphics g, IntPtr handle, string className, Rectangle bounds, int partID, int state) {
            if (!VisualStyleRenderer.IsSupported)
                return;
            VisualStyleElement element = VisualStyleElement.CreateElement(className, partID, state);
            if (VisualStyleRenderer.IsElementDefined(element))
                new VisualStyleRenderer(element).DrawBackground(g, bounds);
        }

        /// <summary>
        /// Header background in the XP look: the themed header item, or a flat face when the
        /// style is not there.
        /// </summary>
        internal static void PaintColumnXPBackground(Graphics g, IntPtr handle, Rectangle rect, PaintAs paintAs, ColumnState state) {
            int itemState = (state & ColumnState.MouseDown) != 0 ? 3 : (state & ColumnState.MouseOver) != 0 ? 2 : 1;
            VisualStyleElement element = VisualStyleElement.CreateElement("HEADER", 1, itemState);
            if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(element))
                new VisualStyleRenderer(element).DrawBackground(g, rect);
            else
                g.FillRectangle(SystemBrushes.Control, rect);
        }
    }
}
