/*
 * Downloads the update script to a temporary file, parses it as XML and loads it into the script
 * object shared with the manager, so the manager's version queries work afterwards. The temporary
 * file is deleted in every case. TaskCompleted reports success, or an ERR_MAJ_IMPOSSIBLE message
 * with the exception text.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using TUpdater.CommonLibrary;

namespace TUpdater.MainLibrary.Tasks
{
    public class TaskDownloadScriptFile : ITUpdaterTask
    {
        public class TaskDownloadScriptFileEventArgs : TaskEventArgs
        {
        }


        private readonly string _filePath;
        private readonly TUpdaterScriptFile _updateScriptFile;

        public event TaskCompleteEventHandler TaskCompleted;
        public event TaskProgressEventHandler TaskProgress;

        public TaskDownloadScriptFile(string scriptFilePath, TUpdaterScriptFile updateScriptFile)
        {
            _filePath = scriptFilePath;
            _updateScriptFile = updateScriptFile;
        }

        /// <summary>
        ///  Bascule la tâche en fonctionnement asynchrone
        /// </summary>
        public async Task StartTaskAsync()
        {
            TaskDownloadScriptFileEventArgs taskEvent = new();
            // Stays null until a temp file exists, so cleanup skips the deletion when the failure
            // came before GetTempFileName.
            string tempFile = null;    
            try
            {
                // Récupération du fichier Version.xml
                tempFile = Path.GetTempFileName();
                await HttpDownloader.DownloadFileAsync(new Uri(_filePath), tempFile);
                // Analyse du fichier Version.xml
                XmlDocument scriptFile = new();
                scriptFile.Load(tempFile);
                // A malformed script throws from Load or LoadFromXml and is reported through the
                // event instead of escaping.
                _updateScriptFile.LoadFromXml(scriptFile);
                taskEvent.Status = EnumTUpdaterTaskStatus.Success;
               
            }
            catch (Exception e)
            {
                taskEvent.Status = EnumTUpdaterTaskStatus.Error;
                taskEvent.UserMessage = Resources.Langue.ERR_MAJ_IMPOSSIBLE + " : " + e.Message;
            }
            finally
            {
                // The file can be deleted even on success because the parsed content already lives
                // in the shared script object.
                DeleteTempFile(tempFile);
            }

            OnTaskCompleted(taskEvent);
        }

        private static void DeleteTempFile(string tempFile)
        {
            if (tempFile is not null)
            {
                try
                {
                    File.Delete(tempFile);
                }
                catch (Exception)
                {
                }
            }
        }

        private void OnTaskCompleted(TaskDownloadScriptFileEventArgs e) => TaskCompleted?.Invoke(this, e);

    }
}
