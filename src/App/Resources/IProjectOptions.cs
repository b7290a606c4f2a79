/*
 * Options node for a project tree: display name, setup from an IServiceProvider, TreeNode children
 * with add and remove checks, an index, a type Guid and refresh and reset hooks.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.Windows.Forms;

    #endregion

    public interface IProjectOptions {
        [System.Runtime.CompilerServices.SpecialName]
        string DisplayName();
        void Setup(IServiceProvider _);
        TreeNode[] GetChildren();
        bool CanAdd(TreeNode _);
        bool CanRemove(TreeNode _);
        [System.Runtime.CompilerServices.SpecialName]
        int GetIndex();
        [System.Runtime.CompilerServices.SpecialName]
        Guid GetTypeId();

        /// <summary>
        /// Returns the Shortcut enum value tied to the given TreeNode.
        /// </summary>
        Shortcut GetShortcut(TreeNode _);
        bool HasChildren();
        void Refresh();

        void Reset();


    
    }
}
