/*
 * Horizontal (0) or vertical (1) orientation.
 */
namespace App.Resources {
    public enum Orientation : int {
        Horizontal = 0,
        Vertical = 1,
    }
}
