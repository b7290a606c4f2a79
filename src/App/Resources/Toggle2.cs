/*
 * Off (0) or On (1).
 */
namespace App.Resources {
    public enum Toggle2 : int {
        Off = 0,
        On = 1,
    }
}
