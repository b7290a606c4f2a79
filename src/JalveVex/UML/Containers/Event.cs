/*
 * Reflection container defaulting to Lavender, the same colour Property uses; only a changed
 * background is flagged for serialization.
 */
using System.Drawing;

namespace JalveVex.UML.Containers
{
  public class Event : ReflectionContainer
  {
    public Event() { BackColor = Color.Lavender; }
    public Event(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.Lavender; }
  }
}
