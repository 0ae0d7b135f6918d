/*
 * Treats each person and outside-service pair as one row of the PersonExternal table. Reading
 * gives that row's id or null. Setting creates, updates or deletes the row as needed, and OfPerson
 * lists a person's rows so they can be removed with the person.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The PersonExternal table: one row per person and outside service.</summary>
    public class DbPersonExternalManager : DbDataManager<NextDbPersonExternal>, IDbPersonExternalManager
    {
        public DbPersonExternalManager(FtmDatabaseNext database)
            : base(database, NextDbPersonExternalMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbPersonExternal(this);

        public string GetExternalId(int externalSource, int personId) => Find(externalSource, personId)?.ExternalID;

        public void SetExternalId(int externalSource, int personId, string externalId)
        {
            var row = Find(externalSource, personId);
            // A null or empty id means "no id": the row is deleted if one exists, and nothing is
            // created.
            if (string.IsNullOrEmpty(externalId))
            {
                if (row != null) RemoveObject(row);
                return;
            }
            if (row == null)
            {
                // A new row gets its person and source once; an existing row keeps them and only
                // its ExternalID changes.
                row = Create();
                row.PersonID = personId;
                row.ExternalSource = externalSource;
            }
            else if (row.ExternalID == externalId)
            {
                // An unchanged id returns without calling Save.
                return;
            }
            row.ExternalID = externalId;
            row.Save();
        }

        /// <summary>The external id rows of the person.</summary>
        internal List<NextDbPersonExternal> OfPerson(int personId) => Where("PersonID = @p0", personId);

        /// <summary>
        /// Persons with an id of 0 or less are never looked up; when several rows match, the first
        /// the query returns is used.
        /// </summary>
        private NextDbPersonExternal Find(int externalSource, int personId) =>
            personId <= 0 ? null : Where("PersonID = @p0 AND ExternalSource = @p1", personId, externalSource).FirstOrDefault();
    }
}
