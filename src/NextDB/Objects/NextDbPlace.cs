/*
 * Wraps one Place row with its encoded and display names, and asks the place manager for the facts
 * that use it.
 */
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A place row.</summary>
    public class NextDbPlace : NextDbRecord, IDbPlace
    {
        internal NextDbPlace(DbPlaceManager manager)
            : base(manager)
        {
        }

        private DbPlaceManager PlaceManager => (DbPlaceManager)Manager;

        public string Name
        {
            get => GetString(1);
            set => Set(1, value);
        }

        public string DisplayName
        {
            get => GetString(2);
            set => Set(2, value);
        }

        /// <summary>
        /// Queried by this row's ID each time the property is read.
        /// </summary>
        public IList<IDbFact> ReferencingFacts => PlaceManager.GetReferencingFacts(ID);
    }
}
