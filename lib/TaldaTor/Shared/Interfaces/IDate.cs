namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A genealogy date: exact, partial, qualified (about/before/after), a range, or free text.</summary>
    public interface IDate
    {
        /// <summary>The year of the date (of its start for a range); null for a text-only date.</summary>
        int? Year { get; }
    }
}
