using FTM.Data.NextDB.Objects;

namespace FTM.Data.DB
{
    /// <summary>The Person table as the entity classes name it.</summary>
    public static class DbPerson
    {
        public static NextDbTable Table => NextDbPersonMetaData.Table;
    }
}
