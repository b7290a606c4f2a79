/*
 * Collection of nodes in a hierarchy: each reports its owner kind, assembly, parent, display name,
 * path and read-only state, and exposes children by index.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// DefaultMember names Item as the default member seen by late-bound callers and
    /// Type.GetDefaultMembers.
    /// </summary>
    [Guid("8DB04CA8-AF1C-4534-A580-9D24E6A8F944")]
    [DefaultMember("Item")]
    public interface INodeCollection {
        [System.Runtime.CompilerServices.SpecialName]
        ComponentKind GetOwner();
        Assembly GetAssembly();
        [System.Runtime.CompilerServices.SpecialName]
        INodeCollection GetParent();
        /// <summary>
        /// GetCount pairs with GetChild(i) to walk the children one index at a time.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        int GetCount();
        INodeCollection Clone();
        [System.Runtime.CompilerServices.SpecialName]
        INodeCollection GetChild(int i);

        [System.Runtime.CompilerServices.SpecialName]
        string GetDisplayName();
        [System.Runtime.CompilerServices.SpecialName]
        string GetPath();
        [System.Runtime.CompilerServices.SpecialName]
        bool IsReadOnly();
    }
}
