using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// Base for pairs of offset spans; subclasses add what the pair maps to.
    /// </summary>
    [ComVisible(false)]
    public class PairBase
    {
        private Span2 from;
        private Span2 to;

        /// <summary>
        /// Protected, so pairs are only built through a subclass.
        /// </summary>
        protected PairBase(Span2 from, Span2 to)
        {
            this.from = from;
            this.to = to;
        }

        /// <summary>The protected range: offset in Low, length in High.</summary>
        public Span2 TrySpan() { return from; }

        /// <summary>The handler range: offset in Low, length in High.</summary>
        public Span2 HandlerSpan() { return to; }
    }
}
