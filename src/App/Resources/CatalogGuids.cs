using System;

namespace App.Resources
{
    /// <summary>
    /// Catalog GUIDs, built from the string table the same way.
    /// </summary>
    public class CatalogGuids
    {
        public static Guid CatalogGuidOne = new Guid(StringTable.gzl());
        public static Guid CatalogGuidTwo = new Guid(StringTable.gzm());
    }
}
