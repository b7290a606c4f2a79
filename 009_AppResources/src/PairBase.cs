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
    }
}
