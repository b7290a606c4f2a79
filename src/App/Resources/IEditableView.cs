/*
 * Contract for an editable view with Open, Commit and Close, changed through string-keyed calls
 * such as Append, Delete, Rename, Move, Copy and SetValue. Position, visibility, title, enablement
 * and selection each come as a get and set method pair marked SpecialName, and Attach and Refresh
 * tie the view to an object and redraw it.
 */
namespace App.Resources {
    #region Using directives

    using System.Collections;

    #endregion

    public interface IEditableView {
        void Open();
        void Commit();
        void Add(object _);
        void Close();
        /// <summary>
        /// The Step argument picks one of ten levels for the appended text; the overload below
        /// gives no level.
        /// </summary>
        void Append(string _, Step _1);
        void Append(string _);
        void Delete(string _);
        void Rename(string _);
        void Select(string _);
        void SetValue(string _, object _1);
        void Focus(string _);
        void Expand(string _);
        void Collapse(string _);
        void Move(string _);
        void Copy(string _);
        [System.Runtime.CompilerServices.SpecialName]
        int GetPosition();

        [System.Runtime.CompilerServices.SpecialName]
        void SetPosition(int _);

        [System.Runtime.CompilerServices.SpecialName]
        bool IsVisible();

        [System.Runtime.CompilerServices.SpecialName]
        void SetVisible(bool _);

        [System.Runtime.CompilerServices.SpecialName]
        string GetTitle();

        [System.Runtime.CompilerServices.SpecialName]
        void SetTitle(string _);

        /// <summary>
        /// Returns a non-generic ArrayList, so callers must cast each item they read.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        ArrayList GetItems();
        [System.Runtime.CompilerServices.SpecialName]
        bool IsEnabled();

        [System.Runtime.CompilerServices.SpecialName]
        void SetEnabled(bool _);

        [System.Runtime.CompilerServices.SpecialName]
        bool IsSelected();

        [System.Runtime.CompilerServices.SpecialName]
        void SetSelected(bool _);
        void Attach(object _);
        void Refresh();
    }
}
