namespace App.Resources
{
    /// <summary>
    /// Which methods of a type are listed: Methods takes every method, constructors included;
    /// Constructors takes the constructors and, as its bit is part of Methods, the rest too.
    /// </summary>
    [System.Flags]
    public enum Permissions : int
    {
        None = 0,
        Constructors = 2,
        Methods = 3,
    }
}
