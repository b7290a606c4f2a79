using System;

namespace JalveVex.Obfuscator {
    /// <summary>
    /// Marks a type whose names must stay as written (a toolbox item is found by its type name).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    class NotObfuscateAttribute : Attribute {
    }
}
