/*
 * Finds citations associated with a given integer web link id.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmCitationManagerForMerge
    {
        IEnumerable<ICitation> GetCitationsByWebLinkId(int webLinkId);
    }
}
