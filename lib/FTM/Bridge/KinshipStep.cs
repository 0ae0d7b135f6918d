namespace FTM.Bridge
{
    internal enum KinshipStepKind
    {
        /// <summary>Up to a parent: the person before is a child of the relationship, the person reached a partner in it.</summary>
        Parent,
        /// <summary>Down to a child of the relationship, in which the person before is a partner.</summary>
        Child,
        /// <summary>Across the relationship to the other partner.</summary>
        Spouse
    }

    /// <summary>One edge of a kinship path: how the next person is reached and through which relationship.</summary>
    internal struct KinshipStep
    {
        internal KinshipStepKind Kind;
        internal int PersonId;
        internal int RelationshipId;
        /// <summary>
        /// Only on the Child step right after the top of a blood line: the relationship of which the
        /// person before the top and the person reached are both children (full siblings), 0 when
        /// they share the top person only (half siblings).
        /// </summary>
        internal int SiblingFamily;

        internal KinshipStep(KinshipStepKind kind, int personId, int relationshipId)
        {
            Kind = kind;
            PersonId = personId;
            RelationshipId = relationshipId;
            SiblingFamily = 0;
        }
    }
}
