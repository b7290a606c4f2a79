/*
 * A text symbol that defaults to light goldenrod yellow; its named constructor stores the given
 * name as its text.
 */
using JalveVex.UML.Symbols;
using System.Drawing;

namespace JalveVex.UML
{
    public class TypeRef : TextSymbolBase
    {
        public TypeRef()
        {
            BackColor = Color.LightGoldenrodYellow;
        }

        public TypeRef(string name):this()
        {
            // Assigns the inherited _text field directly rather than going through SetText.
            _text = name;
        }

        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.LightGoldenrodYellow;
        }

    }
}
