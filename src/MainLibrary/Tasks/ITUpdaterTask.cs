namespace TUpdater.MainLibrary.Tasks
{
    /// <summary>
    /// A task reports progress and completion through events, not through the returned Task.
    /// </summary>
    public interface ITUpdaterTask
    {
        event TaskCompleteEventHandler TaskCompleted;

        event TaskProgressEventHandler TaskProgress;

        /// <summary>
        /// Lancement aysnchrone de l'exexution.
        /// </summary>
        Task StartTaskAsync();
    }
}
