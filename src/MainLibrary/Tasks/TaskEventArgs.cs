/*
 * Event payloads shared by all tasks: completion status with an optional user message, and
 * byte-based progress with the task's start time.
 */
using System;

namespace TUpdater.MainLibrary.Tasks
{
    public class TaskEventArgs : EventArgs
    {
        public EnumTUpdaterTaskStatus Status { get; set; }
        public string UserMessage { get; set; }
    }

    public class TaskProgressChangedEventArgs
    {
        public long BytesReceived { get; set; }
        public long TotalBytesToReceive { get; set; }
        public DateTime StartTime { get; set; }    
    }
}
