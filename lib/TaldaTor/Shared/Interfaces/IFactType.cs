namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A fact type (Birth, Death, a custom type...).</summary>
    public interface IFactType : IIdentifiable<FactTypeID>
    {
        FactTypeInfo Info { get; set; }
        /// <summary>The tag name (e.g. "BIRT").</summary>
        string Name { get; set; }
        string Label { get; set; }
        string ShortLabel { get; set; }
        string AbbreviatedLabel { get; set; }
        string DefaultSentence { get; }
    }
}
