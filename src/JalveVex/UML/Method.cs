/*
 * A symbol that defaults to pale goldenrod and can be created with its text already set.
 */
using JalveVex.UML.Symbols;
using System.Drawing;

namespace JalveVex.UML
{
    public class Method : SymbolBase
    {
        public Method()
        {
            BackColor = Color.PaleGoldenrod;
        }

        public Method(string text)
            : this()
        {
            SetText(text);
        }
        /// <summary>
        /// Returns false for the default color, so only a changed color is serialized.
        /// </summary>
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.PaleGoldenrod;
        }

    }
}
