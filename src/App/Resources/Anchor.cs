/*
 * Four edges numbered clockwise, from Top (0) to Left (3).
 */
namespace App.Resources {
    public enum Anchor : int {
        Top = 0,
        Right = 1,
        Bottom = 2,
        Left = 3,
    }
}
