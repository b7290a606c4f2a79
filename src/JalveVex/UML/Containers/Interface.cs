/*
 * Reflection container with a White default background that takes connector attachment points
 * exactly as requested.
 */
using System.Drawing;
using JalveVex.Utils;

namespace JalveVex.UML.Containers
{
  public class Interface : ReflectionContainer
  {
    public Interface() { BackColor = Color.White; }
    public Interface(string g) : this() { SetName(g); }

    /// <summary>
    /// Returns the requested point as given and ignores the connection and connector, so the line
    /// attaches exactly where it asked.
    /// </summary>
    public override PointF RequestConnectionPoint(Connections connection, PointF connectionPt, Connector cntor)
    {
      return connectionPt;
    }
    public override bool ShouldSerializeBackColor()
    { return BackColor != Color.White; }
  }
}
