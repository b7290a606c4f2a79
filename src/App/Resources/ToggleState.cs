/*
 * Unchecked (0) or Checked (1).
 */
namespace App.Resources {
    public enum ToggleState : int {
        Unchecked = 0,
        Checked = 1,
    }
}
