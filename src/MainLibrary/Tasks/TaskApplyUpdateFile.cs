/*
 * Installs a downloaded update archive on a BackgroundWorker thread. It unzips the archive into a
 * fresh temporary directory, then copies the extracted tree over the application directory, saving
 * each file it overwrites as a .bak copy. Progress goes from 10% after extraction to 100% as bytes
 * are copied. If the work throws, the backups are copied back over the changed files. In every
 * case the temporary directory, the archive and any backups still listed are then deleted, and
 * TaskCompleted reports the status and, on success, the version reached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using TUpdater.CommonLibrary;

namespace TUpdater.MainLibrary.Tasks
{
    public class TaskApplyUpdateFile : ITUpdaterTask
    {
        public class TaskApplyUpdateFileEventArgs : TaskEventArgs
        {
            public string UpdatedVersion { get; set; }
        }


        private readonly BackgroundWorker _bgWorker;
        private EnumTUpdaterTaskStatus _success;
        /// <summary>
        /// Created in the constructor, so each instance makes a new empty directory even before the
        /// task starts.
        /// </summary>
        private readonly string _tempPath; // Répertoire d'extraction du zip, dans le répertoire temp
        private readonly string _filePath; // Fichier zip
        private readonly string _appPath; // Répertoire de l'application à mettre à jour 
        private long _sourceDirSize; // Taille du répertoire à copier
        private long _currentCopySize; // taille copiée, mise à jour dans la méthode récurrente copyFile
        private readonly string _targetVersion;
        private DateTime _startTime;
        /// <summary>
        /// Paths of the .bak files made during this run; RollBack restores from it and
        /// CleanupTempFiles deletes whatever it still holds.
        /// </summary>
        private List<string> _backupList;

        public event TaskCompleteEventHandler TaskCompleted;
        public event TaskProgressEventHandler TaskProgress;

        public TaskApplyUpdateFile(string updateFilePath, string appDirectoryPath, string packageDestVersion)
        {
            _filePath = updateFilePath;
            _tempPath = GetTemporaryDirectory() + "\\";
            _targetVersion = packageDestVersion;
            _appPath = appDirectoryPath;
            // The worker events are wired once here; ProgressChanged and RunWorkerCompleted run on
            // the synchronization context captured when RunWorkerAsync is called, if there is one.
            _bgWorker = new BackgroundWorker();
            _bgWorker.DoWork += BgWorker_DoWork;
            _bgWorker.WorkerReportsProgress = true;
            _bgWorker.RunWorkerCompleted += BgWorker_RunWorkerCompleted;
            _bgWorker.ProgressChanged += BgWorker_ProgressChanged;
        }

        /// <summary>
        ///  Méthode utilitaire pour obtenir le répertoire temporaire.
        /// </summary>
        public string GetTemporaryDirectory()
        {
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            while (Directory.Exists(tempDirectory))
            {
                tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            }
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }

        /// <summary>
        ///  Démarre la tâche
        /// </summary>
        public Task StartTaskAsync()
        {
            _startTime = DateTime.Now;
            // Returns a completed task at once while the work continues on the worker thread, so
            // completion is signalled only by TaskCompleted.
            _bgWorker.RunWorkerAsync();
            return Task.CompletedTask;
        }

        private void OnTaskCompleted(TaskApplyUpdateFileEventArgs e) => TaskCompleted?.Invoke(this, e);

        // Progression prise en compte
        private void BgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The percentage is sent as bytes received out of 100, so listeners can handle it like
            // the byte counts of a download.
            TaskProgressChangedEventArgs args = new()
            {
                BytesReceived = e.ProgressPercentage,
                StartTime = _startTime,
                TotalBytesToReceive = 100
            };
            TaskProgress?.Invoke(this, args);
        }

        // Traitement quand le worker à finit de bosser.
        private void BgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TaskApplyUpdateFileEventArgs args = new();
            if (e.Error == null)     // Pas d'erreur
            {
                // Without an exception the status is whatever CopyFiles returned; it returns Error
                // only when the extraction directory is missing.
                args.Status = _success;
                CleanupTempFiles();
                if (_success == EnumTUpdaterTaskStatus.Success)
                {
                    args.UpdatedVersion = this._targetVersion;
                }
            }

            else
            {
                args.Status = EnumTUpdaterTaskStatus.Error;
                // Rollback runs before cleanup so the backups still exist when they are copied
                // back.
                RollBack();
                CleanupTempFiles();
                // Unzip failures arrive as TUpdaterException, so their user message reaches the
                // handler; other exceptions leave UserMessage unset.
                if (e.Error is TUpdaterException updaterException)
                {
                    args.UserMessage = updaterException.UserMessage;
                }
            }
            OnTaskCompleted(args);
        }

        // Travail effectué par le worker
        private void BgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // The list is reset before any copy, so this run rolls back only its own files.
            InitBackupList();
            UnzipUpdateFile();
            worker.ReportProgress(10);
            _sourceDirSize = Tools.GetDirectorySize(_tempPath);
            _success = CopyFiles(worker, _tempPath, _appPath, _tempPath);
        }

        private void RollBack()
        {
            foreach (string currentFile in _backupList)
            {
                try
                {
                    // Dropping the last four characters removes ".bak" and gives the original
                    // path, for example app\lib.dll.bak becomes app\lib.dll.
                    Tools.RetryableFileCopy(currentFile, currentFile[..^4]);
                }
                catch
                {
                    // Sauvegarde non restaurée : elle reste sur le disque
                    continue;
                }
                try
                {
                    File.Delete(currentFile);

                }
                catch
                {
                }
            }
            // Les sauvegardes restaurées sont supprimées, les autres ne doivent pas l'être
            _backupList.Clear();
        }

        private void CleanupTempFiles()
        {
            // Supression du zip
            try
            {
                Directory.Delete(_tempPath, true);
            }
            catch (Exception) { }
            try
            {
                File.Delete(_filePath);
                // After a rollback this list is empty, so backups that could not be restored stay
                // on disk.
                foreach (string currentFile in _backupList)
                {
                    try
                    {
                        File.Delete(currentFile);
                    }
                    catch { }
                }
            }
            catch (Exception) { }
        }
        private EnumTUpdaterTaskStatus CopyFiles(BackgroundWorker worker, string sourcePath, string destDir, string rootDir)
        {
            DirectoryInfo sourceDir = new(sourcePath);
            DirectoryInfo destDirectory = new(destDir);
            EnumTUpdaterTaskStatus retour = EnumTUpdaterTaskStatus.Error;
            if (sourceDir.Exists)
            {
                string dir;
                // At the extraction root, and at a drive root, files go straight into destDir; any
                // deeper directory gets a folder of the same name created under destDir.
                if (sourceDir.Root.Name != sourceDir.Name && sourcePath != rootDir)
                {
                    dir = Path.Combine(destDir, sourceDir.Name);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                else
                {
                    dir = destDir;
                }
                string[] subDirList = Directory.GetDirectories(sourcePath);
                foreach (string currentDir in subDirList)
                {
                    // Subdirectories are handled before this level's files; only the top call's
                    // result decides the task status.
                    this.CopyFiles(worker, currentDir, dir, rootDir);
                }

                string[] fileList = Directory.GetFiles(sourcePath);
                foreach (string file in fileList)
                {
                    string fichier_dest = Path.Combine(dir, Path.GetFileName(file));
                    if (File.Exists(fichier_dest))
                    {
                        // An existing target is first copied to a .bak beside it and recorded so a
                        // later failure can restore it; files with no previous version get no
                        // backup and remain after a rollback.
                        Tools.RetryableFileCopy(fichier_dest, fichier_dest + ".bak");
                        _backupList.Add(fichier_dest + ".bak");
                    }
                    // A copy that still fails after its retries throws and ends DoWork, which
                    // sends the worker to the error branch and the rollback.
                    Tools.RetryableFileCopy(file, fichier_dest);

                    FileInfo fi = new(file);
                    _currentCopySize += fi.Length;
                    ReportProgress(worker);
                }
                retour = EnumTUpdaterTaskStatus.Success;
            }
            return retour;
        }

        private void ReportProgress(BackgroundWorker worker)
        {
            // Formule de progression : Phase 1 à 10% et phase 2 de 10 à 100%
            int progress = _sourceDirSize > 0 ? 10 + Convert.ToInt32((90.0 * _currentCopySize) / _sourceDirSize) : 10;
            worker.ReportProgress(progress);
        }
        
        // Méthode de decompression du fichier de mise à jour du logiciel.
        private void UnzipUpdateFile()
        {
            try
            {
                UpdateZipFile fz = new(_filePath);
                fz.Decompress(_tempPath);
            }
            catch (Exception e)
            {
                // Any extraction error is wrapped as ERR_UNZIP with the original message, so the
                // completion handler can show it.
                throw new TUpdaterException(TUpdater.Resources.Langue.ERR_UNZIP, e.Message);
            }
        }

        private void InitBackupList()
        {
            _backupList = [];
        }
    }
}
