namespace App.Resources
{
    /// <summary>
    /// Tells whether a candidate method of a base type has the target method's signature.
    /// </summary>
    internal static class SignatureMatcher
    {
        internal class MatchRequest
        {
            internal MetadataType BaseType;
            internal MetadataType Derived;
            internal MethodEntity Target;
            internal MethodEntity Candidate;

            internal MatchRequest(MetadataType baseType, MetadataType derived)
            {
                BaseType = baseType;
                Derived = derived;
            }
        }

        internal static bool Matches(MatchRequest request)
        {
            return request.Target.Context().MatchesSignature(request.Candidate.Context());
        }
    }
}
