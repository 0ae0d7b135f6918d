/*
 * Declares a research task that combines identity, category, tags and ownership with its text,
 * priority, completion flag and dates.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A research task.</summary>
    public interface ITask : IIdentifiable<TaskID>, ICategorized<string>, ITaggable, IOwned
    {
        string Text { get; set; }
        int Priority { get; set; }
        bool IsComplete { get; set; }
        bool IsSystemTask { get; }
        DateTime CreateDate { get; }
        DateTime? DueDate { get; set; }
    }
}
