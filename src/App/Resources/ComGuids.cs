using System;

namespace App.Resources
{
    /// <summary>
    /// GUIDs built once from string-table entries when the class is first used; a malformed entry
    /// makes the type initializer throw.
    /// </summary>
    public class ComGuids
    {
        public static Guid FirstGuid = new Guid(StringTable.gzn());
        public static Guid SecondGuid = new Guid(StringTable.gzo());
        public static Guid ThirdGuid = new Guid(StringTable.gzp());
        public static Guid FourthGuid = new Guid(StringTable.gzq());
        public static Guid FifthGuid = new Guid(StringTable.gzr());
        public static Guid SixthGuid = new Guid(StringTable.gzs());
    }
}
