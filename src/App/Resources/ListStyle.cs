/*
 * List style: None (0), Single (1) or Double (2).
 */
namespace App.Resources {
    public enum ListStyle : int {
        None = 0,
        Single = 1,
        Double = 2,
    }
}
