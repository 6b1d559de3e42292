/*
 * Wraps the static Directory and File calls of the licence store in virtual methods, so a subclass
 * can replace them.
 */
using System.IO;

namespace CALVILIO.POS.Licensing.Impl
{
    /// <summary>
    /// The file operations of the local licence store.
    /// </summary>
    public class FileSystem
    {
        public virtual bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public virtual void CreateDirectory(string path)
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the folder exists.
            Directory.CreateDirectory(path);
        }

        public virtual string[] GetFiles(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public virtual string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public virtual void WriteAllText(string path, string contents)
        {
            // File.WriteAllText overwrites an existing file and writes UTF-8 without a byte-order
            // mark.
            File.WriteAllText(path, contents);
        }
    }
}
