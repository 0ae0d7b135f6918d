using System;
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Both methods hand the prepared facts to the boxScope callback instead of returning them, so
    /// callers reach the box only inside that call. An empty factTypeIds list selects all fact
    /// types, not none.
    /// </summary>
    public interface IFtmFactPrepareManager
    {
        /// <summary>
        /// The function accepts list of IPerson elements and list of Fact Types ids.
        /// Only facts of the specified Fact Types will be prepared.
        /// If the Fact Types list is empty then ALL facts for the persons wil be prepared.
        /// </summary>
        /// <param name="peopleLookup">List of IPerson objects to find their facts</param>
        /// <param name="factTypeIds">Filtered fact types</param>
        /// <param name="onlyPreferred">If true only preferred facts will be prepared</param>
        void PreparePeopleFactBox(IDictionary<int, IPerson> peopleLookup,
                                  IList<int> factTypeIds,
                                  bool onlyPreferred,
                                  bool addFactsToCache,
                                  Action<IPeoplePreparedFactsBox> boxScope);

        /// <summary>
        /// This function accepts list of IRelationship elements and list of Fact Types ids.
        /// Only facts of the specified Fact Types will be prepared.
        /// If the Fact Types list is empty then ALL facts for the relationships wil be prepared.
        /// </summary>
        /// <param name="relationshipsIds">List of relationships ids</param>
        /// <param name="factTypeIds">Filtered fact types</param>
        /// <param name="onlyPreferred">If true only preferred facts will be prepared</param>
        void PrepareRelationshipsFactBox(IList<int> relationshipsIds,
                                         IList<int> factTypeIds,
                                         bool onlyPreferred,
                                         bool addFactsToCache,
                                         Action<IRelationShipsPreparedFactsBox> boxScope);
    }
}
