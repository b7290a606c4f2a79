namespace App.Resources
{
    /// <summary>
    /// How a NamedTypeWrapper modifies the type it wraps.
    /// </summary>
    public enum MessageKind : int
    {
        None = 0,
        Array = 1,
        ByRef = 2,
        Pointer = 3,
        Pinned = 4,
    }
}
