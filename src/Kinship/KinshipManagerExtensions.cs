/*
 * Resolves a kinship object reference to the person or relationship it names, looking it up
 * through the data service by its stored id and type.
 */
using FTM.Bridge;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Model;

namespace FTM.Data.Kinship {
    internal static class KinshipManagerExtensions {
        public static object ObjectFromKinshipInfo(this IDataService ds, KinshipObjectInfo info) {
            switch (info.objectType) {
                case KinshipObjectType.Person:
                    return ds.People.Get(info.objectId);
                case KinshipObjectType.Relationship:
                    return ds.Relationships.Get((RelationshipID)info.objectId);
            }
            // Any objectType other than Person or Relationship yields null rather than an
            // exception.
            return null;
        }
    }
}
