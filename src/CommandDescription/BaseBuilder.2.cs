/*
 * Turns database add, delete and edit events into history descriptions for one data-object type T
 * per subclass, each description being a title node and a description node. Each public
 * GetDescriptionFor method checks the object's type and the active behaviors, wraps the field
 * dictionaries in NewOldData, and calls a protected virtual hook that subclasses override. It then
 * renders the resulting nodes with ToString and passes the strings to
 * FtmHistoryCommandDesc.Create. The hooks build their nodes from the shared GetTitle and
 * CreateOwnerNode helpers, which look up related people, places, sources and other owners through
 * the NextDB managers. A CanceledByBehaviorException thrown anywhere inside a hook turns the whole
 * result into null.
 */
namespace FTM.Data.CommandDescription
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using TaldaTor.Shared;
    using TaldaTor.Shared.Interfaces;
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using FTM.Data.NextDB.Managers;
    using TaldaTor.Shared.Data;
    using System.IO;
    using TaldaTor.Shared.Localization;

    internal abstract class BaseBuilder<T> : IFtmHistoryCommandDescBuilder where T : IDbDataObject
    {
        /// <summary>
        /// Being a static field of a generic class, there is one instance per closed type T; the
        /// NameAuthority is created on the first ParsePersonName call, using Lazy's default
        /// thread-safe initialization.
        /// </summary>
        private static readonly Lazy<NameAuthority> _personNameAuthority = new Lazy<NameAuthority>();

        protected BaseBuilder( IFtmDatabaseNext nextDb )
        {
            NextDB = nextDb;
        }

        protected IFtmDatabaseNext NextDB { get; }

        /// <summary>
        /// Returns null when obj is not a T or when IgnoreAllCommands is among the active
        /// behaviors. Only the new values are given to NewOldData, and only
        /// CanceledByBehaviorException is swallowed; any other exception from the hook reaches the
        /// caller.
        /// </summary>
        public IFtmHistoryCommandDesc GetDescriptionForAdd( IDbDataObject obj, object[] newData, IDictionary<string, object> newDataDictionary )
        {
            if (!( obj is T ))
            {
                return null;
            }

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior( CommandDescriptionBehavior.IgnoreAllCommands ) )
            {
                return null;
            }

            try
            {
                GetDescriptionForAddInternal( (T) obj, new NewOldData( null, newDataDictionary ), out BaseNode titleNode, out BaseNode descNode );
                return FtmHistoryCommandDesc.Create( titleNode?.ToString(), descNode?.ToString() );
            }
            catch (CanceledByBehaviorException)
            {
                return null;
            }
        }

        /// <summary>
        /// The default hook leaves both nodes null, so a subclass that does not override it passes
        /// two null strings to FtmHistoryCommandDesc.Create.
        /// </summary>
        protected virtual void GetDescriptionForAddInternal( T obj, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            titleNode = null;
            descNode = null;
        }

        /// <summary>
        /// Same gating as GetDescriptionForAdd, but only the old values are given to NewOldData.
        /// Unlike add and edit, any exception from the hook, not just a behavior cancel, produces
        /// null here.
        /// </summary>
        public IFtmHistoryCommandDesc GetDescriptionForDelete( IDbDataObject obj, object[] oldData, IDictionary<string, object> oldDataDictionary )
        {
            if (!( obj is T ))
            {
                return null;
            }

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior( CommandDescriptionBehavior.IgnoreAllCommands ) )
            {
                return null;
            }

            try
            {
                GetDescriptionForDeleteInternal( (T) obj, new NewOldData( oldDataDictionary, null ), out BaseNode titleNode, out BaseNode descNode );
                return FtmHistoryCommandDesc.Create( titleNode?.ToString(), descNode?.ToString() );
            }
            catch (CanceledByBehaviorException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected virtual void GetDescriptionForDeleteInternal( T obj, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            titleNode = null;
            descNode = null;
        }

        /// <summary>
        /// The description is a VariantNode created here and handed to the hook, which adds entries
        /// to it. When nothing was added, the description string is null while the title may still
        /// be set. Being virtual, a builder can replace this whole path, including the type and
        /// behavior checks.
        /// </summary>
        public virtual IFtmHistoryCommandDesc GetDescriptionForEdit( IDbDataObject obj, object[] oldData, object[] newData, 
            IDictionary<string, object> oldDataDictionary, IDictionary<string, object> newDataDictionary )
        {
            if (!( obj is T ))
            {
                return null;
            }

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior( CommandDescriptionBehavior.IgnoreAllCommands ) )
            {
                return null;
            }

            try
            {
                VariantNode descNode = new VariantNode();
                GetDescriptionForEditInternal( (T)obj, new NewOldData( oldDataDictionary, newDataDictionary ), out BaseNode titleNode, descNode );

                return  FtmHistoryCommandDesc.Create( titleNode?.ToString(), descNode.IsEmpty? null : descNode.ToString() );
            }
            catch (CanceledByBehaviorException)
            {
                return null;
            }
        }

        protected virtual void GetDescriptionForEditInternal( T obj, NewOldData data, out BaseNode titleNode, VariantNode descNode )
        {
            titleNode = null;
        }

        /// <summary>
        /// Normalizes a raw name through the shared NameAuthority; if the authority throws
        /// NameParseException, the raw string is returned unchanged.
        /// </summary>
        protected string ParsePersonName( string name )
        {
            try
            {
                return _personNameAuthority.Value.ParseName( name ).ToString();
            }
            catch (NameParseException)
            {
                return name;
            }
        }

        /// <summary>
        /// Falls back in order: first the person's own Name, then the DbPerson title from
        /// DefaultCommandOwnerTitleScope when tryGetDefaultFromScope is true, then the decoded
        /// empty PersonName. Only the first two pass through ParsePersonName. A null person is
        /// treated like one with an empty name.
        /// </summary>
        protected string ParsePersonName( IDbPerson person, bool tryGetDefaultFromScope )
        {
            string name = person?.Name;
            if (string.IsNullOrEmpty( person?.Name ))
            {
                if (!tryGetDefaultFromScope || !DefaultCommandOwnerTitleScope.TryGetTitle( Shared.Commands.CommandOwner.DbPerson, out name ))
                {
                    return PersonName.Decode( string.Empty ).ToString(); // generating default name message on selected language
                }
            }

            return ParsePersonName( name );
        }

        protected string GetTitle( IDbPerson person )
        {
            return ParsePersonName( person, true );
        }

        protected string GetTitle( IDbDynamicFilter dynamicFilter )
        {
            return dynamicFilter.Name;
        }

        /// <summary>
        /// Uses the master source Title, and otherwise whatever the scope's TryGetTitle leaves in
        /// title for DbMasterSource.
        /// </summary>
        protected string GetTitle( IDbMasterSource ms )
        {
            string title = ms?.Title;
            if (string.IsNullOrEmpty( title ))
            {
                DefaultCommandOwnerTitleScope.TryGetTitle( Shared.Commands.CommandOwner.DbMasterSource, out title );
            }

            return title;
        }

        protected string GetTitle( IDbSource citation )
        {
            // Copies the citation's fields into a fresh CitationData and formats them through the
            // CitationData overload.
            CitationData citationData = DbCitationManager.InitializeCitationDataWithDbSource( new CitationData(), citation );

            return GetTitle( citationData );
        }

        protected string GetTitle( CitationData citationData )
        {
            // A positive MasterSourceID that the manager resolves attaches the master source
            // before formatting. An ID of zero or below, or one that is not found, formats the
            // citation on its own.
            SourceCitation sourceCitation = new SourceCitation( citationData );
            if ((int) citationData.MasterSourceID > 0)
            {
                IDbMasterSource dbMsource = this.NextDB.DbMasterSourceManager.Get( (int) citationData.MasterSourceID );
                if (dbMsource != null)
                {
                    MasterSourceData msData = new MasterSourceData();
                    DbMasterSourceManager.InitializeMasterSourceDataWithDbMasterSource( msData, dbMsource );

                    sourceCitation.Master = new Source( msData );
                }
            }

            string titleValue = sourceCitation.ToString();
            // The scope title replaces the formatted text when that text is empty, when
            // CitationFormatInfo marks it as an unknown citation, or when the scope forces the
            // default for DbCitation. If the scope has no title, the formatted text is kept even
            // in those cases.
            if (string.IsNullOrEmpty( titleValue ) || CitationFormatInfo.IsUnknownCitation( titleValue ) ||
                DefaultCommandOwnerTitleScope.ForceUseDefaultTitle( Shared.Commands.CommandOwner.DbCitation ))
            {
                if (DefaultCommandOwnerTitleScope.TryGetTitle( Shared.Commands.CommandOwner.DbCitation, out string forcedTitle ))
                {
                    titleValue = forcedTitle;
                }
            }

            return titleValue;
        }

        protected string GetTitle( IDbMediaFile media )
        {
            if (media == null)
            {
                return null;
            }

            // The caption wins. Without one, the file-name part of FileName is used, so a path
            // ending in photo.jpg gives photo.jpg. Only when that is empty too is the scope
            // default tried.
            string title = string.IsNullOrEmpty( media.Caption ) ? Path.GetFileName( media.FileName ) : media.Caption;
            if (string.IsNullOrEmpty( title ))
            {
                DefaultCommandOwnerTitleScope.TryGetTitle( Shared.Commands.CommandOwner.DbMediaFile, out title );
            }

            return title;
        }

        protected string GetTitle( IDbTask task )
        {
            if (task == null)
            {
                return null;
            }

            return task.Text;
        }

        protected string GetTitle( IDbPlace place )
        {
            // A null place short-circuits the whole chain to null; otherwise the stored Name is
            // decoded as a place name and rendered as text.
            return ( place?.Name.DecodePlaceName() )?.ToString();
        }

        protected string GetTitle( IDbRepository repo )
        {
            string title = repo?.Name;
            if (string.IsNullOrEmpty( title ))
            {
                DefaultCommandOwnerTitleScope.TryGetTitle( Shared.Commands.CommandOwner.DbRepository, out title );
            }

            return title;
        }

        /// <summary>
        /// Uses the given title instead of GetTitle, and person must not be null here; the overload
        /// below instead uses ID 0 for a null person.
        /// </summary>
        protected ONode CreateOwnerNode( IDbPerson person, string forcedTitle )
        {
            return new ONode( forcedTitle, Shared.Commands.CommandOwner.DbPerson, person.ID );
        }

        protected ONode CreateOwnerNode( IDbPerson person )
        {
            return new ONode( GetTitle( person ), Shared.Commands.CommandOwner.DbPerson, person?.ID ?? 0 );
        }

        protected ONode CreateOwnerNode( IDbFact fact )
        {
            // The owner kind comes from the object-class bits of the fact type's FactClass, and
            // LinkId is looked up in the matching manager. Any other class value asserts in debug
            // builds and returns null.
            switch ((FactTypeInfo) ( fact.FactType.FactClass & (int) FactTypeInfo.ObjectClassMask ))
            {
                case FactTypeInfo.ObjectClassPerson:
                    return CreateOwnerNode( this.NextDB.DbPersonManager.Get( fact.LinkId ) );

                case FactTypeInfo.ObjectClassRelationship:
                    return CreateOwnerNode( this.NextDB.DbRelationshipManager.Get( fact.LinkId ) );

                case FactTypeInfo.ObjectClassPlace:
                    return CreateOwnerNode( this.NextDB.DbPlaceManager.Get( fact.LinkId ) );

                default:
                    Debug.Assert( false, "CreateOwnerNode: Invalid owner type" );
                    return null;
            }
        }

        protected ONode CreateOwnerNode( IDbPlace place )
        {
            return new ONode( GetTitle( place ), Shared.Commands.CommandOwner.DbPlace, place.ID );
        }

        protected ONode CreateOwnerNode( IDbDynamicFilter dynamicFilter )
        {
            // A filter whose root person exists is owned by that person; only otherwise is the
            // filter itself the owner, titled by its Name.
            IDbPerson person = this.NextDB.DbPersonManager.Get( dynamicFilter.RootPersonID );
            if (person != null)
            {
                return CreateOwnerNode( person );
            }

            return new ONode( GetTitle( dynamicFilter ), Shared.Commands.CommandOwner.DbDynamicFilter, dynamicFilter.ID );
        }

        protected ONode CreateOwnerNode( IDbRelationship rel )
        {
            // For each partner slot, a positive ID becomes a UNode holding the person's parsed
            // name, without the scope default. An ID of zero or below becomes a TNode with the
            // literal "RUS".
            BaseNode CreatePersonNameNode( int personId )
            {
                if (personId > 0)
                {
                    IDbPerson person = this.NextDB.DbPersonManager.Get( personId );
                    return new UNode( ParsePersonName( person, false ) );
                }
                else
                {
                    return new TNode( "RUS" );
                }
            }

            BaseNode person1Node = CreatePersonNameNode( rel.Person1ID );
            BaseNode person2Node = CreatePersonNameNode( rel.Person2ID );
            // The title is a TNode that combines both partner nodes rather than a plain string, so
            // it is composed when the node renders.
            return new ONode( new TNode( "RTU", person1Node, person2Node ), Shared.Commands.CommandOwner.DbRelationship, rel.ID );
        }

        protected ONode CreateOwnerNode( IDbMasterSource source )
        {
            return new ONode( GetTitle( source ), Shared.Commands.CommandOwner.DbMasterSource, source.ID );
        }

        protected ONode CreateOwnerNode( IDbSource citation )
        {
            // Throwing here, rather than returning null, abandons the whole description, because
            // the public GetDescriptionFor methods catch this exception and return null. This also
            // covers citation links and any note whose owner resolves to a citation.
            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior( CommandDescriptionBehavior.IgnoreOwnedByCitation ) )
            {
                throw new CanceledByBehaviorException();
            }

            return new ONode( GetTitle( citation ), Shared.Commands.CommandOwner.DbCitation, citation.ID );
        }

        protected ONode CreateOwnerNode( IDbMediaFile media )
        {
            return new ONode( GetTitle( media), Shared.Commands.CommandOwner.DbMediaFile, media.ID );
        }

        protected ONode CreateOwnerNode( IDbNote note )
        {
            // A note with no linked object, or one linked to another note, gets an Invalid owner
            // with the literal "NT" and the note's own ID, which also stops recursion through
            // note-to-note links. Any other linked object goes through the IDbDataObject
            // dispatcher.
            if (note.LinkedDataObject == null || note.LinkedDataObject is IDbNote)
            {
                return new ONode( "NT", Shared.Commands.CommandOwner.Invalid, note.ID );
            }

            return CreateOwnerNode( note.LinkedDataObject );
        }

        protected ONode CreateOwnerNode(IDbTask task)
        {
            return new ONode( GetTitle( task ), Shared.Commands.CommandOwner.DbTask, task.ID );
        }

        protected ONode CreateOwnerNode( IDbChildRelationship child )
        {
            // Owner priority: with both parents present, the relationship itself is the owner.
            // With one parent in either slot, that parent is the owner; with no parent, the child
            // person is. If none of these IDs is positive, it asserts in debug builds and returns
            // null. The Relationship must not be null.
            IDbRelationship adoption = child.Relationship;
            if (adoption.Person1ID > 0 && adoption.Person2ID > 0)
            {
                return CreateOwnerNode( adoption );
            }
            else if (adoption.Person1ID > 0)
            {
                return CreateOwnerNode( this.NextDB.DbPersonManager.Get( adoption.Person1ID ) );
            }
            else if (adoption.Person2ID > 0)
            {
                return CreateOwnerNode( this.NextDB.DbPersonManager.Get( adoption.Person2ID ) );
            }
            else if (child.PersonId > 0)
            {
                return CreateOwnerNode( this.NextDB.DbPersonManager.Get( child.PersonId ) );
            }

            Debug.Assert( false, "CreateOwnerNode(IDbChildRelationship child): invalid data" );
            return null;
        }

        protected ONode CreateOwnerNode( IDbSourceLink sourceLink )
        {
            IDbSource citation = this.NextDB.DbCitationManager.Get( sourceLink.SourceID );
            return CreateOwnerNode( citation );
        }

        protected ONode CreateOwnerNode( IDbRepository repository )
        {
            return new ONode( GetTitle( repository ), Shared.Commands.CommandOwner.DbRepository, repository.ID );
        }

        protected ONode CreateOwnerNode( IDbDataObject dbo )
        {
            // Type patterns are tested from top to bottom, so an object that implements more than
            // one listed interface resolves to the first matching case; unlisted types and null
            // yield null.
            switch (dbo)
            {
                case IDbPerson person:
                    return CreateOwnerNode( person );

                case IDbFact fact:
                    return CreateOwnerNode( fact );

                case IDbPlace place:
                    return CreateOwnerNode( place );

                case IDbRelationship relationship:
                    return CreateOwnerNode( relationship );

                case IDbMasterSource source:
                    return CreateOwnerNode( source );

                case IDbSource citation:
                    return CreateOwnerNode( citation );

                case IDbMediaFile media:
                    return CreateOwnerNode( media );

                case IDbNote note:
                    return CreateOwnerNode( note );

                case IDbTask task:
                    return CreateOwnerNode( task );

                case IDbChildRelationship child:
                    return CreateOwnerNode( child );

                case IDbSourceLink sourceLink:
                    return CreateOwnerNode( sourceLink );

                case IDbRepository repository:
                    return CreateOwnerNode( repository );

                default:
                    return null;
            }
        }
    } 
}
