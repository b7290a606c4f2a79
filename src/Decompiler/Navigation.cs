/*
 * Builds a route handler that passes host and target to the base route and keeps the method
 * declaration in _method.
 */
namespace Decompiler
{
    internal partial class Navigation
    {
        internal partial class Routes
        {
            internal partial class RouteHandler : RouteBase
            {
                internal RouteHandler(RouteHost host, RouteTarget target, MethodDeclaration method)
                    : base(host, target)
                {
                    _method = method;
                }
            }
        }
    }
}
