/*
 * Internal generic contract returning its items as an IList through GetAll.
 */
using System.Collections.Generic;

namespace FTM.Data
{
    internal interface IFilter<T>
    {
        IList<T> GetAll();
    }
}
