/*
 * Reflection container with a LightPink default background, which is flagged for serialization
 * only once it differs from that colour.
 */
using System;
using System.Drawing;

namespace JalveVex.UML.Containers
{
  public class Delegate : ReflectionContainer
  {
    public Delegate() { BackColor = Color.LightPink; }
    public Delegate(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.LightPink; }
  }
}
