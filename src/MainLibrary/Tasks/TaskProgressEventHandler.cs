/*
 * Handler signature for listeners receiving progress reports from an updater task.
 */
namespace TUpdater.MainLibrary.Tasks
{
    public delegate void TaskProgressEventHandler(object sender, TaskProgressChangedEventArgs e);
}
