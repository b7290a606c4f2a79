/*
 * Five strings for a project: name, path, owner, version and notes.
 */
namespace App.Resources {
    public struct ProjectRecord {
        public string Name;
        public string Path;
        public string Owner;
        public string Version;
        public string Notes;
    }
}
