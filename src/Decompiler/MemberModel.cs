/*
 * Builds a parameterized member in one of two ways. It either takes its argument data and name map
 * from an existing member, or it reads them from an attribute and a method declaration.
 */
using System.Collections.Generic;

namespace Decompiler
{
    internal partial class MemberModel
    {
        internal static partial class MemberFactories
        {
            internal partial class ParameterizedMember : MemberBase
            {
                internal ParameterizedMember(
                        ModelContext context, AttributeNode attribute, MethodDeclaration method,
                        AttributeNode ownerAttribute, BuildOptions options, NameScope scope,
                        ParameterizedMember source = null)
                    : base(context, options, scope)
                {
                    _attribute = attribute;
                    _ownerAttribute = ownerAttribute;
                    _method = method;
                    // With a source member, those four fields come from it and the constructor
                    // returns early, so InitializeFromMethod is skipped.
                    if (source != null)
                    {
                        _arguments = source._arguments;
                        _argument = source._argument;
                        _value = source._value;
                        _names = source._names;
                        return;
                    }
                    _names = new Dictionary<string, string>();
                    if (attribute != null)
                    {
                        _arguments = attribute.GetArguments();
                        // An empty argument list is stored as null, so later code deals with a
                        // single no-arguments state.
                        if (_arguments != null && _arguments.Length == 0) _arguments = null;
                    }
                    if (method != null)
                    {
                        AttributeNode[] attributes = method.GetAttributes();
                        // A lone argument is kept only when the method has exactly one attribute
                        // that has exactly one argument; two attributes, or one attribute with two
                        // arguments, leave _argument unset.
                        if (attributes != null && attributes.Length == 1)
                        {
                            AttributeArgument[] arguments = attributes[0].GetArguments();
                            if (arguments != null && arguments.Length == 1) _argument = arguments[0];
                        }
                        // This runs after _names has been created, so the initializer can use the
                        // empty map.
                        InitializeFromMethod(context, method);
                    }
                }
            }
        }
    }
}
