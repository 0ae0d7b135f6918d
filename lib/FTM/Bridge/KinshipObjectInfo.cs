namespace FTM.Bridge
{
    /// <summary>What a kinship end or landmark is: a person, a relationship (couple), or nothing.</summary>
    public enum KinshipObjectType
    {
        None = 0,
        Person = 1,
        Relationship = 2
    }

    /// <summary>A person or relationship of the kinship graph by its id (objectType None and id 0 when there is none).</summary>
    public sealed class KinshipObjectInfo
    {
        internal static readonly KinshipObjectInfo Nothing = new KinshipObjectInfo(KinshipObjectType.None, 0);

        internal KinshipObjectInfo(KinshipObjectType type, int id)
        {
            objectType = type;
            objectId = id;
        }

        internal static KinshipObjectInfo ForPerson(int id) => new KinshipObjectInfo(KinshipObjectType.Person, id);

        internal static KinshipObjectInfo ForRelationship(int id) => new KinshipObjectInfo(KinshipObjectType.Relationship, id);

        public KinshipObjectType objectType { get; }

        public int objectId { get; }
    }
}
