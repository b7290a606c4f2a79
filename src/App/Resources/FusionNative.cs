using JalveVex.ILOMD.Fusion;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Resources
{
    internal partial class FusionNative
    {
        private static IAssemblyCache assemblyCache;

        /// <summary>
        /// Declarations for the fusion library that manages the global assembly cache.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateApplicationContext")]
        public static extern int CreateApplicationContext(out IApplicationContext p0, uint p1);

        /// <summary>
        /// With PreserveSig false, a failing HRESULT is thrown as an exception instead of returned.
        /// </summary>
        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyCache", PreserveSig = false, SetLastError = true)]
        private static extern void CreateAssemblyCache(out IAssemblyCache p0, uint p1);

        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyNameObject", CharSet = CharSet.Unicode, PreserveSig = false, SetLastError = true)]
        private static extern void CreateAssemblyNameObject(out IAssemblyName p0, string p1, uint p2, IntPtr p3);

        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyEnum", PreserveSig = false, SetLastError = true)]
        private static extern void CreateAssemblyEnum(out IAssemblyEnum p0, IntPtr p1, IAssemblyName p2, SizeFlags p3, IntPtr p4);

        [DllImport("fusion.dll", EntryPoint = "CreateInstallReferenceEnum", PreserveSig = false, SetLastError = true)]
        private static extern void CreateInstallReferenceEnum(out IInstallReferenceEnum p0, IAssemblyName p1, uint p2, IntPtr p3);

        [DllImport("fusion.dll", EntryPoint = "GetCachePath", CharSet = CharSet.Unicode, PreserveSig = false, SetLastError = true)]
        private static extern void GetCachePath(SizeFlags p0, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder p1, ref uint p2);

        [SpecialName]
        internal static Guid ClassGuid()
        {
            return new Guid(StringTable.gzb());
        }

        internal static string GetSimpleName(IAssemblyName name)
        {
            // Keeps the text after the last separator in the display name; if no separator is
            // found, LastIndexOf gives -1 and the whole name is kept.
            string displayName = fah(name, AccessFlags.Version);
            return displayName.Substring(displayName.LastIndexOf(StringTable.gvx()) + 1);
        }

        internal static string GetAssemblyProperty(IAssemblyName name)
        {
            // A fixed 255-byte buffer; GetProperty updates size to the length it needs.
            int size = 255;
            // Unmanaged memory; it is freed only if GetProperty and the conversion do not throw.
            IntPtr pvProperty = Marshal.AllocHGlobal(size);
            name.GetProperty(ElementKind.Culture, pvProperty, ref size);
            // PtrToStringAuto reads Unicode text on Windows, matching the buffer fusion fills.
            string str = Marshal.PtrToStringAuto(pvProperty);
            Marshal.FreeHGlobal(pvProperty);
            // A null or empty culture is replaced by a string-table default, so callers never get
            // an empty value.
            if ((str == null) || (str == string.Empty))
            {
                return StringTable.goi();
            }
            return str;
        }

        internal static void ClearCache(Hashtable hTable)
        {
            CacheClearer.fae(hTable);
        }

        internal static Hashtable GetInstallReferences()
        {
            return fah(gln());
        }

        internal static string GetCacheDirectory()
        {
            // Capacity of 255 characters; pcchPath is passed by reference so the native call can
            // report the length.
            uint pcchPath = 255;
            StringBuilder pszCachePath = new StringBuilder((int)pcchPath);
            GetCachePath(SizeFlags.Gac, pszCachePath, ref pcchPath);
            return pszCachePath.ToString();
        }
    }
}
