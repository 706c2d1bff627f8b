/*
 * Downloads the release readme to a fresh temporary file, forwarding byte progress. It then raises
 * TaskCompleted once with either the file path or an ERR_RTF message. The downloaded file is not
 * deleted here; the completion handler receives its path.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TUpdater.CommonLibrary;

namespace TUpdater.MainLibrary.Tasks
{
    public class TaskDownloadReadmeFile : ITUpdaterTask
    {
        public class TaskDownloadReadmeFileEventArgs : TaskEventArgs
        {
            public string ReadmeFile { get; set; }
        }

        private string _tempFile;
        private readonly string _filePath;
        private DateTime _startTime;

        public event TaskCompleteEventHandler TaskCompleted;
        public event TaskProgressEventHandler TaskProgress;

        public TaskDownloadReadmeFile(string readmeFilePath)
        {
            _filePath = readmeFilePath;
        }

        /// <summary>
        ///  Bascule la tâche en fonctionnement asynchrone
        /// </summary>
        public async Task StartTaskAsync()
        {
            _startTime = DateTime.Now;
            TaskDownloadReadmeFileEventArgs taskEvent = new();
            try
            {
                Uri uri = new(_filePath);
                // GetTempFileName creates an empty file, which the download then truncates and
                // fills.
                _tempFile = Path.GetTempFileName();
                await HttpDownloader.DownloadFileAsync(uri, _tempFile, DownloadProgressChanged);
                taskEvent.ReadmeFile = _tempFile;
                taskEvent.Status = EnumTUpdaterTaskStatus.Success;

            }
            catch(Exception error)
            {
                taskEvent.Status = EnumTUpdaterTaskStatus.Error;
                taskEvent.UserMessage = Resources.Langue.ERR_RTF + " " + error.Message;
            }

            OnTaskCompleted(taskEvent);
        }

        private void DownloadProgressChanged(long bytesReceived, long totalBytesToReceive)
        {
            // TotalBytesToReceive is -1 when the server did not announce a length.
            TaskProgressChangedEventArgs e = new()
            {
                BytesReceived = bytesReceived,
                StartTime = _startTime,
                TotalBytesToReceive = totalBytesToReceive
            };
            TaskProgress?.Invoke(this, e);
        }

        private void OnTaskCompleted(TaskDownloadReadmeFileEventArgs e) => TaskCompleted?.Invoke(this, e);
    }
}
