/*
 * A node that reports its label, modified and new state, checks Validate and CanClose, exposes its
 * parent Control and is set up from an IServiceProvider.
 */
namespace App.Resources {
    #region Using directives

    using System;
    using System.Windows.Forms;

    #endregion

    public interface INode {
        [System.Runtime.CompilerServices.SpecialName]
        string GetLabel();
        bool Modified { get; }
        [System.Runtime.CompilerServices.SpecialName]
        bool IsNew();
        bool Validate();
        bool CanClose();
        bool HasFocus();
        Control Parent { get; }
        void Setup(IServiceProvider _);
    }
}
