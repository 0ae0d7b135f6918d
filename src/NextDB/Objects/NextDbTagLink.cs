/*
 * Wraps one TagLink row, in which column 1 holds the id of the attached tag and can be set only
 * inside this assembly.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A tag attached to a row.</summary>
    public class NextDbTagLink : NextDbOwnedRecord, IDbTagLink
    {
        internal NextDbTagLink(DbTagLinkManager manager)
            : base(manager)
        {
        }

        public int TagId
        {
            get => GetInt(1);
            internal set => Set(1, value);
        }
    }
}
