/*
 * Downloads an update package to a new temporary file while forwarding byte progress. It then
 * raises TaskCompleted once, with the file path on success or an ERR_MAJ_IMPOSSIBLE message
 * otherwise. The file is left on disk for the completion handler to use.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TUpdater.CommonLibrary;

namespace TUpdater.MainLibrary.Tasks
{
    public class TaskDownloadUpdateFile : ITUpdaterTask
    {
        public class TaskDownloadUpdateFileEventArgs : TaskEventArgs
        {
            public string UpdateFile { get; set; }
        }


        private string _tempFile;
        private readonly string _filePath;
        private DateTime _startTime;

        public event TaskCompleteEventHandler TaskCompleted;
        public event TaskProgressEventHandler TaskProgress;

        public TaskDownloadUpdateFile(string updateFilePath)
        {
            _filePath = updateFilePath;
        }

        /// <summary>
        ///  Bascule la tâche en fonctionnement asynchrone
        /// </summary>
        public async Task StartTaskAsync()
        {
            _startTime = DateTime.Now;
            TaskDownloadUpdateFileEventArgs taskEvent = new();
            try
            {
                Uri uri = new(_filePath);
                // The path is handed out through UpdateFile; if the download fails, the partial
                // file has already been removed.
                _tempFile = Path.GetTempFileName();
                await HttpDownloader.DownloadFileAsync(uri, _tempFile, DownloadProgressChanged);
                taskEvent.UpdateFile = _tempFile;
                taskEvent.Status = EnumTUpdaterTaskStatus.Success;
            }
            catch(Exception error)
            {
                taskEvent.Status = EnumTUpdaterTaskStatus.Error;
                taskEvent.UserMessage = Resources.Langue.ERR_MAJ_IMPOSSIBLE + " : " + error.Message;
            }
            OnTaskCompleted(taskEvent);
        }

        private void DownloadProgressChanged(long bytesReceived, long totalBytesToReceive)
        {
            // TotalBytesToReceive is -1 when no Content-Length was sent.
            TaskProgressChangedEventArgs e = new()
            {
                BytesReceived = bytesReceived,
                StartTime = _startTime,
                TotalBytesToReceive = totalBytesToReceive
            };
            TaskProgress?.Invoke(this, e);
        }

        private void OnTaskCompleted(TaskDownloadUpdateFileEventArgs e) => TaskCompleted?.Invoke(this, e);
    }
}
