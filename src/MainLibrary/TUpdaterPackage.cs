/*
 * One step of the update chain: the package file that moves an installation from BaseVersion to
 * DestinationVersion, plus its readme, all fixed at construction.
 */
namespace TUpdater.MainLibrary
{
    public class TUpdaterPackage
    {
        public string BaseVersion { get; private set; }
        public string DestinationVersion { get; private set; }
        public string UpdateFile { get; private set; }
        public string ReadMeFile { get; private set; }

        public TUpdaterPackage(string baseVersion, string destinationVersion, string updateFile, string readmeFile)
        {
            BaseVersion = baseVersion;
            DestinationVersion = destinationVersion;
            UpdateFile = updateFile;
            ReadMeFile = readmeFile;
        }
    }
}
