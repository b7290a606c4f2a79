/*
 * A symbol that defaults to light coral and can be created with its text already set.
 */
using JalveVex.UML.Symbols;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using JalveVex.ILOMD;

namespace JalveVex.UML
{
    public class Event : SymbolBase
    {

        public Event()
        {
            BackColor = Color.LightCoral;
        }

        public Event(string name):this()
        {
            SetText(name);
        }

        /// <summary>
        /// Reports the color for saving only when it differs from that default.
        /// </summary>
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.LightCoral;
        }
    }
}
