/*
 * Tells whether a kinship vertex stands for a person or a relationship.
 */
#region Using directives

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Kinship
{
    public enum VertexKind
    {
        Person,
        Relationship,
    }
}
