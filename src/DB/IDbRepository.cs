using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>A repository row: where sources are kept.</summary>
    public interface IDbRepository : IDbDataObject
    {
        string Name { get; set; }

        string Address { get; set; }

        string Phone { get; set; }

        string Email { get; set; }

        /// <summary>The master sources whose RepositoryID is this repository, in id order.</summary>
        IList<IDbMasterSource> AssociatedMasterSources { get; }
    }
}
