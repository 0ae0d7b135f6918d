using System;
using System.Collections.Generic;

namespace FTM.Data.NextDB.Managers.Extended
{
    /// <summary>
    /// The person queries of the sharing features: an adult is 18 or older by the birth year; a
    /// living person is one the IsLiving rules keep alive (a death fact or a birth more than 110
    /// years ago ends it, the hand-set living state overrides).
    /// </summary>
    public interface IExtendedDbPersonManager
    {
        /// <summary>The persons that are living adults or have an email fact.</summary>
        IEnumerable<int> GetAdultLivingOrHasEmailIDs();

        /// <summary>The living adults.</summary>
        IEnumerable<long> GetIsLivingAdultPersonIds();

        /// <summary>The persons that are living adults or have an email fact, and the living adults (the two queries above in one pass).</summary>
        Tuple<IEnumerable<int>, IEnumerable<int>> GetAdultLivingOrHasEmailAndIsLivingIDs();

        /// <summary>Those of the persons that are living adults or have an email fact.</summary>
        IEnumerable<int> FilterChangedAdultLivingOrHasEmail(IEnumerable<int> personIds);
    }
}
