/*
 * Gets an assembly's simple name from a file path by trying AssemblyName.GetAssemblyName, then
 * AssemblyNameLocator.to, and returns null if the file is missing or neither gives a name.
 */
namespace AssemblyInspection {
    public partial class AssemblyNameLocator {
        public class FileNameResolver : __nef2d127de37b942baad06145.__n6a5d09f1edf9de9ad8307d0c {
            public string ResolveAssemblyName(string path) {
                if (System.IO.File.Exists(path)) {
                    try {
                        string name = System.Reflection.AssemblyName.GetAssemblyName(path).Name;

                        // A null name or any exception here falls through to the second attempt
                        // instead of failing.
                        if (name != null) return name;
                    }
                    catch {
                    }

                    try {
                        var assemblyMetadata = AssemblyNameLocator.to(path);

                        if (assemblyMetadata != null) return assemblyMetadata.tz();

                    }
                    catch {
                    }
                }
                return null;
            }
        }
    }
}
