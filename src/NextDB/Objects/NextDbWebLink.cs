/*
 * Wraps one WebLink row; the URL and title sit in columns 3 and 4, after the owner's LinkID and
 * LinkTableID in columns 1 and 2 of the WebLink table.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A web address of an owner row.</summary>
    public class NextDbWebLink : NextDbOwnedRecord, IDbWebLink
    {
        internal NextDbWebLink(DbWebLinkManager manager)
            : base(manager)
        {
        }

        public string Url
        {
            get => GetString(3);
            set => Set(3, value);
        }

        public string Title
        {
            get => GetString(4);
            set => Set(4, value);
        }
    }
}
