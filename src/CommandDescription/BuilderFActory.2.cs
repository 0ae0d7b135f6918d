/*
 * Picks the history-description builder that matches a data-manager type and hands each new
 * builder the database it uses to look up related objects. The match is exact type equality, so a
 * class derived from a listed manager finds no builder. Any unlisted manager type also returns
 * null, which callers have to handle. A branch here is the only way a new builder becomes
 * reachable by manager type.
 */
namespace FTM.Data.CommandDescription
{
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.DB;
    using System;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using FTM.Data.NextDB.Managers;
    using TaldaTor.Shared.Interfaces;
    using TaldaTor.Shared.Localization;
    using TaldaTor.Shared.Data;

    public static class BuilderFactory
    {
        /// <summary>
        /// T serves only as a type identity, so no manager instance is needed, and each call
        /// constructs a new builder.
        /// </summary>
        public static IFtmHistoryCommandDescBuilder CreateBuilderForManager<T>( IFtmDatabaseNext nextDb ) where T : DbDataManager
        {
            Type t = typeof( T );

            if (t == typeof( DbPersonManager ))
            {
                return new PersonBuilder( nextDb );
            }
            else if (t == typeof( DbRelationshipManager ))
            {
                return new RelationshipBuilder( nextDb );
            }
            else if (t == typeof( DbChildRelationshipManager ))
            {
                return new ChildRelationshipBuilder( nextDb );
            }
            else if (t == typeof( DbFactManager ))
            {
                return new FactBuilder( nextDb );
            }
            else if (t == typeof( DbNoteManager ))
            {
                return new NoteBuilder( nextDb );
            }
            else if (t == typeof( DbMediaFileManager ))
            {
                return new MediaFileBuilder( nextDb );
            }
            else if (t == typeof( DbMediaLinkManager ))
            {
                return new MediaLinkBuilder( nextDb );
            }
            else if (t == typeof( DbPlaceManager ))
            {
                return new PlaceBuilder( nextDb );
            }
            else if (t == typeof( DbMasterSourceManager ))
            {
                return new MasterSourceBuilder( nextDb );
            }
            else if (t == typeof( DbCitationManager ))
            {
                return new CitationBuilder( nextDb );
            }
            else if (t == typeof( DbRepositoryManager ))
            {
                return new RepositoryBuilder( nextDb );
            }
            else if (t == typeof( DbCitationLinkManager ))
            {
                return new CitationLinkBuilder( nextDb );
            }
            else if (t == typeof( DbFactTypeManager ))
            {
                    return new FactTypeBuilder( nextDb );
            }
            else if (t == typeof( DbTagManager ))
            {
                return new TagBuilder( nextDb );
            }
            else if (t == typeof( DbTagLinkManager ))
            {
                return new TagLinkBuilder( nextDb );
            }
            else if (t == typeof( DbDynamicFilterManager ))
            {
                return new DynamicFilterBuilder( nextDb );
            }
            else if(t == typeof(DbTaskManager))
            {
                return new TaskBuilder(nextDb);
            }
            else if (t == typeof( DbWebLinkManager ))
            {
                return new WebLinkBuilder( nextDb );
            }

            return null;
        }
    }
}
