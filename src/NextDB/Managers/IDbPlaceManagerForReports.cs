using System.Collections.Generic;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The place data of the place usage report.</summary>
    public interface IDbPlaceManagerForReports
    {
        IEnumerable<(int place_id, string normal_set, IEnumerable<int> father_place_ids, int geo_place_id, string geo_normal_set, string geo_name_set, bool global)> GetPlaceDataForPlaceUsageReport(IEnumerable<int> personIds);
    }
}
