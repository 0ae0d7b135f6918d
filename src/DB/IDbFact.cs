using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>
    /// A fact row: an event or attribute of its owner (a person, a relationship or a place: LinkId
    /// in the table TableId), of one fact type, with its date, place and text.
    /// </summary>
    public interface IDbFact : IDbLinkObject
    {
        int FactTypeId { get; set; }

        /// <summary>The fact type row, or null.</summary>
        IDbFactType FactType { get; }

        /// <summary>True for the owner's preferred fact of this type; saving a preferred fact clears the flag on the owner's other facts of the type.</summary>
        bool IsPreferred { get; set; }

        bool Private { get; set; }

        /// <summary>The stored form of the date (DateExtensions.DecodeDate reads it).</summary>
        string Date { get; set; }

        int PlaceID { get; set; }

        /// <summary>The place row, or null.</summary>
        IDbPlace Place { get; }

        /// <summary>The description; for a name fact the stored name ("Given /Family/ Suffix").</summary>
        string Text { get; set; }

        string Status { get; set; }

        /// <summary>The citations linked to the fact.</summary>
        IList<IDbSource> Sources { get; }

        IList<IDbMediaFile> MediaFiles { get; }

        IList<IDbNote> Notes { get; }

        /// <summary>A new citation, saved and linked to the fact.</summary>
        IDbSource CreateSource();

        /// <summary>Links a citation to the fact; false when it was already linked.</summary>
        bool AddSource(IDbSource source);

        /// <summary>The link row between the fact and the citation, or null.</summary>
        IDbSourceLink GetSourceLink(IDbSource source);

        /// <summary>Unlinks a citation from the fact, or deletes one of the fact's link rows (note, media link, ...).</summary>
        void Remove(IDbDataObject item);
    }
}
