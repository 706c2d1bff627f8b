/*
 * Reads and rewrites the currentVersion attribute of the first software element in an XML version
 * file. The constructor reads it immediately, so an unreadable file fails at construction.
 * UpdateCurrentVersion loads the file again, changes the attribute, saves it and then refreshes
 * Version. Failures are rethrown as TUpdaterException with a localized message and the original
 * error text.
 */
namespace TUpdater.CommonLibrary
{
    using System;
    using System.Xml;

    public class VersionFile
    {
        #region Champs privés

        private const string TAGNAME_SOFTWARE = "software";
        private const string ATTRIBUTNAME_CURRENTVERSION = "currentVersion";
        private readonly string _filePath;

        #endregion Champs privés

        public string Version { get; private set; }

        #region Constructeurs

        /// <summary>
        /// Instance de VersionFile.
        /// </summary>
        /// <param name="versionFilePath">Chemin absolu du fichier version.xml</param>
        public VersionFile(string versionFilePath)
        {
            _filePath = versionFilePath;
            ReadCurrentVersion();
        }

        #endregion Constructeurs

        #region Méthodes privées

        private void ReadCurrentVersion()
        {
            try
            {
                // Lecture du fichier de version XML.
                XmlDocument xmlVersionFile = new();
                xmlVersionFile.Load(_filePath);

                XmlNodeList nodes = xmlVersionFile.GetElementsByTagName(TAGNAME_SOFTWARE);

                // With no software element, nodes[0] is null; with no currentVersion attribute,
                // the attribute lookup is null. Either way the dereference throws, and the catch
                // converts that into a TUpdaterException.
                Version = nodes[0].Attributes[ATTRIBUTNAME_CURRENTVERSION].Value;
            }
            catch (Exception ex)
            {
                throw new TUpdaterException(Resources.Langue.ERR_LOAD_VERSION, ex.Message);
            }
        }

        #endregion Méthodes privées

        #region Méthodes publiques

        public void UpdateCurrentVersion(string numVersion)
        {
            try
            {
                XmlDocument xmlVersionFile = new();
                // Nothing is kept from construction, so the file is read from disk again before
                // being edited.
                xmlVersionFile.Load(_filePath);

                XmlNodeList nodes = xmlVersionFile.GetElementsByTagName(TAGNAME_SOFTWARE);
                nodes[0].Attributes[ATTRIBUTNAME_CURRENTVERSION].InnerText = numVersion;

                xmlVersionFile.Save(_filePath);

                // Version is set only after Save succeeds, so on failure it still holds the last
                // value read or written.
                Version = numVersion;
            }
            catch (Exception ex)
            {
                throw new TUpdaterException(Resources.Langue.ERR_UPDATE_VERSION, ex.Message);
            }
        }

        #endregion Méthodes publiques
    }
}
