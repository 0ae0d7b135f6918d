/*
 * Returns tuples of place id, normal sets, father place ids, geo place fields and a global flag
 * for given person ids.
 */
using System.Collections.Generic;

namespace FTM.Data
{
    public interface IFtmPlaceManagerForReports
    {
        IEnumerable<(int place_id, string normal_set, IEnumerable<int> father_place_ids, int geo_place_id, string geo_normal_set, string geo_name_set, bool global)> GetPlaceDataForPlaceUsageReport(IEnumerable<int> personIds);
    }
}
