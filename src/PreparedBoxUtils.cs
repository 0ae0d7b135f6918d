/*
 * Extension that disposes every disposable fact held in a prepared-facts dictionary while leaving
 * the dictionary itself unchanged; a null or empty dictionary is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    internal static class PreparedBoxUtils
    {
        public static void DisposePreparedFacts(this IDictionary<int, IEnumerable<IFact>> factsDict)
        {
            if (factsDict == null
                || factsDict.Count < 1)
            {
                return;
            }

            foreach (var factsPair in factsDict)
            {
                foreach (var fact in factsPair.Value)
                {
                    (fact as IDisposable)?.Dispose();
                }
            }
        }
    }
}
