/*
 * Three alignment positions, 0 for Start through 2 for End.
 */
namespace App.Resources {
    public enum Alignment : int {
        Start = 0,
        Center = 1,
        End = 2,
    }
}
