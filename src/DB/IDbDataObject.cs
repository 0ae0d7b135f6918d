namespace FTM.Data.DB
{
    /// <summary>One row of a tree table: its id and its column values in the table's order.</summary>
    public interface IDbDataObject
    {
        int ID { get; }

        object[] Data { get; set; }

        void Save();

        void SaveWithoutTimeStamp();
    }
}
