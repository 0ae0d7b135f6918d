using FTM.Data.NextDB;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Contains the set of Manager methods that are widely known through the entire
    /// FTM.Data assembly. These methods are available if the specific Manager to hold the function
    /// is not accessible through the inheritance chain.
    /// </summary>
    public interface IManagersProvider
	{
	    /// <summary>
	    /// Gets the read-only flag of the database.
	    /// </summary>        
	    bool IsReadOnly { get; }

	    bool CheckReadOnly();

        IFtmDatabaseNext NextDB { get;  }       

		/// <summary>
		/// Most members expose concrete manager classes rather than interfaces, so an implementer
		/// is tied to those types.
		/// </summary>
		FactManager FactManager { get; }

        PlaceManager PlaceManager { get; }

		RelationshipManager RelationshipManager { get; }

		PersonManager PersonManager { get; }

		CitationManager CitationManager { get; }

		SourceManager SourceManager { get; }

		MediaManager MediaManager { get; }

        FactTypeManager FactTypeManager { get; }

        RepositoryManager RepositoryManager { get; }

        FtmChildRelationshipManager FtmChildRelationshipManager { get; }

        NoteManager NoteManager { get; }

        TaskManager TaskManager { get; }

        StickyNoteManager StickyNoteManager { get; }
        
        /// <summary>
        /// HomePerson is a PersonID value, not an IPerson, so callers load the person themselves.
        /// </summary>
        PersonID HomePerson { get; }
        /// <summary>
        /// KinshipManager is the only manager here exposed through an interface.
        /// </summary>
        IKinshipManager KinshipManager { get; }
    }       
}
