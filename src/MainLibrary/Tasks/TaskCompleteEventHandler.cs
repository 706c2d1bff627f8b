/*
 * Handler signature for listeners notified when an updater task completes.
 */
namespace TUpdater.MainLibrary.Tasks
{
    public delegate void TaskCompleteEventHandler(object sender, TaskEventArgs e);
}
