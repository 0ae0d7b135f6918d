/*
 * Merge-side lookup that returns the citations linked to a given web link id.
 */
namespace FTM.Data
{
    using System.Collections.Generic;

    using TaldaTor.Shared.Interfaces;

    public interface IFtmCitationManagerForMerge
    {
        IEnumerable<ICitation> GetCitationsByWebLinkId(int webLinkId);
    }
}
