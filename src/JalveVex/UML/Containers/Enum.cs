/*
 * Reflection container defaulting to PeachPuff; the string constructor chains to the parameterless
 * one, so the colour is set before SetName runs.
 */
using System;
using System.Drawing;

namespace JalveVex.UML.Containers
{
  public class Enum : ReflectionContainer
  {
    public Enum() { BackColor = Color.PeachPuff; }
    public Enum(string g) : this() { SetName(g); }

    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.PeachPuff; }
  }
}
