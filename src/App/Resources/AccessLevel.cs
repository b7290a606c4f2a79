/*
 * Five visibility levels numbered 0 to 4, from Private to Public.
 */
namespace App.Resources {
    public enum AccessLevel : int {
        Private = 0,
        Protected = 1,
        Internal = 2,
        ProtectedInternal = 3,
        Public = 4,
    }
}
