/*
 * Stages of an update run, from idle through the downloads to applying the update.
 */
namespace TUpdater.MainLibrary
{
    public enum TUpdaterSteps
    {
        Idle,
        DownloadScriptFile,
        DownloadReadmeFile,
        DownloadUpdate,
        ApplyUpdate
    }
}
