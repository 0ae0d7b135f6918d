using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The fact types of a tree (built-in and custom).</summary>
    public abstract class FactTypeManager : Manager2<FactTypeID, IFactType, FactTypeData>
    {
        protected FactTypeManager(MyCache<IFactType> cache) : base(cache)
        {
        }

        /// <summary>Creates a fact type with these flags and this label.</summary>
        public IFactType Create(FactTypeInfo info, string label) => Create(new FactTypeData { Info = info, Label = label });

        /// <summary>The fact types that have every flag of <paramref name="info"/>.</summary>
        public virtual IList<IFactType> FindAll(FactTypeInfo info) => FindAll(t => (t.Info & info) == info);
    }
}
