/*
 * Hands out the Control that serves as its panel.
 */
namespace App.Resources {
    #region Using directives

    using System.Windows.Forms;

    #endregion

    public interface IPanelHost {
        Control GetPanel();
    }
}
