/*
 * Five levels numbered 0 to 4.
 */
namespace App.Resources {
    public enum LevelChoice : int {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
    }
}
