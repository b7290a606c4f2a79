using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// A fault clause: the protected range and the handler range.
    /// </summary>
    [ComVisible(false)]
    public class DefaultSession : PairBase
    {
        public DefaultSession(Span2 from, Span2 to) : base(from, to)
        {
        }
    }
}
