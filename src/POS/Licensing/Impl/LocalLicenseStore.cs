/*
 * Keeps the licences as XML files in the licenses folder under the application location, one file
 * each, through the FileSystem wrapper. ReadAll parses every .lic file there, and Save writes one
 * file named after the licence's serial.
 */
using System.IO;
using System.Linq;

namespace CALVILIO.POS.Licensing.Impl
{
    /// <summary>
    /// The licence documents in licenses\ under the application's location, one &lt;serial&gt;.lic each.
    /// </summary>
    public class LocalLicenseStore
    {
        private readonly ILicensingEnvironment environment;
        private readonly FileSystem fileSystem;

        public LocalLicenseStore(ILicensingEnvironment environment, FileSystem fileSystem)
        {
            this.environment = environment;
            this.fileSystem = fileSystem;
        }

        private string Folder => Path.Combine(this.environment.ApplicationLocation, "licenses");

        public LicenseContent[] ReadAll()
        {
            if (!this.fileSystem.DirectoryExists(this.Folder))
            {
                return new LicenseContent[0];
            }

            // Sorting by path makes the order independent of how the file system lists the files.
            return this.fileSystem.GetFiles(this.Folder, "*.lic")
                .OrderBy(file => file)
                .Select(file => LicenseContent.CreateFromXml(this.fileSystem.ReadAllText(file)))
                .ToArray();
        }

        public void Save(LicenseContent content)
        {
            this.fileSystem.CreateDirectory(this.Folder);
            // A licence with the same serial replaces the earlier file. The folder is created
            // first so that the first save has somewhere to write.
            this.fileSystem.WriteAllText(Path.Combine(this.Folder, content.Serial + ".lic"), content.Value);
        }
    }
}
