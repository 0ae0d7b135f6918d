/*
 * Describes a descendant tree as nested records: each person has a generation and relationships,
 * and each relationship has a spouse and children.
 */
#region Using directives

using System.Collections.Generic;

using TaldaTor.Shared.Interfaces;

#endregion

namespace FTM.Data.Kinship
{
    public interface IDescendantsInfo
    {
        IPerson Person { get; }
        int Generation { get; }
        IReadOnlyCollection<IDescendantsRelationshipInfo> Relationships { get; }
    }

    public interface IDescendantsRelationshipInfo
    {
       IRelationship Relationship { get; }
       IPerson Spouse { get; }

       /// <summary>
       /// Each child is again an IDescendantsInfo, so the tree nests through relationships.
       /// </summary>
       IReadOnlyCollection<IDescendantsInfo> Children { get; }
    
    }
}
