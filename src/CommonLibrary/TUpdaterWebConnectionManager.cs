/*
 * Checks that the update server is reachable by requesting the configured start file with a
 * ten-second limit. It reports the outcome as a bool and keeps the failure reason in
 * LastErrorMessage.
 */
namespace TUpdater.CommonLibrary
{
    using System;


    public class TUpdaterWebConnectionManager(TUpdaterConfiguration config)
    {
        private static readonly TimeSpan _connectionTimeout = TimeSpan.FromSeconds(10);
        private readonly TUpdaterConfiguration _config = config;

        public string LastErrorMessage { get; private set; } = string.Empty;

        public async Task<bool> IsConnectionAvailableAsync()
        {
            // Cleared first so that a message from an earlier failed call never stays attached to
            // a later success.
            LastErrorMessage = string.Empty;

            try
            {
                // ResponseHeadersRead lets the call return once the headers arrive, so the file
                // body is not downloaded just to test the connection.
                Uri endpoint = new(_config.UrlServer + "/" + _config.StartFile);
                using CancellationTokenSource timeout = new(_connectionTimeout);
                using HttpResponseMessage response = await HttpDownloader.Client.GetAsync(
                    endpoint,
                    HttpCompletionOption.ResponseHeadersRead,
                    timeout.Token);
                // Vérifier que la connexion est valide
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception ex)
            {
                // Every failure becomes false with its message kept, whether it is a bad URL, a
                // timeout cancellation, a network error or a non-success status.
                LastErrorMessage = ex.Message;
                return false;
            }
        }
    }
}
