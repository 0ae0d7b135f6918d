/*
 * Chooses the description builder for a database manager type given as a generic argument. It
 * compares typeof(T) for exact equality against each supported manager class and constructs the
 * matching builder with the shared database. A subclass of a listed manager is therefore not
 * matched, and any unlisted manager type yields null, so callers must handle a missing builder.
 */
using System;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.CommandDescription
{
    public static class BuilderFactory
    {
        public static IFtmHistoryCommandDescBuilder CreateBuilderForManager<T>(IFtmDatabaseNext nextDb)
            where T : DbDataManager
        {
            Type type = typeof(T);

            if (type == typeof(DbPersonManager))
                return new PersonBuilder(nextDb);

            if (type == typeof(DbRelationshipManager))
                return new RelationshipBuilder(nextDb);

            if (type == typeof(DbChildRelationshipManager))
                return new ChildRelationshipBuilder(nextDb);

            if (type == typeof(DbFactManager))
                return new FactBuilder(nextDb);

            if (type == typeof(DbNoteManager))
                return new NoteBuilder(nextDb);

            if (type == typeof(DbMediaFileManager))
                return new MediaFileBuilder(nextDb);

            if (type == typeof(DbMediaLinkManager))
                return new MediaLinkBuilder(nextDb);

            if (type == typeof(DbPlaceManager))
                return new PlaceBuilder(nextDb);

            if (type == typeof(DbMasterSourceManager))
                return new MasterSourceBuilder(nextDb);

            if (type == typeof(DbCitationManager))
                return new CitationBuilder(nextDb);

            if (type == typeof(DbRepositoryManager))
                return new RepositoryBuilder(nextDb);

            if (type == typeof(DbCitationLinkManager))
                return new CitationLinkBuilder(nextDb);

            if (type == typeof(DbFactTypeManager))
                return new FactTypeBuilder(nextDb);

            if (type == typeof(DbTagManager))
                return new TagBuilder(nextDb);

            if (type == typeof(DbTagLinkManager))
                return new TagLinkBuilder(nextDb);

            if (type == typeof(DbDynamicFilterManager))
                return new DynamicFilterBuilder(nextDb);

            if (type == typeof(DbDynamicFilterItemManager))
                return new DynamicFilterItemBuilder(nextDb);

            if (type == typeof(DbTaskManager))
                return new TaskBuilder(nextDb);

            if (type == typeof(DbWebLinkManager))
                return new WebLinkBuilder(nextDb);

            return null;
        }
    }
}
