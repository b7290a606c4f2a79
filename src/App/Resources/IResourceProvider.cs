/*
 * Opens a source by string, finds controls and loads images by name, lists section names and keys,
 * and tells whether it can host an INode.
 */
namespace App.Resources {
    #region Using directives

    using System.Drawing;
    using System.Windows.Forms;

    #endregion

    public interface IResourceProvider {
        void Open(string _);
        Control FindControl(string _);
        Image LoadImage(string _);
        [System.Runtime.CompilerServices.SpecialName]
        string[] GetSectionNames();
        [System.Runtime.CompilerServices.SpecialName]
        string[] GetKeys();
        bool CanHost(INode _);
    }
}
