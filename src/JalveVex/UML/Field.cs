/*
 * A symbol that defaults to gold and can be created with its text already set.
 */
using JalveVex.UML.Symbols;
using System.Drawing;

namespace JalveVex.UML
{
    public class Field : SymbolBase
    {
        public Field()
        {
            BackColor = Color.Gold;
        }
        /// <summary>
        /// Chaining to this() sets the default color before the text is applied.
        /// </summary>
        public Field(string name):this()
        {
            SetText(name);
        }
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.Gold;
        }
    }
}
