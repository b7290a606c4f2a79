/*
 * Reflection container defaulting to Lavender; ShouldSerializeBackColor returns false while the
 * background still equals that default.
 */
using System.Drawing;

namespace JalveVex.UML.Containers
{
  public class Property : ReflectionContainer
  {
    public Property() { BackColor = Color.Lavender; }
    public Property(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.Lavender; }
  }
}
