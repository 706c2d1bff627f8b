/*
 * Coordinates one update run: it reads Config.ini and version.xml beside the executable, checks
 * the server, then runs one task for each step the caller asks for. The caller drives the sequence
 * through DoTaskAsync, and the steps share state on this instance. DownloadScriptFile fills the
 * script object that later steps query, and DownloadUpdate picks the package that ApplyUpdate
 * installs. CurrentTempFilePath must be set before ApplyUpdate. GetNewTUpdaterManager must come
 * first because it sets the static application path, and InitializeAsync must run before any
 * version-dependent property is read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using TUpdater.CommonLibrary;
using TUpdater.MainLibrary.Tasks;

namespace TUpdater.MainLibrary
{
    public class TUpdaterManager
    {
        private const string VERSION_FILE_NAME = "version.xml";
        private const string CONFIG_FILE_NAME = "Config.ini";
        private readonly TUpdaterConfiguration _config;
        private readonly TUpdaterWebConnectionManager _connectionManager;
        private VersionFile _versionFile;
        private readonly TUpdaterScriptFile _updateScriptFile;
        /// <summary>
        /// Static and set by GetNewTUpdaterManager, so every path built here uses the running
        /// executable's directory without a trailing separator.
        /// </summary>
        private static string appPath;
        private TUpdaterPackage _currentPackage;

        public bool IsEnabled { get; private set; } = false;
        public TUpdaterSteps CurrentStep { get; private set; }
        /// <summary>
        /// Reads the version file that InitializeAsync creates; before that call, or when the
        /// updater was disabled at start, _versionFile is still null.
        /// </summary>
        public string CurrentVersion => _versionFile.Version;
        public string CurrentTempFilePath { get; set; }
        /// <summary>
        /// This and the other members that read _updateScriptFile return meaningful values only
        /// after the DownloadScriptFile step has loaded the script.
        /// </summary>
        public string FinalVersion => _updateScriptFile.FinalVersion;
        public string TargetVersion { get; set; }
        public string FinalReadmeFile => _updateScriptFile.FinalReadmeFile;
        public string UpdaterTitle => _config.Title;
        public bool IsUpdateAvailable => _updateScriptFile.IsUpdateAvailable(CurrentVersion);
        public bool HasDoneUpdate { get; internal set; } = false;
        public int NbUpdateToTargetVersion => _updateScriptFile.GetNbUpdatesToVersion(CurrentVersion, TargetVersion);
        public string[] AvailableUpdates => _updateScriptFile.GetListOfAvailableUpdates(CurrentVersion);

        /// <summary>
        /// Construit le gestionnaire d'updates
        /// </summary>
        public static TUpdaterManager GetNewTUpdaterManager()
        {
            // Préparation de la configuration
            appPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            TUpdaterConfiguration config = new(appPath + "\\" + CONFIG_FILE_NAME);
            TUpdaterWebConnectionManager connectionManager = new(config);
            return new TUpdaterManager(config, connectionManager);
        }

        /// <summary>
        ///  Vérifie la connexion au serveur et lit le fichier de version
        /// </summary>
        public async Task InitializeAsync()
        {
            // Each check runs only if the previous one passed: configuration enabled, then server
            // reachable, then a non-empty current version.
            if (IsEnabled)
            {
                IsEnabled = await _connectionManager.IsConnectionAvailableAsync();
            }
            if (IsEnabled)
            {
                string versionFilePath = appPath + "\\" + VERSION_FILE_NAME;
                _versionFile = new VersionFile(versionFilePath);

                // Il faut au minimum que le fichier Version.xml soit présent
                IsEnabled = CurrentVersion != string.Empty;

                // Reached only when every check passed; otherwise CurrentStep keeps its default
                // value.
                CurrentStep = TUpdaterSteps.DownloadScriptFile;
            }
        }

        private TUpdaterManager(TUpdaterConfiguration config, TUpdaterWebConnectionManager connectionManager)
        {
            _config = config;
            _connectionManager = connectionManager;
            // Starts from the configuration flag, which InitializeAsync can only turn off.
            IsEnabled = _config.Enabled;
            _updateScriptFile = new TUpdaterScriptFile();
        }

        /// <summary>
        ///  Démarre l'application spécifiée dans le fichier de config
        /// </summary>
        public void StartApplication(string[] args)
        {
            try
            {
                if (File.Exists(appPath + "\\" + _config.AppliToLaunch))
                {
                    string fichier = appPath + "\\" + _config.AppliToLaunch;
                    // The child process inherits this working directory, so its relative paths
                    // resolve from its own folder.
                    Directory.SetCurrentDirectory(Path.GetDirectoryName(fichier));
                    // The arguments are joined with spaces and wrapped in one pair of quotes, so
                    // ["a", "b"] reaches the launched program as the single argument "a b".
                    string parametres = string.Join(" ", args);
                    parametres = "\"" + parametres + "\"";
                    Process.Start(fichier, parametres);
                }
                else
                {
                    throw new TUpdaterException(TUpdater.Resources.Langue.ERR_LAUNCHAPP, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the missing-file exception thrown just above, leaves as
                // ERR_LAUNCHAPP with the inner message attached.
                throw new TUpdaterException(TUpdater.Resources.Langue.ERR_LAUNCHAPP, ex.Message);
            }
        }

        private ITUpdaterTask GetTaskToDo()
        {
            ITUpdaterTask taskToDo = null;
            switch (this.CurrentStep)
            {
                case TUpdaterSteps.DownloadScriptFile:
                    taskToDo = new TaskDownloadScriptFile(_config.UrlServer + "/" + _config.StartFile, _updateScriptFile);
                    break;

                case TUpdaterSteps.DownloadReadmeFile:
                    taskToDo = new TaskDownloadReadmeFile(_config.UrlServer + "/" + _updateScriptFile.FinalReadmeFile);
                    break;

                case TUpdaterSteps.DownloadUpdate:
                    // The chosen package is kept because the ApplyUpdate step reads its
                    // destination version, so DownloadUpdate must run before ApplyUpdate.
                    _currentPackage = _updateScriptFile.GetUpdatePackage(CurrentVersion);
                    taskToDo = new TaskDownloadUpdateFile(_config.UrlServer + "/" + _currentPackage.UpdateFile);
                    break;

                case TUpdaterSteps.ApplyUpdate:
                    taskToDo = new TaskApplyUpdateFile(this.CurrentTempFilePath, appPath, _currentPackage.DestinationVersion);
                    break;

                // Idle yields no task, so DoTaskAsync then raises no events.
                case TUpdaterSteps.Idle:
                    break;
            }
            return taskToDo;
        }

        internal void UpdateVersion(string updatedVersion)
            => _versionFile.UpdateCurrentVersion(updatedVersion);

        /// <summary>
        ///  Exécute l'étape demandée
        /// </summary>
        public async Task DoTaskAsync(TUpdaterSteps step, TaskCompleteEventHandler onTaskComplete, TaskProgressEventHandler onTaskProgress)
        {
            CurrentStep = step;
            ITUpdaterTask taskToDo = GetTaskToDo();
            if (taskToDo is not null)
            {
                // Gestion du résultat de la tache.
                if (onTaskComplete is not null)
                {
                    // Handlers are attached before the task starts, so no completion or progress
                    // event is missed.
                    taskToDo.TaskCompleted += onTaskComplete;
                }
                // Update progress bar
                if (onTaskProgress is not null)
                {
                    taskToDo.TaskProgress += onTaskProgress;
                }
                // For ApplyUpdate this returns as soon as the background work starts; the end is
                // known only through the TaskCompleted handler.
                await taskToDo.StartTaskAsync();
            }
        }
    }
}
