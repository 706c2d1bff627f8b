/*
 * Outcome reported by an updater task: success or error.
 */
namespace TUpdater.MainLibrary.Tasks
{
    public enum EnumTUpdaterTaskStatus
    {
        Success,
        Error,
    }
}
