using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// A finally clause: the protected range and the handler range.
    /// </summary>
    [ComVisible(false)]
    public class ModeSession : PairBase
    {
        public ModeSession(Span2 from, Span2 to) : base(from, to)
        {
        }
    }
}
