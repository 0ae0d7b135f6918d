namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Settings table: one row per setting, [1] Name (unique), [2] Value as text.</summary>
    public static class NextDbSettingsMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Settings", 20, "Name:s", "Value:s");
    }
}
