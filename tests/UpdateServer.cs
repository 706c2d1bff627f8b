/*
 * Serves the files of a temporary folder over HTTP on the loopback address, so the updater can
 * download scripts, release notes and packages during tests. The constructor creates the folder,
 * picks a free port, starts the listener, and starts a background loop that answers each request
 * with the matching file or 404. WriteZip builds packages inside that folder. Dispose closes the
 * listener, which ends the loop, and deletes the folder.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;

namespace TUpdater.Tests
{
    /// <summary>
    /// Serveur de mise à jour de test : sert un dossier temporaire en HTTP sur 127.0.0.1.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        /// <summary>
        /// A random name gives each instance its own folder.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public string Url { get; }

        public UpdateServer()
        {
            Directory.CreateDirectory(Folder);
            // Port 0 lets the system choose a free port, which is read back and released so
            // HttpListener can bind it.
            TcpListener probe = new(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // The loop is not awaited; it runs until the listener is closed.
            _ = ServeAsync();
        }

        public void WriteZip(string name, params (string Entry, string Content)[] entries)
        {
            using ZipArchive zip = ZipFile.Open(Path.Combine(Folder, name), ZipArchiveMode.Create);
            foreach ((string entry, string content) in entries)
            {
                using StreamWriter writer = new(zip.CreateEntry(entry).Open());
                writer.Write(content);
            }
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Dispose closes the listener, this throws and the loop ends.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // The request path maps straight to a file name in the folder, e.g. /u1.1.zip
                // becomes Folder/u1.1.zip.
                string file = Path.Combine(Folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] data = File.ReadAllBytes(file);
                    // Setting the length lets the client report total bytes during the download.
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
            // The folder and every package in it are removed.
            Directory.Delete(Folder, true);
        }
    }
}
