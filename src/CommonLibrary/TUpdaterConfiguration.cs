/*
 * Reads the updater settings from a line-based file in a fixed order, one value after the '=' on
 * each line, skipping the fourth line. A missing file, or any read or parse failure, leaves
 * Enabled false. Values read before a failure stay set.
 */
using System;
using System.IO;

namespace TUpdater.CommonLibrary
{
    public class TUpdaterConfiguration
    {

        private readonly string _configFilePath;

        public string UrlServer { get; private set; }
        public string StartFile { get; private set; }
        public string AppliToLaunch { get; private set; }
        public bool Enabled { get; private set; }
        public string Title { get; private set; }

        public TUpdaterConfiguration(string filePath)
        {
            _configFilePath = filePath;
            if (File.Exists(_configFilePath))
                LoadConfigIni();
            else
                Enabled = false;
        }

        /// <summary>
        ///  Charge la configuration de l'updater à partir du fichier Config.ini
        /// </summary>
        public void LoadConfigIni()
        {
            try
            {
                using StreamReader data_file = new(_configFilePath);
                Console.WriteLine("Overture du fichier : " + _configFilePath);

                string line;    // Recueil des lignes du fichier de config
                line = data_file.ReadLine();
                UrlServer = line[(line.IndexOf('=') + 2)..];
                Console.WriteLine(UrlServer);
                line = data_file.ReadLine();
                StartFile = line[(line.IndexOf('=') + 2)..];
                Console.WriteLine(StartFile);

                line = data_file.ReadLine();
                AppliToLaunch = line[(line.IndexOf('=') + 2)..];
                Console.WriteLine(AppliToLaunch);

                line = data_file.ReadLine();    // Ligne à ignorer (LocalFilePath)
                line = data_file.ReadLine();
                // Only "O" or "o" enables the updater; any other text, including "oui", leaves
                // Enabled false.
                Enabled = line[(line.IndexOf('=') + 2)..].ToUpper() == "O";
                Console.WriteLine(Enabled);

                line = data_file.ReadLine();
                Title = line[(line.IndexOf('=') + 2)..];
                Console.WriteLine(Title);

                data_file.Close();
            }
            catch
            {
                // A file with fewer lines than expected makes ReadLine return null, so the slice
                // throws and execution lands here.
                Enabled = false;
            }
        }
    }
}
