using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Resources
{
    /// <summary>
    /// A span pair that also carries a metadata type as its target.
    /// </summary>
    [ComVisible(false)]
    public class PairWithTarget : PairBase
    {
        private MetadataType target;

        public PairWithTarget(Span2 from, Span2 to, MetadataType newValue) : base(from, to)
        {
            this.target = newValue;
        }

        [SpecialName]
        public MetadataType GetTarget()
        {
            return this.target;
        }

        /// <summary>
        /// Subclasses override this to report a different kind; this class always reports
        /// NewString.
        /// </summary>
        protected virtual Priority GetKind()
        {
            return Priority.NewString;
        }
    }
}
