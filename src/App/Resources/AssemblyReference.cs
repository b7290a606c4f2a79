namespace App.Resources
{
    using MetadataTables = PeFile.MetadataReader;

    /// <summary>
    /// An AssemblyRef row: major, minor, build and revision, flags, public key or token, name,
    /// culture and hash.
    /// </summary>
    public class AssemblyReference : MetadataItem
    {
        internal AssemblyReference(BoxedValue store, MetadataTables.TableRow row, int token)
            : base(store, row, token)
        { }

        public override string Name()
        {
            return Row.GetCell(6).AsString();
        }

        public override MetadataKind Kind()
        {
            return MetadataKind.AssemblyRef;
        }

        public System.Version Version()
        {
            return new System.Version(Row.GetCell(0).AsInt16() & 0xFFFF, Row.GetCell(1).AsInt16() & 0xFFFF, Row.GetCell(2).AsInt16() & 0xFFFF, Row.GetCell(3).AsInt16() & 0xFFFF);
        }

        /// <summary>
        /// The public key token in lower-case hex; a full key (flag 1) is hashed to its token
        /// first. Empty when the reference has no key.
        /// </summary>
        public string GetKeyToken()
        {
            byte[] key = Row.GetCell(5).AsBlob();
            if (key == null || key.Length == 0)
            {
                return string.Empty;
            }
            if ((Row.GetCell(4).AsInt32() & 1) != 0)
            {
                key = BoxedValue.ComputeKeyToken(key);
            }
            return DiagnosticsHost.ByteFormat.ToHexString(key);
        }

        public string GetAssemblyTag()
        {
            return Version().ToString();
        }

        /// <summary>
        /// The display name: name, version, culture and public key token.
        /// </summary>
        public override string FullName()
        {
            string culture = Row.GetCell(7).AsString();
            string token = GetKeyToken();
            return Name() + ", Version=" + Version() + ", Culture=" + (string.IsNullOrEmpty(culture) ? "neutral" : culture) + ", PublicKeyToken=" + (token.Length == 0 ? "null" : token);
        }
    }
}
