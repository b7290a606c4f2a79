/*
 * Priority levels 0 to 5 from Lowest to Highest, plus NewString at 6.
 */
namespace App.Resources {
    public enum Priority : int {
        Lowest = 0,
        Lower = 1,
        Low = 2,
        Normal = 3,
        High = 4,
        Highest = 5,
        NewString = 6,
    }
}
