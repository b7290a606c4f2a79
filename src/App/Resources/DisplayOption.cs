/*
 * Nine choices numbered 0 to 8, with no names beyond their numbers.
 */
namespace App.Resources {
    public enum DisplayOption : int {
        Choice0 = 0,
        Choice1 = 1,
        Choice2 = 2,
        Choice3 = 3,
        Choice4 = 4,
        Choice5 = 5,
        Choice6 = 6,
        Choice7 = 7,
        Choice8 = 8,
    }
}
