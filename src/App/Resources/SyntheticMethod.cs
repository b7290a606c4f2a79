/*
 * A method with no row, made from an already decoded signature, a name and a kind. Because the
 * signature is stored in context up front, Context never asks the module for it.
 */
namespace App.Resources
{
    public class SyntheticMethod : MethodEntity
    {
        private MessageKind kind;
        private string name = string.Empty;

        internal SyntheticMethod(ParameterSignature methodContext, string methodName, MessageKind methodKind)
            : base(null, null, -1)
        {
            context = methodContext;
            name = methodName;
            kind = methodKind;
        }

        public override string NamespacedName()
        {
            return Name();
        }

        public override MetadataType ContextType()
        {
            return context.TypeRef;
        }

        public override string Name()
        {
            return name;
        }
    }
}
