/*
 * Holds the update map parsed from the server's XML script and walks it as a chain of packages.
 * Each package leads from one version to the next until the final version is reached. Every lookup
 * needs LoadFromXml to have run first, because the package list is created there.
 */
using System.Collections.Generic;
using System.Xml;
using TUpdater.CommonLibrary;
using TUpdater.Resources;

namespace TUpdater.MainLibrary
{
    public class TUpdaterScriptFile
    {
        private List<TUpdaterPackage> _updatesList;

        public string FinalVersion { get; private set; }
        public string FinalReadmeFile { get; private set; }
        public TUpdaterScriptFile()
        {
        }

        public void LoadFromXml(XmlDocument scriptFile)
        {
            // Only the first updateMap element is read; its finalVersion attribute ends every
            // chain walked below.
            FinalVersion = scriptFile.GetElementsByTagName("updateMap")[0].Attributes["finalVersion"].Value;
             
            _updatesList = [];
            foreach (XmlNode xnode in scriptFile.GetElementsByTagName("updateMap").Item(0))
            {
                // Every child of updateMap must carry all four attributes; a missing one makes the
                // attribute lookup return null and the load throw.
                _updatesList.Add(new TUpdaterPackage(xnode.Attributes["baseVersion"].Value, xnode.Attributes["destinationVersion"].Value, xnode.Attributes["updateFile"].Value, xnode.Attributes["readmeFile"].Value));
                if (xnode.Attributes["destinationVersion"].Value == FinalVersion)
                {
                    // If several packages lead to the final version, the last one listed supplies
                    // the readme.
                    FinalReadmeFile = xnode.Attributes["readmeFile"].Value;
                }
            }

        }

        public bool IsUpdateAvailable(string fromVersion)
        {
            return fromVersion != FinalVersion;
        }

        internal TUpdaterPackage GetUpdatePackage(string baseVersion)
        {
            // The first listed package with a matching base version wins; no match aborts with a
            // script error.
            return _updatesList.Find(n => n.BaseVersion == baseVersion) ?? throw new TUpdaterException(Langue.ERR_SCRIPT, null);
        }

        public string[] GetListOfAvailableUpdates(string fromVersion)
        {
            bool updateFound = false;
            List<string> listeOfUpdates = [];
            int nbUpdates = 0;
            if (fromVersion != FinalVersion)
            {
                // Example: with packages 1.0 to 1.1 and 1.1 to 2.0 and a final version of 2.0,
                // starting at 1.0 returns ["1.1", "2.0"]. The 10000-step cap stops a map whose
                // versions loop back on themselves.
                while (!updateFound)
                {
                    TUpdaterPackage updatePackage = GetUpdatePackage(fromVersion);
                    fromVersion = updatePackage.DestinationVersion;
                    listeOfUpdates.Add(updatePackage.DestinationVersion);
                    updateFound = fromVersion == FinalVersion;
                    // Test to prevent script error
                    nbUpdates++;
                    if (nbUpdates >= 10000)
                    {
                        throw new TUpdaterException(Langue.ERR_SCRIPT, null);
                    }
                }
            }

            return listeOfUpdates.ToArray();
        }
        public int GetNbUpdatesToVersion(string fromVersion, string toVersion)
        {
            bool updateFound = false;
            int nbUpdates = 0;

            // Si on est déjà à la hauteur demandée ou si on a déjà la dernière version on ne calcule pas.
            int nbUpdatesAddOn = 0;
            // With the same map, 1.0 to 1.1 counts 1, while a target that is never reached stops
            // at the final version and counts 2. Equal versions, or a start already at the final
            // version, give 0.
            if (toVersion != fromVersion && fromVersion != FinalVersion)
            {
                while (!updateFound)
                {
                    fromVersion = GetUpdatePackage(fromVersion).DestinationVersion;
                    nbUpdates++;
                    updateFound = fromVersion == toVersion || fromVersion == FinalVersion;
                    // Test to prevent script error
                    nbUpdatesAddOn++;
                    if (nbUpdatesAddOn >= 10000)
                    {
                        throw new TUpdaterException(Langue.ERR_SCRIPT, null);
                    }

                }
            }
            return nbUpdates;
        }
    }
}
