using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>
    /// A place row. Name holds the encoded place name (text, authority code and coordinates, see
    /// PlaceNameExtensions.EncodePlaceName); DisplayName is the optional short name.
    /// </summary>
    public interface IDbPlace : IDbDataObject
    {
        string Name { get; set; }

        string DisplayName { get; set; }

        /// <summary>The facts whose PlaceID is this place, in id order.</summary>
        IList<IDbFact> ReferencingFacts { get; }
    }
}
