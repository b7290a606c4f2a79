using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// A span pair that also carries an int value taken from the tk argument.
    /// </summary>
    [ComVisible(false)]
    public class SizedPair : PairBase
    {
        private int token;

        public SizedPair(Span2 from, Span2 to, int tk) : base(from, to)
        {
            this.token = tk;
        }

        /// <summary>The offset where the filter's code starts.</summary>
        public int FilterOffset() { return token; }
    }
}
