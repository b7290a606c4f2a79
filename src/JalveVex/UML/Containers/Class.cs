/*
 * Reflection container that defaults to a Thistle background and flags the colour for
 * serialization only after it changes.
 */
using System.Drawing;
using JalveVex.UML;

namespace JalveVex.UML.Containers
{
  public class Class : ReflectionContainer
  {
    public Class() { BackColor = Color.Thistle; }
    public Class(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.Thistle; }
  }
}
