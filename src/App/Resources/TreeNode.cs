using System;
using System.Drawing;

namespace App.Resources
{
    /// <summary>
    /// A node for the options tree, with an optional click handler or a set of child nodes.
    /// </summary>
    public class TreeNode
    {
        public TreeNode[] Children;
        public string Text;
        public EventHandler Clicked;
        public Image Icon;
        public bool IsSelected;
        /// <summary>
        /// Nodes are treated as classes unless a constructor that takes a kind is used.
        /// </summary>
        public ViewKind2 NodeKind = ViewKind2.Class;
        public bool IsHidden;
        private IProjectOptions owner;

        /// <summary>
        /// Leaf form: Children starts as null, so callers must check it before walking subtrees.
        /// </summary>
        public TreeNode(IProjectOptions owner, string name, Image img, EventHandler cb)
        {
            Text = name;
            Clicked = cb;
            Children = null;
            Icon = img;
            this.owner = owner;
        }

        public TreeNode(IProjectOptions owner, string name, ViewKind2 type, Image img, EventHandler cb) : this(owner, name, img, cb)
        {
            this.NodeKind = type;
        }

        /// <summary>
        /// The isdefault argument sets IsHidden.
        /// </summary>
        public TreeNode(IProjectOptions owner, string name, ViewKind2 type, Image img, EventHandler cb, bool isdefault) : this(owner, name, type, img, cb)
        {
            IsHidden = isdefault;
        }

        /// <summary>
        /// Branch form: no click handler unless the overload below supplies one.
        /// </summary>
        public TreeNode(IProjectOptions owner, string name, ViewKind2 type, Image img, TreeNode[] subs) : this(owner, name, img, null)
        {
            NodeKind = type;
            Children = subs;
        }

        /// <summary>
        /// Sets the handler after the base chain, which had set it to null.
        /// </summary>
        public TreeNode(IProjectOptions owner, string name, ViewKind2 type, Image img, TreeNode[] subs, EventHandler cb) : this(owner, name, type, img, subs)
        {
            Clicked = cb;
        }
    }
}
