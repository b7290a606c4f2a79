/*
 * Four layout choices numbered 0 to 3.
 */
namespace App.Resources {
    public enum LayoutChoice : int {
        Choice0 = 0,
        Choice1 = 1,
        Choice2 = 2,
        Choice3 = 3,
    }
}
