/*
 * Two-value choice, 0 or 1.
 */
namespace App.Resources {
    public enum FlagChoice : int {
        Choice0 = 0,
        Choice1 = 1,
    }
}
