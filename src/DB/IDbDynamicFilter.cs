using System.Collections.Generic;
using System.Drawing;
using FTM.Data.DF.DataObjectProvider;

namespace FTM.Data.DB
{
    /// <summary>A dynamic filter: a saved filter of persons or a colour group.</summary>
    public interface IDbDynamicFilter : IDbDataObject
    {
        string Name { get; }

        DynamicFilterType Type { get; }

        /// <summary>The person the group is built from; 0 when it has none (custom groups, saved filters).</summary>
        int RootPersonID { get; }

        /// <summary>The group's colours in order (four-colour groups: FF, FM, MF, MM).</summary>
        IList<Color> Colors { get; }

        /// <summary>The first colour, null when the filter has none.</summary>
        Color? Color1 { get; }
    }
}
