using System;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The child link rows of the tree.</summary>
    public interface IDbChildRelationshipManager
    {
        event EventHandler<DataEventArgs> ChildRelationshipSaved;

        IDbChildRelationship Get(int id);

        /// <summary>Removes every child's explicit place among its siblings.</summary>
        void ClearChildSortOrder();

        /// <summary>Calls the action with the relationship id and the child's person id of every child link.</summary>
        void IterateChildRelationship(Action<int, int> action);
    }
}
