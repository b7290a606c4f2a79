/// <summary>
/// 32-bit FNV-1a string hash over UTF-16 code units.
/// </summary>
internal sealed class FnvHash
{
    internal static uint ComputeHash(string s)
    {
        // A null string hashes to 0, while an empty string hashes to the offset basis 2166136261.
        uint hashValue = 0;
        if (s != null)
        {
            hashValue = 2166136261;
            for (int n = 0; n < s.Length; n++)
            {
                // XOR comes before the multiply, and the product wraps modulo 2^32 in an unchecked
                // context.
                hashValue = ((s[n] ^ hashValue) * 16777619);
            }
        }
        return hashValue;
    }
}
