using System.Collections.Generic;

namespace FTM.Data.NextDB.Managers.Extended
{
    /// <summary>Bulk reads of the place table.</summary>
    public interface IExtendedDbPlaceManager
    {
        /// <summary>The encoded names of all places (null for a place without a name).</summary>
        IEnumerable<string> GetAllPlaceNames();
    }
}
