/*
 * Hidden (1) or Visible (2); the default 0 names neither.
 */
namespace App.Resources {
    internal enum ViewState : int {
        Hidden = 1,
        Visible = 2,
    }
}
