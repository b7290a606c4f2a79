/*
 * A symbol that defaults to light cyan and can be created with its text already set.
 */
using JalveVex.UML.Symbols;
using System.Drawing;

namespace JalveVex.UML
{
    public class Property : SymbolBase
    {

        public Property()
        {
            BackColor = Color.LightCyan;
        }

        /// <summary>
        /// this() runs first, so the color is set before SetText applies the name.
        /// </summary>
        public Property(string name):this()
        {
            SetText(name);
        }

        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.LightCyan;
        }
    }
}
