namespace App.Resources
{
    /// <summary>
    /// One MethodSemantics row: what the method does for its property or event.
    /// </summary>
    public partial class MethodSemanticsPair
    {
        public PermissionFlags Semantics;
        public MethodEntity Method;
        public TableEntry Association;

        public MethodSemanticsPair(MethodEntity method, PermissionFlags semantics)
        {
            Method = method;
            Semantics = semantics;
        }

        public MethodSemanticsPair(PermissionFlags semantics, TableEntry association)
        {
            Semantics = semantics;
            Association = association;
        }
    }
}
