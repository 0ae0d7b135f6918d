/*
 * Carries a research task's stored fields as settable properties; DueDate stays null unless a date
 * is assigned, and CreateDate starts at DateTime.MinValue.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a research task.</summary>
    public class TaskData
    {
        public TaskID ID { get; set; }
        public string Text { get; set; }
        public int Priority { get; set; }
        public bool IsComplete { get; set; }
        public bool IsSystemTask { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
