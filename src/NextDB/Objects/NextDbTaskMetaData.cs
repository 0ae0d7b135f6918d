namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The Task table: research tasks, of an owner row or of the tree (LinkID 0). Dates are seconds
    /// since 1970 (UTC); Category is the id of the category tag given at creation.
    /// </summary>
    public static class NextDbTaskMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Task", NextDbUtil.Task,
            "LinkID:i", "LinkTableID:i", "TaskText:s", "Category:i", "TaskPriority:i", "DueDate:i", "Complete:b",
            "SystemTask:b", "CreateDate:i");
    }
}
