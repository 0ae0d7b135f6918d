/*
 * Defines keys for a kinship graph. An edge records a source and a target vertex key. A vertex key
 * identifies a person or a relationship by row ID plus kind, with value equality.
 */
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Kinship
{
    public class KinshipEdge
    {
        private VertexKey _source;
        private VertexKey _target;

        public KinshipEdge(VertexKey source, VertexKey target)
        {
            _source = source;
            _target = target;
        }
    }

    public class VertexKey
    {
        protected int _objectId;
        protected VertexKind _kind;

        private static VertexKey sKey;
        /// <summary>
        /// Returns one reused instance overwritten with the given ID and kind. A caller must not
        /// keep or store it, because the next call changes it in place.
        /// </summary>
        internal static VertexKey GetSharedKey(int id, VertexKind kind)
        {
            if (sKey == null)
                sKey = new VertexKey(id, kind);
            else
            {
                sKey._objectId = id;
                sKey._kind = kind;
            }
            return sKey;
        }

        internal VertexKey(PersonID id)
        {
            _objectId = (int) id;
            _kind = VertexKind.Person;
        }

        internal VertexKey(RelationshipID id)
        {
            _objectId = (int) id;
            _kind = VertexKind.Relationship;
        }

        internal VertexKey(int id, VertexKind kind)
        {
            _objectId = id;
            _kind = kind;
        }

        public override int GetHashCode()
        {
            // XOR of both field hashes, so keys that Equals treats as equal always hash alike.
            return _objectId.GetHashCode() ^ _kind.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            VertexKey other = obj as VertexKey;
            if (other == null)
                return false;
            return _objectId == other._objectId && _kind == other._kind;
        }
    }
}
