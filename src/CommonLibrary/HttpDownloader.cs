/*
 * Streams an HTTP resource to a local file through one shared HttpClient that sends a fixed
 * User-Agent header. DownloadFileAsync reports progress after each chunk it writes. On any failure
 * it removes the partial file before rethrowing, so callers get either a complete file or an
 * exception.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace TUpdater.CommonLibrary
{
    internal static class HttpDownloader
    {
        /// <summary>
        /// Created once by the static initializer and reused by every download, so the header added
        /// in CreateClient applies to all requests.
        /// </summary>
        public static HttpClient Client { get; } = CreateClient();

        private const string USER_AGENT = "Brabenia";

        private static HttpClient CreateClient()
        {
            HttpClient client = new();
            client.DefaultRequestHeaders.UserAgent.ParseAdd(USER_AGENT);
            return client;
        }

        public static async Task DownloadFileAsync(Uri uri, string destinationFile, Action<long, long> progress = null)
        {
            try
            {
                using HttpResponseMessage response = await Client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead);
                // A non-success status throws here and goes to the catch, which deletes the target
                // file.
                response.EnsureSuccessStatusCode();

                // The total is -1 when the server sends no Content-Length, so progress handlers
                // must check it before dividing by it.
                long total = response.Content.Headers.ContentLength ?? -1;

                using Stream source = await response.Content.ReadAsStreamAsync();
                using FileStream target = new(destinationFile, FileMode.Create, FileAccess.Write, FileShare.None);

                byte[] buffer = new byte[81920];
                long received = 0;
                int read;
                while ((read = await source.ReadAsync(buffer)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read));
                    received += read;
                    progress?.Invoke(received, total);
                }
            }
            catch(Exception)
            {
                // The using declarations end with the try block, so the file stream is already
                // closed when this delete runs.
                DeleteQuietly(destinationFile);

                throw;
            }
        }

        private static void DeleteQuietly(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
