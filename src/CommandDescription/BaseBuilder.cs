/*
 * Builds the title and description text recorded in the command history when a database object is
 * added, deleted or edited. Each public entry point returns null unless the object is a T and the
 * global settings allow descriptions. It then asks the overridable Internal hook for title and
 * description nodes, filters the description and renders both as strings. The protected helpers
 * give subclasses titles and owner nodes for persons, facts, places, relationships, sources,
 * media, notes, tasks and repositories. They fall back to defaults from
 * DefaultCommandOwnerTitleScope when an object has no usable name. A CanceledByBehaviorException
 * thrown while building cancels the whole description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

using SourceCitation = TaldaTor.Shared.Data.SourceCitation;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Base for builders that each handle one kind of IDbDataObject, named by T.
    /// </summary>
    abstract class BaseBuilder<T> : IFtmHistoryCommandDescBuilder where T : IDbDataObject
    {
        /// <summary>
        /// Database used to look up linked persons, relationships, places, citations and master
        /// sources by id.
        /// </summary>
        protected IFtmDatabaseNext NextDB { get; }

        protected BaseBuilder(IFtmDatabaseNext nextDb)
        {
            NextDB = nextDb;
        }

        public IFtmHistoryCommandDesc GetDescriptionForAdd(
            IDbDataObject obj,
            object[] newData,
            IDictionary<string, object> newDataDictionary)
        {
            // Objects of any other type get no description, so a builder can be asked about any
            // object.
            if (!(obj is T)) return null;

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior(CommandDescriptionBehavior.IgnoreAllCommands)) return null;

            try
            {
                BaseNode titleNode, descNode;
                // Only the new values are passed; the old side of NewOldData is null for an add.
                GetDescriptionForAddInternal((T)obj, new NewOldData( null, newDataDictionary), out titleNode, out descNode);

                descNode = CommandDescriptionFilter.DoFilterCommandDescription(descNode);

                // Either node may be null, and the matching string passed to Create is then null
                // too.
                return FtmHistoryCommandDesc.Create(titleNode?.ToString(), descNode?.ToString());
            }
            catch (CanceledByBehaviorException)
            {
                return null;
            }
        }

        /// <summary>
        /// Override to produce the add description; this default yields no title and no
        /// description.
        /// </summary>
        protected virtual void GetDescriptionForAddInternal(
            T obj,
            NewOldData data,
            out BaseNode titleNode,
            out BaseNode descNode)
        {
            titleNode = null;
            descNode = null;
        }

        public IFtmHistoryCommandDesc GetDescriptionForDelete(
            IDbDataObject obj,
            object[] oldData,
            IDictionary<string, object> oldDataDictionary)
        {
            if (!(obj is T)) return null;

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior(CommandDescriptionBehavior.IgnoreAllCommands)) return null;

            try
            {
                BaseNode titleNode, descNode;
                // Only the old values are passed, because the object is being deleted.
                GetDescriptionForDeleteInternal((T)obj, new NewOldData(oldDataDictionary, null), out titleNode, out descNode);

                descNode = CommandDescriptionFilter.DoFilterCommandDescription(descNode);

                return FtmHistoryCommandDesc.Create(titleNode?.ToString(), descNode?.ToString());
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

        protected virtual void GetDescriptionForDeleteInternal(
            T obj,
            NewOldData data,
            out BaseNode titleNode,
            out BaseNode descNode)
        {
            titleNode = null;
            descNode = null;
        }

        public virtual IFtmHistoryCommandDesc GetDescriptionForEdit(
            IDbDataObject obj,
            object[] oldData,
            object[] newData,
            IDictionary<string, object> oldDataDictionary,
            IDictionary<string, object> newDataDictionary)
        {
            if (!(obj is T)) return null;

            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior(CommandDescriptionBehavior.IgnoreAllCommands)) return null;

            try
            {
                // The description node is created here and filled in by the hook, so an override
                // adds entries to it rather than replacing it.
                var variantDescNode = new VariantNode();
                BaseNode titleNode;
                GetDescriptionForEditInternal((T)obj, new NewOldData(oldDataDictionary, newDataDictionary),
                    out titleNode, variantDescNode);

                variantDescNode = CommandDescriptionFilter.DoFilterCommandDescription(variantDescNode);

                // A variant left empty after filtering gives a null description while the title is
                // still kept.
                return FtmHistoryCommandDesc.Create(titleNode?.ToString(), variantDescNode.IsEmpty ? null : variantDescNode.ToString());
            }
            catch (CanceledByBehaviorException)
            {
                return null;
            }
        }

        protected virtual void GetDescriptionForEditInternal(
            T obj,
            NewOldData data,
            out BaseNode titleNode,
            VariantNode descNode)
        {
            titleNode = null;
        }

        /// <summary>
        /// Static inside a generic class, so each closed BaseBuilder&lt;T&gt; type has its own
        /// authority, created on first use.
        /// </summary>
        static readonly Lazy<NameAuthority> _personNameAuthority = new Lazy<NameAuthority>();
        protected string ParsePersonName(string name)
        {
            try
            {
                // The name is normalized by parsing it and rendering it again; text that fails to
                // parse is returned unchanged.
                return _personNameAuthority.Value.ParseName(name).ToString();
            }
            catch (NameParseException)
            {
                return name;
            }
        }

        /// <summary>
        /// When the person or its name is missing, the scope's default person title is used only if
        /// tryGetDefaultFromScope is true. Otherwise the decoded empty name is returned.
        /// </summary>
        protected string ParsePersonName(IDbPerson person, bool tryGetDefaultFromScope)
        {
            var personName = person?.Name;
            if (string.IsNullOrEmpty(person?.Name))
                if (!tryGetDefaultFromScope || !DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Person, out personName))
                    return PersonName.Decode(String.Empty).ToString();

            return ParsePersonName(personName);
        }

        /// <summary>
        /// Ids of zero or below give the fixed TNode("RUS") instead of a database lookup.
        /// </summary>
        BaseNode CreateRelationshipPersonNameNode(int personId)
        {
            // A positive id is looked up and ParsePersonName is called without scope defaults. A
            // missing person therefore gives the decoded empty name.
            if (personId > 0)
            {
                IDbPerson person = NextDB.DbPersonManager.Get(personId);
                return new UNode(ParsePersonName(person, false));
            }

            return new TNode("RUS");
        }

        /// <summary>
        /// Same placeholder rule as the id overload, applied to an empty or null name string.
        /// </summary>
        BaseNode CreateRelationshipPersonNameNode(string personName)
        {
            if (string.IsNullOrEmpty(personName))
            {
                return new TNode("RUS");
            }

            return new UNode(ParsePersonName(personName));
        }

        protected BaseNode CreateRelationshipNameNode(IDbRelationship rel)
        {
            // A null relationship gives id 0 for both sides, so both nodes become the placeholder.
            BaseNode primaryPersonNameNode = CreateRelationshipPersonNameNode(rel?.Person1ID ?? 0);
            BaseNode secondaryPersonNameNode = CreateRelationshipPersonNameNode(rel?.Person2ID ?? 0);

            return CreateRelationshipNameNode(primaryPersonNameNode, secondaryPersonNameNode);
        }

        BaseNode CreateRelationshipNameNode(string primaryPersonName, string secondaryPersonName)
        {
            BaseNode primaryPersonNameNode = CreateRelationshipPersonNameNode(primaryPersonName);
            BaseNode secondaryPersonNameNode = CreateRelationshipPersonNameNode(secondaryPersonName);

            return CreateRelationshipNameNode(primaryPersonNameNode, secondaryPersonNameNode);
        }

        /// <summary>
        /// Joins two name nodes in the order given into TNode("RTU"); callers decide which person
        /// comes first.
        /// </summary>
        protected BaseNode CreateRelationshipNameNode(BaseNode personNode1, BaseNode personNode2)
        {
            return new TNode("RTU", personNode1, personNode2);
        }

        protected string GetTitle(IDbPerson person)
        {
            // Scope defaults are allowed here, unlike in the relationship name nodes.
            return ParsePersonName(person, true);
        }

        protected string GetTitle(IDbDynamicFilter dynamicFilter)
        {
            // Throws if dynamicFilter is null, because it has no null check.
            return dynamicFilter.Name;
        }

        protected string GetTitle(IDbMasterSource ms)
        {
            string title = ms?.Title;
            if (string.IsNullOrEmpty(title))
            {
                // If the scope has no default either, TryGetTitle sets the title to its own output
                // value.
                DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.FactMasterSource, out title);
            }

            return title;
        }

        protected string GetTitle(IDbSource citation)
        {
            // Converts the database citation into CitationData so that both overloads share one
            // formatting path.
            return GetTitle(DbCitationManager.InitializeCitationDataWithDbSource(new CitationData(), citation));
        }
        protected string GetTitle(CitationData citationData)
        {
            var citation = new SourceCitation(citationData);

            // The master source is attached only for a positive id that is still found in the
            // database. Otherwise the citation is formatted without it.
            if (citationData.MasterSourceID > 0)
            {
                var master = NextDB.DbMasterSourceManager.Get(citationData.MasterSourceID);
                if (master != null)
                {
                    var msData = new MasterSourceData();
                    DbMasterSourceManager.InitializeMasterSourceDataWithDbMasterSource(msData, master);
                    citation.Master = new TaldaTor.Shared.Data.Source(msData);
                }
            }

            var title = citation.ToString();
            // The scope default replaces the formatted text when the text is empty, when it is
            // recognised as an unknown citation, or when the scope forces the default. If no
            // default exists, the formatted text is kept.
            if (string.IsNullOrEmpty(title) ||
                TaldaTor.Shared.Data.CitationFormatInfo.IsUnknownCitation(title) ||
                DefaultCommandOwnerTitleScope.ForceUseDefaultTitle(CommandOwner.CitationInfo))
            {
                if (DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.CitationInfo, out string t))
                {
                    title = t;
                }
            }

            return title;
        }

        protected string GetTitle(IDbMediaFile media)
        {
            if (media == null) return null;

            // The caption wins; without one, only the file name part of the path is used, e.g. a
            // FileName ending in "dir/img.jpg" gives "img.jpg".
            string title = string.IsNullOrEmpty(media.Caption) ? Path.GetFileName(media.FileName) : media.Caption;
            if (string.IsNullOrEmpty(title))
            {
                DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.MediaAttachment, out title);
            }
            return title;
        }

        protected string GetTitle(IDbTask task)
        {
            return task?.Text;
        }

        protected string GetTitle(IDbPlace place)
        {
            // A null place short-circuits the whole chain to null.
            return place?.Name.DecodePlaceName()?.ToString();
        }

        protected string GetTitle(IDbRepository repo)
        {
            string title = repo?.Name;
            if (string.IsNullOrEmpty(title))
            {
                DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Repository, out title);
            }

            return title;
        }

        protected ONode CreateOwnerNode(IDbPerson person, string forcedTitle)
        {
            // The forced title is used as given, and person is dereferenced without a null check.
            return new ONode(forcedTitle, CommandOwner.Person, person.ID);
        }

        protected ONode CreateOwnerNode(IDbPerson person)
        {
            return new ONode(GetTitle(person), CommandOwner.Person, person?.ID ?? 0);
        }

        protected ONode CreateOwnerNode(IDbFact fact, int linkId = 0)
        {
            // Only the class bits of the fact type choose the owner kind.
            FactTypeInfo classifier = fact.FactType.FactClass & FactTypeInfo.ClassMask;
            // A caller-supplied non-zero linkId overrides the fact's own LinkId, e.g. linkId 7
            // looks up record 7 instead of fact.LinkId.
            if (linkId == 0) linkId = fact.LinkId;

            switch (classifier)
            {
                case FactTypeInfo.PersonFact:
                    return CreateOwnerNode(NextDB.DbPersonManager.Get(linkId));

                case FactTypeInfo.SpouseFact:
                    return CreateOwnerNode(NextDB.DbRelationshipManager.Get(linkId));

                case FactTypeInfo.PlaceFact:
                    return CreateOwnerNode(NextDB.DbPlaceManager.Get(linkId));

                // Fact classes other than person, spouse and place have no owner.
                default:
                    return null;
            }
        }

        protected ONode CreateOwnerNode(IDbPlace place)
        {
            return new ONode(GetTitle(place), CommandOwner.Place, place.ID);
        }

        /// <summary>
        /// Tried in order: the filter's root person, then the scope's default person with id 0,
        /// then a DynamicFilter owner titled by the scope default or the filter's name.
        /// </summary>
        protected ONode CreateOwnerNode(IDbDynamicFilter dynamicFilter)
        {
            IDbPerson person = NextDB.DbPersonManager.Get(dynamicFilter.RootPersonID);
            if (person != null)
                return CreateOwnerNode(person);

            if (DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Person, out string title))
                return new ONode(ParsePersonName(title), CommandOwner.Person, 0);

            if (!DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.DynamicFilter, out title))
                title = GetTitle(dynamicFilter);

            return new ONode(title, CommandOwner.DynamicFilter, dynamicFilter.ID);
        }

        protected ONode CreateOwnerNode(IDbRelationship rel)
        {
            // The owner title is a composite node of both partners' names rather than a string.
            return new ONode(CreateRelationshipNameNode(rel), CommandOwner.Relationship, rel?.ID ?? 0);
        }

        protected ONode CreateOwnerNode(IDbMasterSource source)
        {
            return new ONode(GetTitle(source), CommandOwner.FactMasterSource, source.ID);
        }

        protected ONode CreateOwnerNode(IDbSource citation)
        {
            // Citation-owned commands can be suppressed entirely. The exception unwinds to the
            // public entry points, which return null.
            if (CommandDescriptionSettings.CheckCommandDescriptionBehavior(CommandDescriptionBehavior.IgnoreOwnedByCitation)) throw new CanceledByBehaviorException();

            return new ONode(GetTitle(citation), CommandOwner.CitationInfo, citation.ID);
        }

        protected ONode CreateOwnerNode(IDbMediaFile media)
        {
            return new ONode(GetTitle(media), CommandOwner.MediaAttachment, media.ID);
        }

        protected ONode CreateOwnerNode(IDbNote note)
        {
            // A note with no linked object, or linked to another note, gets the fixed "NT" owner
            // with CommandOwner.None. Any other linked object is dispatched by its runtime type.
            if (note.LinkedDataObject == null || note.LinkedDataObject is IDbNote)
                return new ONode("NT", CommandOwner.None, note.ID);

            return CreateOwnerNode(note.LinkedDataObject);
        }

        protected ONode CreateOwnerNode(IDbTask task)
        {
            return new ONode(GetTitle(task), CommandOwner.Task, task.ID);
        }

        protected ONode CreateOwnerNode(IDbChildRelationship child)
        {
            IDbRelationship rel = child.Relationship;
            // A relationship with both partners set owns the command. Otherwise the scope's
            // default person, then whichever parent exists, then the child person is used, and
            // null is returned if none of them applies.
            if (rel.Person1ID > 0 && rel.Person2ID > 0)
                return CreateOwnerNode(rel);

            if (DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Person, out string personTitle))
                return new ONode(ParsePersonName(personTitle), CommandOwner.Person, 0);

            if (rel.Person1ID > 0)
                return CreateOwnerNode(NextDB.DbPersonManager.Get(rel.Person1ID));

            if (rel.Person2ID > 0)
                return CreateOwnerNode(NextDB.DbPersonManager.Get(rel.Person2ID));

            if (child.PersonId > 0)
                return CreateOwnerNode(NextDB.DbPersonManager.Get(child.PersonId));

            return null;
        }

        /// <summary>
        /// Uses a CRTU title node with the child's name before the parent's only when all three
        /// arguments are present. Otherwise it falls back to the child alone, then the parent
        /// alone.
        /// </summary>
        protected ONode CreateOwnerNode(IDbPerson child, IDbPerson parent, IDbChildRelationship rel)
        {
            if (child != null && parent != null && rel != null)
            {
                BaseNode pn1 = new UNode(ParsePersonName(child, false));
                BaseNode pn2 = new UNode(ParsePersonName(parent, false));
                BaseNode title = new TNode("CRTU", pn1, pn2);
                return new ONode(title, CommandOwner.ChildRelatiohship, rel.ID);
            }

            if (child != null)
                return CreateOwnerNode(child);

            if (parent != null)
                return CreateOwnerNode(parent);

            return null;
        }

        protected enum RelationshipPersonReference
        {
            Person1,
            Person2
        }
        /// <summary>
        /// Picks which partner of the child's relationship is the parent. Unlike the three-argument
        /// overload, the parent node comes first and the child second. Missing ids become the
        /// placeholder node.
        /// </summary>
        protected ONode CreateOwnerNode(IDbChildRelationship child, RelationshipPersonReference referencedParent)
        {
            int parentId = 0;
            switch (referencedParent)
            {
                case RelationshipPersonReference.Person1:
                    parentId = child.Relationship.Person1ID;
                    break;

                case RelationshipPersonReference.Person2:
                    parentId = child.Relationship.Person2ID;
                    break;

                // Only reachable with a value cast outside the two defined members.
                default: throw new ArgumentOutOfRangeException(nameof(referencedParent));
            }

            BaseNode parentNode = CreateRelationshipPersonNameNode(parentId);
            BaseNode childNode = CreateRelationshipPersonNameNode(child.PersonId);

            BaseNode relChildNode = CreateRelationshipNameNode(parentNode, childNode);
            return new ONode(relChildNode, CommandOwner.ChildRelatiohship, child.ID);
        }

        protected ONode CreateOwnerNode(IDbSourceLink sourceLink)
        {
            // Scope defaults take priority, first a person and then a relationship pair, both with
            // id 0. Only then is the linked citation used, which can still throw
            // CanceledByBehaviorException.
            if (DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Person, out string defaultPerson))
                return new ONode(ParsePersonName(defaultPerson), CommandOwner.Person, 0);

            if (DefaultCommandOwnerTitleScope.TryGetTitle(CommandOwner.Relationship, out string primary, out string secondary))
                return new ONode(CreateRelationshipNameNode(primary, secondary), CommandOwner.Relationship, 0);

            IDbSource citation = NextDB.DbCitationManager.Get(sourceLink.SourceID);
            return CreateOwnerNode(citation);
        }

        protected ONode CreateOwnerNode(IDbRepository repository)
        {
            return new ONode(GetTitle(repository), CommandOwner.Repository, repository.ID);
        }

        /// <summary>
        /// Dispatches on the runtime interface type, and the first match in this order wins for
        /// objects implementing several. Unlisted types give null.
        /// </summary>
        protected ONode CreateOwnerNode(IDbDataObject dbo)
        {
            if (dbo is IDbPerson person)
                return CreateOwnerNode(person);

            if (dbo is IDbFact fact)
                return CreateOwnerNode(fact);

            if (dbo is IDbPlace place)
                return CreateOwnerNode(place);

            if (dbo is IDbRelationship rel)
                return CreateOwnerNode(rel);

            if (dbo is IDbMasterSource ms)
                return CreateOwnerNode(ms);

            if (dbo is IDbSource citation)
                return CreateOwnerNode(citation);

            if (dbo is IDbMediaFile media)
                return CreateOwnerNode(media);

            if (dbo is IDbNote note)
                return CreateOwnerNode(note);

            if (dbo is IDbTask task)
                return CreateOwnerNode(task);

            if (dbo is IDbChildRelationship childRelationship)
                return CreateOwnerNode(childRelationship);

            if (dbo is IDbSourceLink sourceLink)
                return CreateOwnerNode(sourceLink);

            if (dbo is IDbRepository repository)
                return CreateOwnerNode(repository);

            return null;
        }
    }
}
