/*
 * Kinds of metadata item, from Assembly and Module through types, members and references to
 * parameters, custom attributes and method prototypes, with None as 0.
 */
namespace App.Resources {
    public enum MetadataKind : int {
        None = 0,
        Assembly = 1,
        Module = 2,
        RuntimeType = 3,
        CorType = 4,
        GenericVarType = 5,
        GenericMethodVarType = 6,
        GenericParameter = 7,
        Type = 8,
        NestedType = 9,
        Method = 10,
        Field = 11,
        Property = 12,
        Event = 13,
        AssemblyRef = 14,
        ModuleRef = 15,
        TypeRef = 16,
        MethodRef = 17,
        FieldRef = 18,
        Parameter = 19,
        CustomAttribute = 20,
        MethodPrototype = 21,
    }
}
