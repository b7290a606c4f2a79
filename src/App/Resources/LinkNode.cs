using System.Runtime.CompilerServices;

namespace App.Resources
{
    /// <summary>
    /// Pairs a metadata type with an optional display label; the label stays null unless the
    /// two-argument constructor or SetLabel sets it.
    /// </summary>
    public class LinkNode
    {
        internal MetadataType Source;
        internal string Label;

        public LinkNode(MetadataType child)
        {
            this.Source = child;
        }

        public LinkNode(MetadataType child, string newName) : this(child)
        {
            this.Label = newName;
        }

        [SpecialName]
        public void SetLabel(string value)
        {
            this.Label = value;
        }   
    }
}
