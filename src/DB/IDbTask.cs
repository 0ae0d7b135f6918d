using System;

namespace FTM.Data.DB
{
    /// <summary>A research task, of an owner row or of the tree.</summary>
    public interface IDbTask : IDbLinkObject
    {
        string Text { get; set; }

        int Priority { get; set; }

        bool Complete { get; set; }

        bool SystemTask { get; }

        DateTime CreateDate { get; }

        DateTime DueDate { get; set; }
    }
}
