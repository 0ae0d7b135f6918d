namespace FTM.Data.DB
{
    /// <summary>A fact type row: its labels, its class (FactTypeInfo bits) and its GEDCOM tag.</summary>
    public interface IDbFactType : IDbDataObject
    {
        string Name { get; set; }

        string ShortName { get; set; }

        string Abbreviation { get; set; }

        /// <summary>The GEDCOM tag (FactTypeData.Name).</summary>
        string Tag { get; set; }

        /// <summary>FactTypeInfo bits, plus FactTypeClass bits (stored as a number).</summary>
        FactTypeClass FactClass { get; set; }

        string SentenceFormat { get; set; }
    }
}
