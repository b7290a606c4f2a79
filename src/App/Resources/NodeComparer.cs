using System;
using System.Collections;

namespace App.Resources
{
    /// <summary>
    /// Orders tree nodes by their Text using the current culture's string comparison.
    /// </summary>
    public class NodeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // The casts throw if either argument is not a TreeNode, and a null Text on x throws.
            TreeNode tree = (TreeNode) x;
            var nodeRight = (TreeNode) y;
            return tree.Text.CompareTo(nodeRight.Text);
        }
    }
}
