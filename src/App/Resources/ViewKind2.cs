/*
 * View kinds numbered 1 to 4; the default 0 names none.
 */
namespace App.Resources {
    public enum ViewKind2 : int {
        Tree = 1,
        List = 2,
        Grid = 3,
        Class = 4,
    }
}
