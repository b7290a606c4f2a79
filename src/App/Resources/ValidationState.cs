/*
 * Validation outcomes numbered 1 to 6; the default 0 names none.
 */
namespace App.Resources {
    internal enum ValidationState : int {
        Ok = 1,
        Warning = 2,
        Error = 3,
        Cancelled = 4,
        Timeout = 5,
        Invalid = 6,
    }
}
