/*
 * Single-member enum whose only value, Default, is 0.
 */
namespace App.Resources {
    public enum DefaultStyle : int {
        Default = 0,
    }
}
