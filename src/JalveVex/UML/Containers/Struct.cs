/*
 * Reflection container defaulting to LightSteelBlue; the background is flagged for serialization
 * only when set to another colour.
 */
using System.Drawing;

namespace JalveVex.UML.Containers
{
  public class Struct : ReflectionContainer
  {
    public Struct() { BackColor = Color.LightSteelBlue; }
    public Struct(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.LightSteelBlue; }
  }
}
