/*
 * Wraps one person database record as a family-tree person and exposes its name, sex, vital facts,
 * relationships, parents, children, media, notes, tasks, web links, citations, contact facts and
 * sticky notes through many interfaces. Fact objects are built from database facts on demand and
 * kept in a fact cache shared with the provider's fact manager, keyed by "Fact:" plus the fact ID.
 * The fact-saved handler and Dispose evict entries from that cache so old wrappers are not handed
 * out again. The fact, note, task, web-link, media and citation managers are created on first
 * access, and the fact manager is given this class's private delegates so its create, delete,
 * list, get, attach, detach and preferred-fact operations act on this record. Most mutators first
 * ask the provider for a read-only check and return null, false or nothing when it reports
 * read-only.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using FTM.Bridge;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Sort;
using FTM.Data.NextDB.Utils;
using FTM.Data.Sort;
using FTM.Shared;
using FTM.Shared.Commands;
using FTM.Shared.Model;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

#endregion

namespace FTM.Data
{
    /// <summary>
    ///     Family tree representation of a person.
    /// </summary>
    public class FtmPerson : BaseManaged23<IDbPerson>, IPerson, IIdentifiable<PersonID>, IFactContainer, IEquatable<IPerson>, IFormattableEx, IFormattable,
                             IIntegralIdentifiable<int>, IPerson2, INoteContainer, IMediaContainer, ICitationContainer, ITaskContainer, IPersonName, IText,
                             ICloneable, IWebLinkContainer, IFamilySearchPerson, IFindmypastPerson, IStickyNoteContainer
    {
        /// <summary>
        /// Created on first use of the Facts property, so it stays null until facts are touched;
        /// Dispose relies on that null to skip fact cache cleanup.
        /// </summary>
        private FtmFactManager _facts;
        private NoteManager _notes;
        private WebLinkManager _webLinks;
        private MediaManager _media;
        private TaskManager _tasks;
        /// <summary>
        /// Source of every database manager, the relationship, place, fact-type and media managers,
        /// and the read-only check used by the mutators in this class.
        /// </summary>
        private IManagersProvider _managersProvider;

        /// <summary>
        /// Built on first use of Value, so its constructor reads the media manager, ID, preferred
        /// media ID and crop only at that moment. PublicationOnly lets concurrent first callers
        /// each build a processor, but only one instance is kept. Later calls pass the current crop
        /// and media ID to GetCroppedPhoto explicitly.
        /// </summary>
        private readonly Lazy<ProfilePhotoProcessor> _profilePhotoProcessor;

        /// <summary>
        /// The same cache instance as the provider fact manager's FactCache, assigned in the
        /// constructor, so wrappers cached here are visible to that manager and to other code using
        /// its cache.
        /// </summary>
        private MyCache<IFact> _factCache;

        /// <summary>
        /// Prefix for fact cache keys: fact ID 42 becomes the key "Fact:42".
        /// </summary>
        private const string _factString = "Fact:";
        /// <summary>
        /// External-source code passed to the person external-ID manager when the Findmypast ID is
        /// read or written.
        /// </summary>
        private const int FindmypastExternalSource = ExternalDataProvider.Findmypast;
        private FtmCitationManager<IDbPerson> _citations;
        /// <summary>
        /// Formatter used by every ToString overload; it can be replaced through
        /// IFormattableEx.Formatter, and its cache is flushed whenever name-related facts or the
        /// record change.
        /// </summary>
        private FormatInfo _formatter = PersonFormatInfo.Default;

        #region Construction

        /// <summary>
        ///     Instance constructor.
        /// </summary>
        public FtmPerson(IManagersProvider managersProvider, IDbPerson dbPerson) : base(dbPerson)
        {
            // The cast throws InvalidCastException if the provider's fact manager is not an
            // FtmFactManager, so construction needs that concrete manager.
            _factCache = ((FtmFactManager) managersProvider.FactManager).FactCache;
            _managersProvider = managersProvider;
            // The processor reads the Media property, which in turn creates the media manager on
            // first use.
            _profilePhotoProcessor =
                new Lazy<ProfilePhotoProcessor>(() => new ProfilePhotoProcessor(Media, (PersonID) ID, (MediaID) Record.PreferredMediaFileId, PreferredMediaFileCrop),
                    LazyThreadSafetyMode.PublicationOnly);
        }

        /// <summary>
        /// On disposal, each fact currently held by the fact manager is evicted from the shared
        /// cache and disposed, and then the other child managers that exist are disposed before the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(_facts != null)
                {
                    // If the fact manager has already been disposed, GetAll can throw
                    // ObjectDisposedException; it is swallowed so the note, task, media and
                    // web-link managers are still disposed.
                    try
                    {
                        var facts = _facts.GetAll();

                        foreach(var fact in facts)
                        {
                            // The entry is removed before the fact is disposed, so the shared
                            // cache cannot hand out a wrapper that has already been disposed.
                            _factCache.Remove(GetFactCacheKey((int) fact.ID));
                            (fact as IDisposable)?.Dispose();
                        }
                    }
                    catch(ObjectDisposedException)
                    { 
                    }
                }

                // Each manager may never have been created, which is why null-conditional calls
                // are used.
                _notes?.Dispose();
                _tasks?.Dispose();
                _media?.Dispose();
                _webLinks?.Dispose();

            }

            // The base class is disposed last, after the child objects that still refer to the
            // record have been released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles a saved fact. It evicts the cached wrapper when the fact changes in a way that
        /// affects this person or is deleted, and it flushes the formatter cache when a preferred
        /// also-known-as or nickname fact changes and the current formatter shows it.
        /// </summary>
        internal void DB_FactSaved(object sender, DataEventArgs e)
        {
            var fact = e.Data as IDbFact;
            // Both value sets present means an update; only old values present means a deletion.
            if(e.NewValues != null && e.OldValues != null)
            {
                // An update evicts the wrapper when the value at index 1 of the new values no
                // longer equals this person's ID, or when the value at index 3 differs between old
                // and new values; other updates keep the cached wrapper.
                if((int) e.NewValues[1] != Record.ID || (int) e.OldValues[3] != (int) e.NewValues[3])
                {
                    _factCache.Remove(GetFactCacheKey(e.Data.ID));
                }
            }
            else if(e.NewValues == null && e.OldValues != null)
            {
                // A deletion always evicts, so the removed fact's wrapper is never reused.
                _factCache.Remove(GetFactCacheKey(e.Data.ID));
            }
            // A preferred also-known-as fact flushes a PersonFormatInfo only when it has the
            // IncludePreferredAKA option, but always flushes a PersonAKAFormatInfo.
            if(fact.FactTypeId == (int) FactTypeID.AlsoKnownAs && fact.IsPreferred)
            {
                if(_formatter is PersonFormatInfo)
                {
                    if(((PersonFormatInfo) _formatter).Options.HasFlag(PersonFormatInfo.FormatOptions.IncludePreferredAKA))
                    {
                        _formatter.FlushCache();
                    }
                }
                else if(_formatter is PersonAKAFormatInfo)
                {
                    _formatter.FlushCache();
                }
            }
            else if(fact.FactTypeId == (int) FactTypeID.Nickname && fact.IsPreferred && _formatter is PersonFormatInfo &&
                    ((PersonFormatInfo) _formatter).Options.HasFlag(PersonFormatInfo.FormatOptions.YearRangeIncludeLifetime))
            {
                _formatter.FlushCache();
            }
        }

        /// <summary>
        /// Binds a note manager to this person and to the database note manager; the Notes getter
        /// calls it the first time notes are requested.
        /// </summary>
        private void InitializeNotes(IDbPerson dbObj)
        {
            _notes = new FtmNoteManager<IDbPerson>(this, _managersProvider.NextDB.DbNoteManager, _managersProvider);
        }

        /// <summary>
        /// Builds the fact manager with the same set of delegates that the Facts property uses, so
        /// both paths route fact operations through this class.
        /// </summary>
        private void InitializeFacts()
        {
            _facts = new MyFactManager(this, _managersProvider.NextDB.DbFactManager, _managersProvider, _FactCreate, _FactDelete, _FactList, _FactGet, _FactAttach,
                                       _FactDetach, _FactGetPreferred, _FactSetPreferred, _GetCount);
        }

        /// <summary>
        /// The person ID is the record's integer ID cast to PersonID; equality and hashing depend
        /// on this value.
        /// </summary>
        PersonID IIdentifiable<PersonID>.ID => (PersonID)Record.ID;

        /// <summary>
        /// The PID is taken from the record's Guid column, not from its integer ID.
        /// </summary>
        PersonID IPerson.PID => (PersonID) Record.Guid;

        PersonID IPerson.ExternalID { get; set; }

        /// <summary>
        /// Reading returns the current name fact, or an empty PersonName when none exists. Writing
        /// either makes a different NameFact preferred or copies a plain PersonName's text into the
        /// current preferred name fact.
        /// </summary>
        public IPersonName Name
        {
            get => GetName();
            set
            {
                // In read-only mode the assignment is ignored silently.
                if(_managersProvider.CheckReadOnly())
                {
                    return;
                }

                // A value that is a person with another ID is ignored, so one person's name cannot
                // be assigned from another person object.
                if(value is IPerson && ((IPerson) value).ID != (PersonID) Record.ID)
                {
                    return;
                }

                // A NameFact whose record is not the current name fact becomes the preferred name.
                // The same name fact, or any other IPersonName that is not a PersonName, leaves
                // the name unchanged.
                if(value is FtmPerson.NameFact fact && fact.Record.ID != Record.NameFactId)
                {
                    ((IFactContainer) this).Facts.SetPreferred(FactTypeID.Name, value as IFact);
                }
                else
                {
                    // A PersonName is copied as text into the existing preferred name fact; this
                    // throws if there is no preferred name fact.
                    if(value is PersonName)
                    {
                        ((IText) ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Name)).Text = value.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the record has no birth fact ID (zero or negative). Otherwise it
        /// returns whichever wrapper is cached under that fact's key, creating and caching a
        /// BirthFact on a miss.
        /// </summary>
        IFact IPerson.Birth
        {
            get
            {
                IFact result = null;

                if(Record.BirthFactId > 0)
                {
                    // The key is the same one _Inflate uses, so a wrapper cached first by the
                    // generic fact path is returned here too.
                    result = _factCache[GetFactCacheKey(Record.BirthFactId)];

                    if(result == null)
                    {
                        result = new BirthFact(_managersProvider, Record);

                        _factCache.Add(GetFactCacheKey(Record.BirthFactId), result);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Same lookup as Birth, using the record's death fact ID and a DeathFact on a cache miss.
        /// </summary>
        IFact IPerson.Death
        {
            get
            {
                IFact result = null;

                if(Record.DeathFactId > 0)
                {
                    result = _factCache[GetFactCacheKey(Record.DeathFactId)];

                    if(result == null)
                    {
                        result = new DeathFact(_managersProvider, Record);

                        _factCache.Add(GetFactCacheKey(Record.DeathFactId), result);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Same lookup as Birth, using the record's marriage fact ID and a MarriageFact on a cache
        /// miss.
        /// </summary>
        IFact IPerson.Marriage
        {
            get
            {
                IFact result = null;

                if(Record.MarriageFactId > 0)
                {
                    result = _factCache[GetFactCacheKey(Record.MarriageFactId)];

                    if(result == null)
                    {
                        result = new MarriageFact(_managersProvider, Record);

                        _factCache.Add(GetFactCacheKey(Record.MarriageFactId), result);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Negation of the record's own living test, called with true.
        /// </summary>
        bool IPerson.IsDead => !Record.IsLiving(true);

        /// <summary>
        /// Reading translates the record's sex column. Writing goes through the preferred sex fact,
        /// so that fact's own setter can reorder relationship partners.
        /// </summary>
        Sex IPerson.Sex
        {
            get => Utils.TranslateSex(Record.Sex);
            set
            {
                if(_managersProvider.CheckReadOnly())
                {
                    return;
                }

                // Nothing is written when the translated current value already equals the new
                // value.
                if(Utils.TranslateSex(Record.Sex) != value)
                {
                    var record = Record;

                    if(record == null)
                    {
                        throw new NullReferenceException("Sex.record is null");
                    }

                    // The fact is looked up by the record's sex fact ID; if the person has none,
                    // the lookup returns null and the next check throws.
                    var fact = (IText) ((IFactContainer) this).Facts.Get((FactID) Record.SexFactId);

                    if(fact == null)
                    {
                        throw new NullReferenceException("Sex.fact is null");
                    }

                    // For an enum, the "D" format writes the integer value as decimal text, so the
                    // fact stores a number rather than a sex name.
                    fact.Text = value.ToString("D");
                }
            }
        }

        /// <summary>
        /// Formats the record's integer ID with the application's automatic person reference-number
        /// pattern.
        /// </summary>
        string IPerson.GetAutoReferenceNumber()
        {
            return string.Format(RINFormatInfo.AutoRINPersonFormat, Record.ID);
        }

        #endregion

        #region IPerson Impl

        /// <summary>
        /// Creates a relationship with this person. The role string picks the side: "W" puts this
        /// person as primary, "H" puts the other person as primary. Any other role falls back to
        /// this person's sex, then the other person's sex, and otherwise puts this person as
        /// primary. Example: role "E", this person of unknown sex, other person female, so this
        /// person becomes primary. The role is compared exactly and case-sensitively, and a null
        /// role throws.
        /// </summary>
        IRelationship IPerson.AddRelationship(string role, IPerson person)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            IPerson primary = null;
            IPerson secondary = null;

            if(role.Equals("W"))
            {
                primary = this;
                secondary = person;
            }
            else if(role.Equals("H"))
            {
                primary = person;
                secondary = this;
            }
            else if(((IPerson) this).Sex == Sex.Male)
            {
                primary = this;
                secondary = person;
            }
            else if(((IPerson) this).Sex == Sex.Female)
            {
                primary = person;
                secondary = this;
            }
            else if(person != null && person.Sex == Sex.Female)
            {
                primary = this;
                secondary = person;
            }
            else if(person != null && person.Sex == Sex.Male)
            {
                primary = person;
                secondary = this;
            }
            else
            {
                primary = this;
                secondary = person;
            }

            // The relationship manager builds and returns the relationship; this method adds
            // nothing else to it.
            return _managersProvider.RelationshipManager.Create(new RelationshipData
            {
                Primary   = primary,
                Secondary = secondary
            });
        }

        /// <summary>
        ///     Creates a relationship for two people.
        /// </summary>
        internal FtmRelationship AddRelationship(FtmRelationship relationship)
        {
            // Returns null in read-only mode without touching the preferred relationship.
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // Only the first relationship added while none is preferred becomes preferred; later
            // ones leave the existing choice alone.
            if(((IPerson) this).GetPreferredRelationship() == null)
            {
                ((IPerson) this).SetPreferredRelationship(relationship);
            }

            return relationship;
        }

        /// <summary>
        /// Returns quietly in read-only mode; otherwise it always throws NotSupportedException.
        /// </summary>
        void IPerson.RemoveRelationship(IRelationship relationship)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        ///     Removes a relationship.
        /// </summary>
        internal void RemoveRelationship(FtmRelationship relationship)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }
        }

        /// <summary>
        ///     Gets the preferred father for this person.
        /// </summary>
        IPerson IPerson.Father => ((IPerson) this).GetPreferredParents()?.Primary;

        /// <summary>
        ///     Gets the preferred mother for this person.
        /// </summary>
        IPerson IPerson.Mother => ((IPerson) this).GetPreferredParents()?.Secondary;

        // we expect the Read-Only Check to be pushed into down to the relationship and all subsequent modification calls happen at lower levels
        IPerson IPerson.Spouse
        {
            // Uses the preferred relationship or, if none, the first relationship in unsorted
            // order. It returns whichever side is not this person, or null if this person is on
            // neither side or there is no relationship.
            get
            {
                IPerson spouse = null;

                IRelationship relationship = ((IPerson) this).GetPreferredRelationship() ??
                                             ((IPerson) this).GetRelationships(false).FirstOrDefault();

                if(relationship != null)
                {
                    spouse = Equals(relationship.Primary) ? relationship.Secondary : Equals(relationship.Secondary) ? relationship.Primary : null;
                }

                return spouse;
            }
            // With no preferred relationship a new one is created; otherwise the partner side of
            // the preferred relationship is replaced.
            set
            {
                if(_managersProvider.CheckReadOnly())
                {
                    return;
                }

                var pref = ((IPerson) this).GetPreferredRelationship();

                // This should only be true for a spouse which is orphaned.
                if(pref == null)
                {
                    // Maps sex to a role for AddRelationship: male gives "W" (this person
                    // primary), female gives "H" (this person secondary). Unknown sex gives "E",
                    // which then places the other person by that person's sex.
                    string role = ((IPerson) this).Sex == Sex.Male
                                      ? "W"
                                      : ((IPerson) this).Sex == Sex.Female
                                          ? "H"
                                          : "E";

                    ((IPerson) this).AddRelationship(role, value);
                }
                else // update the preferred spouse
                {
                    // The side that is not this person is overwritten, so this person always keeps
                    // its place in the preferred relationship.
                    if(Equals(pref.Primary))
                    {
                        pref.Secondary = value;
                    }
                    else
                    {
                        pref.Primary = value;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each child-relationship row to a relationship object, skips rows the manager
        /// cannot resolve, and returns a read-only wrapper that callers cannot add to.
        /// </summary>
        IList<IRelationship> IPerson.GetParents()
        {
            var parents = new List<IRelationship>();

            foreach(var childRelationship in Record.ChildRelationships)
            {
                var parent = _managersProvider.RelationshipManager.Get((RelationshipID) childRelationship.RelationshipId);

                if(parent != null)
                {
                    parents.Add(parent);
                }
            }

            return parents.AsReadOnly();
        }

        /// <summary>
        /// Returns null when the record has no preferred child relationship; otherwise returns the
        /// relationship it points to.
        /// </summary>
        IRelationship IPerson.GetPreferredParents()
        {
            var dbChildRelationship = Record.PreferredChildRelationship;

            return dbChildRelationship == null ? null : _managersProvider.RelationshipManager.Get((RelationshipID) dbChildRelationship.RelationshipId);
        }

        /// <summary>
        /// Makes a parent relationship this person's preferred parents, clears the choice when
        /// given null, or links this person as a child when the relationship is not yet one of its
        /// parent links.
        /// </summary>
        void IPerson.SetPreferredParents(IRelationship parents)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }

            // Clearing when nothing is set, or setting the relationship that is already preferred,
            // returns without saving.
            if(parents == null && Record.PreferredChildRelationship == null)
            {
                return;
            }

            if(parents != null && Record.PreferredChildRelationship != null && parents.ID == (RelationshipID)Record.PreferredChildRelationship.RelationshipId)
            {
                return;
            }

            if(parents == null)
            {
                // Zero in the preferred child-relationship ID clears the choice; the record is
                // saved at once.
                Record.PreferredChildRelationshipId = 0;
                Record.Save();
            }
            else
            {
                // The preferred link must be one of this person's own child-relationship rows; the
                // first row that matches the relationship ID is stored and saved.
                foreach(var rel in Record.ChildRelationships)
                {
                    if((RelationshipID) rel.RelationshipId == parents.ID)
                    {
                        Record.PreferredChildRelationship = rel;
                        Record.Save();
                        return;
                    }
                }

                // An unknown relationship is accepted only while no preferred parents exist: the
                // person is added as a child of it. Otherwise ArgumentOutOfRangeException is
                // thrown.
                if(Record.PreferredChildRelationship == null)
                {
                    parents.AddChild(this);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(parents), "The specified parents are not associated with this person");
                }
            }
        }

        /// <summary>
        /// Without sort, returns the relationships ordered by spouse order. With sort, it starts
        /// from that list and, when the preferred relationship has no explicit spouse order on this
        /// person's side, reorders by marriage date with the preferred relationship moved to the
        /// front.
        /// </summary>
        IList<IRelationship> IPerson.GetRelationships(bool sort)
        {
            IPerson thisPerson = this;

            if(sort)
            {
                var pref = thisPerson.GetPreferredRelationship();
                // The unsorted branch always returns a List, so this cast gives that list itself
                // and sorting changes it in place.
                var relationships = thisPerson.GetRelationships(false) as List<IRelationship>;
                bool prefHasOrder = false;

                // With one relationship, or no preferred one, the spouse-order list is returned
                // unchanged.
                if(pref != null && relationships != null && relationships.Count > 1)
                {
                    if(pref.Primary != null && ((IEquatable<IPerson>)thisPerson).Equals(pref.Primary))
                    {
                        // A non-zero spouse order on this person's side of the preferred
                        // relationship means the order was set explicitly, so the date sort is
                        // skipped.
                        if(((FtmRelationship) pref).SpouseOrderForPrimary != 0)
                        {
                            prefHasOrder = true;
                        }
                    }
                    else if(pref.Secondary != null && ((IEquatable<IPerson>)thisPerson).Equals(pref.Secondary))
                    {
                        if(((FtmRelationship) pref).SpouseOrderForSecondary != 0)
                        {
                            prefHasOrder = true;
                        }
                    }

                    if(!prefHasOrder)
                    {
                        // Sorts by marriage date and then moves the preferred relationship to
                        // index 0. Example: relationships married in 1990 and 1980 with the 1990
                        // one preferred come back 1990 first, then 1980.
                        relationships.Sort(new RelationshipDateComparer(FactTypeID.Marriage));
                        var index = relationships.IndexOf(pref);

                        if(index != -1)
                        {
                            relationships.RemoveAt(index);
                            relationships.Insert(0, pref);
                        }
                    }
                }

                return relationships;
            }

            // The unsorted branch resolves every relationship row through the relationship
            // manager, in record order.
            var dbRelationships = Record.Relationships;
            var list = new List<IRelationship>(dbRelationships.Count);
            var preferredRelationsip = thisPerson.GetPreferredRelationship();

            foreach(var dbRel in dbRelationships)
            {
                var r = _managersProvider.RelationshipManager.Get((RelationshipID) dbRel.ID);

                list.Add(r);
            }

            // The sort key is picked from the preferred relationship: if this person is its
            // primary, SpouseOrderForPrimary is used, otherwise SpouseOrderForSecondary. Without a
            // preferred relationship the record order is kept.
            if(preferredRelationsip != null)
            {
                if(preferredRelationsip.Primary != null && preferredRelationsip.Primary.ID == (PersonID) Record.ID)
                {
                    // List.Sort is not stable, so relationships with equal spouse order values may
                    // come back in any relative order.
                    list.Sort((x,
                               y) => Comparer<int>.Default.Compare(((FtmRelationship) x).SpouseOrderForPrimary, ((FtmRelationship) y).SpouseOrderForPrimary));
                }
                else
                {
                    list.Sort((x,
                               y) => Comparer<int>.Default.Compare(((FtmRelationship) x).SpouseOrderForSecondary,
                                                                   ((FtmRelationship) y).SpouseOrderForSecondary));
                }
            }

            return list;
        }

        /// <summary>
        /// Public shortcut for the date-sorted, preferred-first relationship list.
        /// </summary>
        public IList<IRelationship> GetSortedRelationships()
        {
            return ((IPerson) this).GetRelationships(true);
        }

        /// <summary>
        /// Looks the relationship up in the database and returns it only if it is among this
        /// person's relationships; otherwise returns null.
        /// </summary>
        IRelationship IPerson.GetRelationship(RelationshipID id)
        {
            var dbrel = _managersProvider.NextDB.DbRelationshipManager.Get((int) id);

            return Record.Relationships.Contains(dbrel) ? _managersProvider.RelationshipManager.Get(id) : null;
        }

        /// <summary>
        /// A preferred relationship ID of zero or less means none is set, and null is returned.
        /// </summary>
        IRelationship IPerson.GetPreferredRelationship()
        {
            return Record.PreferredRelationshipId > 0 ? _managersProvider.RelationshipManager.Get((RelationshipID) Record.PreferredRelationshipId) : null;
        }

        /// <summary>
        /// A null argument stores RelationshipID.None. The record is saved only when the stored ID
        /// actually changes.
        /// </summary>
        void IPerson.SetPreferredRelationship(IRelationship relationship)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }

            var id = relationship == null ? RelationshipID.None : relationship.ID;

            if((RelationshipID) Record.PreferredRelationshipId != id)
            {
                Record.PreferredRelationshipId = (int) id;
                Record.Save();
            }
        }

        /// <summary>
        /// Delegates to the relationship; this person's own data is not used.
        /// </summary>
        IList<IChild> IPerson.GetChildren(IRelationship relationship)
        {
            return relationship.GetChildren(true);
        }

        /// <summary>
        /// Concatenates the children of every relationship in unsorted order; a child linked
        /// through two relationships appears twice.
        /// </summary>
        IList<IChild> IPerson.GetChildren()
        {
            var list = new List<IChild>();
            IPerson thisPerson = this;

            foreach(var relationship in thisPerson.GetRelationships(false))
            {
                var children =  relationship.GetChildren(true);

                list.AddRange(children);
            }

            return list;
        }

        /// <summary>
        /// Adds the child to the preferred relationship, first creating a one-sided relationship if
        /// there is none. A male or unknown-sex person becomes its primary, a female one its
        /// secondary.
        /// </summary>
        IChild IPerson.AddChild(IPerson child)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            var relationship = ((IPerson) this).GetPreferredRelationship();

            if(relationship == null)
            {
                var sex = ((IPerson) this).Sex;

                relationship = _managersProvider.RelationshipManager.Create(new RelationshipData
                {
                    Primary   = (sex == Sex.Male || sex == Sex.Unknown) ? this : null,
                    Secondary = sex == Sex.Female ? this : null
                });
            }

            // Read-only is checked again in the overload, so a relationship may already have been
            // created before that second check runs.
            return ((IPerson) this).AddChild(relationship, child);
        }

        /// <summary>
        /// Adds the child through the given relationship after the read-only check.
        /// </summary>
        IChild IPerson.AddChild(IRelationship relationship,
                                IPerson       child)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            return relationship.AddChild(child);
        }

        /// <summary>
        /// Returns the cropped profile photo only once its media object reports IsCreated;
        /// otherwise null.
        /// </summary>
        IMedia IPerson.Photo
        {
            get
            {
                // Getting the cropped media can save a new crop shape to the record (see
                // GetCroppedMediaInternal), so reading Photo may write.
                var photo = GetCroppedMediaInternal(PreferredMediaFileCrop?.CroppedFileHash);
                return photo?.IsCreated == true ? photo : null;
            }
            set
            {
                // Setting the photo stores the media and clears the crop first; the refresh then
                // asks the processor for a fresh crop, which is persisted if its hash differs.
                UpdateCroppedMedia(value, null);
                RefreshPersonPhoto();
            }
        }

        /// <summary>
        /// The crop shape of the preferred photo; the private setter saves the record immediately.
        /// </summary>
        public ICropShape PreferredMediaFileCrop
        {
            get => Record.PreferredMediaFileCrop;
            private set
            {
                Record.PreferredMediaFileCrop = value;
                Record.Save();
            }
        }

        /// <summary>
        /// True when the record has at least one media file, note, task or associated source link,
        /// checked in that order and stopping at the first non-empty one.
        /// </summary>
        bool IPerson.HasAttachments
        {
            get
            {
                var dbObj = Record;

                if(dbObj.MediaFiles.Count > 0)
                {
                    return true;
                }

                if(dbObj.Notes.Count > 0)
                {
                    return true;
                }

                if(dbObj.Tasks.Count > 0)
                {
                    return true;
                }

                if(dbObj.AssociatedSourceLinks.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Both filter methods delegate to the same record-level filter match.
        /// </summary>
        bool IPerson.FilterMatchVital(PersonFilterParameters filterParameters)
        {
            return Record.FilterMatch(filterParameters);
        }

        bool IPerson.FilterMatch(PersonFilterParameters filterParameters)
        {
            return Record.FilterMatch(filterParameters);
        }

        #endregion

        #region IPerson2 impl

        /// <summary>
        /// Returns false for a missing record; otherwise the record decides whether any places are
        /// attached.
        /// </summary>
        bool IPerson2.HasPlaces
        {
            get
            {
                var dbobj = Record;

                if(dbobj == null)
                {
                    return false;
                }

                return dbobj.HasPlaces();
            }
        }

        #endregion

        #region Fact handling

        /// <summary>
        /// Builds the shared cache key; every fact lookup and eviction in this class goes through
        /// it.
        /// </summary>
        private string GetFactCacheKey(int id)
        {
            return _factString + id;
        }

        /// <summary>
        /// Returns the cached wrapper for the database fact or builds one with the fact inflator
        /// and caches it. All generic fact paths go through here, so one wrapper per fact ID is
        /// reused while it stays cached.
        /// </summary>
        private IFact _Inflate(IDbFact dbfact)
        {
            var result = _factCache[GetFactCacheKey(dbfact.ID)];

            if(result == null)
            {
                result = FtmFactInflator.InflateDbFact(_managersProvider, dbfact, Record);

                _factCache.Add(GetFactCacheKey(dbfact.ID), result);
            }

            return result;
        }

        /// <summary>
        /// True when the given person's record has any death fact or any death-related fact,
        /// according to the database fact manager.
        /// </summary>
        private bool HasDeathRelatedFact(FtmPerson person)
        {
            return _managersProvider.NextDB.DbFactManager.HasAnyDeathFact(person.Record) ||
                   _managersProvider.NextDB.DbFactManager.HasDeathRelatedFact(person.Record);
        }

        /// <summary>
        /// A null person yields an empty sequence. Otherwise it filters spouse relationships with
        /// the given status from the relationship list, which is fully built before iteration, so
        /// changing a relationship's status while iterating does not change the list.
        /// </summary>
        private static IEnumerable<IRelationship> EnumerateSpousalRelationships(IPerson person,
                                                                                RelationshipStatus status)
        {
            return person?.GetRelationships(false).Where(r => r.Nature == RelationshipNature.Spouse && r.Status == status)
                   ?? Enumerable.Empty<IRelationship>();
        }

        /// <summary>
        /// Death itself counts, as does any type the database fact manager marks as death-related.
        /// </summary>
        private bool IsDeathFactType(FactTypeID factTypeID)
        {
            return factTypeID == FactTypeID.Death || _managersProvider.NextDB.DbFactManager.IsDeathRelatedFact((int) factTypeID);
        }

        /// <summary>
        /// Copies the record's facts, inflates each through the cache, and returns them sorted with
        /// FactTypeComparer.
        /// </summary>
        private IList<IFact> _FactList()
        {
            var list = new List<IDbFact>(Record.Facts);
            var facts = new List<IFact>(list.Count);

            foreach(var dbfact in list)
            {
                facts.Add(_Inflate(dbfact));
            }

            facts.Sort(new FactTypeComparer());

            return facts;
        }

        /// <summary>
        /// Returns the fact only if it belongs to this person: its link ID must equal this record's
        /// ID and its table ID must be the person table's. A fact of another person or of a
        /// relationship with the same link ID gives null.
        /// </summary>
        private IFact _FactGet(FactID id)
        {
            IFact fact = null;
            var dbfact = _managersProvider.NextDB.DbFactManager.Get((int) id);

            if(dbfact != null && ((IDbDataObject) Record).ID == dbfact.LinkId &&
               dbfact.TableId == NextDbUtil.GetTableID(DbPerson.Table.TableName))
            {
                fact = _Inflate(dbfact);
            }

            return fact;
        }

        /// <summary>
        /// Creates a person fact from the data, saves it, and returns the cached wrapper. A type
        /// without the LinkedPerson flag throws InvalidOperationException; a failed database create
        /// returns null.
        /// </summary>
        private IFact _FactCreate(FactData data)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            if((data.Type.Info & FactTypeInfo.LinkedPerson) == 0)
            {
                throw new InvalidOperationException("Invalid fact type for a person");
            }

            IDbFact dbfact = null;

            // Preferred facts go through the record's preferred-creation call with false as the
            // third argument; other facts are created normally.
            if(data.IsPreferred)
            {
                dbfact = Record.CreateFactPreferred((int) data.ID, (int) data.Type.ID, false);
            }
            else
            {
                dbfact = Record.CreateFact((int) data.ID, (int) data.Type.ID);
            }

            if(dbfact == null)
            {
                return null;
            }

            ((FtmFactManager) _managersProvider.FactManager).InitializeDbFactByFactData(dbfact, data);
            // The database fact is filled from the data before saving, so the saved row and the
            // wrapper built next carry the requested values.
            dbfact.Save();

            var result = _Inflate(dbfact);

            // When the new fact is a death-type fact and the setting is on, every spousal
            // relationship in MarriedNoDivorce status is changed to MarriedSinceDeath.
            if(IsDeathFactType(result.Type.ID) && FTM.Shared.Settings.Default.ChangeSpousalRelationshipStatus)
            {
                foreach(var relationship in EnumerateSpousalRelationships(this, RelationshipStatus.MarriedNoDivorce))
                {
                    relationship.Status = RelationshipStatus.MarriedSinceDeath;
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes a person fact and returns its data as it was before removal. Removing the last
        /// preferred name or sex fact throws. Also-known-as or nickname removal flushes the
        /// formatter, and removing a death-type fact can move spousal relationships back to
        /// MarriedNoDivorce.
        /// </summary>
        private FactData _FactDelete(IFact fact)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // The last-fact guard applies only when the fact is the preferred one of its type.
            if(fact.Equals(_facts.GetPreferred(fact.Type.ID)))
            {
                if(fact.Type.ID == FactTypeID.Name ||
                   // changing the underlying data structures to allow deletion of name gives rise to alot of problem. It is better not to allow
                   // deletion of name at all.
                   (fact.Type.ID == FactTypeID.Sex))
                {
                    // Check if this is the last preferred fact of this type
                    if(_facts.FindAll(fact.Type.ID).Count <= 1)
                    {
                        throw new InvalidOperationException(GlobalStrings.CannotRemoveLastRemainingFactOfThisType);
                    }
                }
            }

            // The data is filled from the database fact before removal, so the returned FactData
            // reflects the deleted fact.
            var data = new FactData();

            ((FtmFactManager) _managersProvider.FactManager).InitializeFactDataByDbFact(data, ((FtmFact) fact).Record);

            // The fact must be an FtmFact; any other IFact implementation makes the cast throw.
            _managersProvider.NextDB.DbFactManager.RemoveObject(((FtmFact) fact).Record);

            if(data.Type.ID == FactTypeID.AlsoKnownAs || data.Type.ID == FactTypeID.Nickname)
            {
                _formatter.FlushCache();
            }

            // Relationships are reverted only when the setting is on, the removed fact was
            // death-type, and this person has no death fact left.
            if(FTM.Shared.Settings.Default.ChangeSpousalRelationshipStatus && IsDeathFactType(data.Type.ID) && !HasDeathRelatedFact(this))
            {
                foreach(var relationship in EnumerateSpousalRelationships(this, RelationshipStatus.MarriedSinceDeath))
                {
                    // The spouse is the side whose ID is not this person's; a relationship goes
                    // back to MarriedNoDivorce only if that spouse has no death fact either.
                    var spouse = ((PersonID) ID == relationship.Secondary.ID ? relationship.Primary : relationship.Secondary) as FtmPerson;

                    if(spouse != null && !HasDeathRelatedFact(spouse))
                    {
                        relationship.Status = RelationshipStatus.MarriedNoDivorce;
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Links an existing FtmFact's database record to this person and returns the same wrapper.
        /// </summary>
        private IFact _FactAttach(IFact fact)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            Record.AddFact(((FtmFact) fact).Record);

            return fact;
        }

        /// <summary>
        /// Unlinks the fact's database record from this person and returns the same wrapper.
        /// </summary>
        private IFact _FactDetach(IFact fact)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return null;
            }

            Record.Remove(((FtmFact) fact).Record);

            return fact;
        }

        /// <summary>
        /// Finds the preferred fact of a type. Relationship-linked types are read from the
        /// preferred relationship and person-linked types from this record; an unknown type or a
        /// missing fact gives null.
        /// </summary>
        private IFact _FactGetPreferred(FactTypeID factTypeID)
        {
            var type = _managersProvider.FactTypeManager.Get(factTypeID);

            if(type == null)
            {
                return null;
            }

            var typeInfo = type.Info;
            IDbFact dbfact = null;

            // LinkedRelationship is tested first, so a type carrying both flags is read from the
            // preferred relationship.
            if((typeInfo & FactTypeInfo.LinkedRelationship) > 0)
            {
                var dbRelationship = Record.PreferredRelationship;

                if(dbRelationship != null)
                {
                    dbfact = dbRelationship.GetFactPreferred((int) factTypeID);
                }
            }
            else if((typeInfo & FactTypeInfo.LinkedPerson) > 0)
            {
                dbfact = Record.GetFactPreferred((int) factTypeID);
            }

            if(dbfact != null)
            {
                return _Inflate(dbfact);
            }

            return null;
        }

        /// <summary>
        /// Sets or clears the preferred fact of a type. It returns true only for person-linked
        /// types; a relationship-linked type is delegated to the preferred relationship's fact
        /// manager and reports false.
        /// </summary>
        private bool _FactSetPreferred(FactTypeID factTypeID,
                                       IFact      fact)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return false;
            }

            var type = _managersProvider.FactTypeManager.Get(factTypeID);
            var info = type.Info;

            if((info & FactTypeInfo.LinkedRelationship) > 0)
            {
                ((IPerson) this).GetPreferredRelationship().Facts.SetPreferred(factTypeID, fact);

                return false;
            }
            else if((info & FactTypeInfo.LinkedPerson) > 0) // not NoteText
            {
                // A null fact clears the preferred choice for the type; a non-null one must be an
                // FtmFact whose record becomes preferred.
                if(fact != null)
                {
                    Record.SetFactPreferred(((FtmFact) fact).Record);
                }
                else
                {
                    Record.ClearFactPreferred((int) factTypeID);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fact count as reported by the record, handed to the fact manager as its count delegate.
        /// </summary>
        private int _GetCount()
        {
            return Record.FactCount;
        }

        #endregion

        /// <summary>
        /// Creates the fact manager on first access with the same delegates as InitializeFacts.
        /// </summary>
        FactManager IFactContainer.Facts => _facts ?? (_facts = new MyFactManager(this, _managersProvider.NextDB.DbFactManager, _managersProvider, _FactCreate,
                                                                                  _FactDelete, _FactList, _FactGet, _FactAttach, _FactDetach,
                                                                                  _FactGetPreferred, _FactSetPreferred, _GetCount));

        /// <summary>
        ///     Implements IEquatible
        /// </summary>
        public bool Equals(IPerson other)
        {
            if(other == null)
            {
                return false;
            }

            return ((IPerson) this).ID == other.ID;
        }

        /// <summary>Two objects of the same person row are equal.</summary>
        public override bool Equals(object obj) => obj is IPerson other ? Equals(other) : base.Equals(obj);

        /// <summary>
        /// Hashes the integer record ID, which matches the ID compared in Equals.
        /// </summary>
        public override int GetHashCode() => ID;

        /// <summary>
        /// The note manager is created on first access and kept until Dispose.
        /// </summary>
        NoteManager INoteContainer.Notes
        {
            get
            {
                if(_notes == null)
                {
                    InitializeNotes(Record);
                }

                return _notes;
            }
        }

        /// <summary>
        /// The web-link manager is created on first access and subscribes to web-link save events
        /// when it is built.
        /// </summary>
        WebLinkManager IWebLinkContainer.WebLinks
        {
            get
            {
                if(_webLinks == null)
                {
                    InitializeWebLinks();
                }

                return _webLinks;
            }
        }

        private void InitializeWebLinks()
        {
            _webLinks = new MyWebLinkManager(_managersProvider, this);
        }

        /// <summary>
        /// Task manager created on first access; it subscribes to task save events when built.
        /// </summary>
        TaskManager ITaskContainer.Tasks => _tasks ?? (_tasks = new MyTaskManager(_managersProvider, this));

        /// <summary>
        /// Media manager created on first access; the profile photo processor also uses it.
        /// </summary>
        public MediaManager Media => _media ?? (_media = new MyMediaManager(_managersProvider, this));

        /// <summary>
        /// The citation manager is created on first access and routes writes through the preferred
        /// name fact.
        /// </summary>
        public CitationManager Citations => _citations ?? (_citations = new MyCitationManager(this, _managersProvider));

        /// <summary>
        /// Every ToString overload formats through the current formatter; this one passes no format
        /// and no provider.
        /// </summary>
        public override string ToString()
        {
            return _formatter.Format(null, this, null);
        }

        string IFormattableEx.ToString(string format)
        {
            return _formatter.Format(format, this, null);
        }

        string IFormattableEx.ToString(IFormatProvider formatProvider)
        {
            return _formatter.Format(null, this, formatProvider);
        }

        FormatInfo IFormattableEx.Formatter
        {
            get => _formatter;
            // Null assignments are ignored, so the formatter is never null for the ToString
            // overloads.
            set
            {
                if (value != null)
                {
                    _formatter = value;
                }
            }
        }

        string IFormattable.ToString(string     format,
                                     IFormatProvider formatProvider)
        {
            return _formatter.Format(format, this, formatProvider);
        }

        /// <summary>
        /// Returns the cached or newly built NameFact when the record has a name fact ID and the
        /// database is available. Otherwise it returns a new empty PersonName, which is not cached.
        /// </summary>
        private IPersonName GetName()
        {
            IFact fact = null;

            if(Record.NameFactId > 0)
            {
                fact = _factCache[GetFactCacheKey(Record.NameFactId)];

                if(fact == null)
                {
                    // Without a database, the empty PersonName is returned and nothing is added to
                    // the cache.
                    if(_managersProvider?.NextDB != null)
                    {
                        fact = new NameFact(_managersProvider, Record);

                        _factCache.Add(GetFactCacheKey(Record.NameFactId), fact);
                    }
                }
            }

            return fact as IPersonName ?? new PersonName(string.Empty);
        }

        /// <summary>
        /// The formatter cache is flushed before the base handler runs, so formatted names produced
        /// afterwards use the saved values.
        /// </summary>
        internal override void OnRecordSaved(DataEventArgs e)
        {
            _formatter.FlushCache();

            base.OnRecordSaved(e);
        }

        /// <summary>
        /// The name parts come from the current name fact, or are empty strings when there is no
        /// name.
        /// </summary>
        string IPersonName.FamilyName => GetName().FamilyName;

        string IPersonName.GivenName => GetName().GivenName;

        string IPersonName.NameSuffix => GetName().NameSuffix;

        /// <summary>
        /// The reversed full name is read from the person record, not from the name fact.
        /// </summary>
        string IPersonName.FullNameReversed => Record.FullNameReversed;

        /// <summary>
        /// Text reads and writes go to the current name object.
        /// </summary>
        string IText.Text
        {
            get => GetName().Text;
            set => GetName().Text = value;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the record, the managers, the
        /// fact cache and the formatter with this instance.
        /// </summary>
        object ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        #region FamilySearch

        /// <summary>
        /// The FamilySearch ID is the text of the preferred FamilySearchID fact, or null when there
        /// is none.
        /// </summary>
        string IFamilySearchPerson.Id => ((IText) _FactGetPreferred(FactTypeID.FamilySearchID))?.Text;

        string IFamilySearchPerson.Status
        {
            get => null;
            set { }
        }

        /// <summary>
        /// Integer ID from the base class, the same value used for hashing.
        /// </summary>
        public int IDIntegral => ID;

        void IFamilySearchPerson.Connect(string id,
                                         string status)
        {
        }

        void IFamilySearchPerson.Disconnect()
        {
        }

        #endregion

        #region Find my past

        /// <summary>
        /// The Findmypast ID is stored in the person external-ID table under the Findmypast source
        /// code and this record's ID.
        /// </summary>
        string IFindmypastPerson.Id
        {
            get => _managersProvider.NextDB.DbPersonExternalManager.GetExternalId(FindmypastExternalSource, Record.ID);

            set => _managersProvider.NextDB.DbPersonExternalManager.SetExternalId(FindmypastExternalSource, Record.ID, value);
        }

        #endregion

        #region Photo

        /// <summary>
        /// Default formatter for name facts; every NameFact uses it when initialized.
        /// </summary>
        public static FormatInfo GetDefaultFormatInfoForNameFact()
        {
            return FormatInfo.GetDefault<NameFact, PersonNameFactFormatInfo>();
        }

        /// <summary>
        /// Public access to the cropped photo; like the Photo getter it may save an updated crop
        /// shape.
        /// </summary>
        public IFtmCroppedMedia GetCroppedMedia()
        {
            return GetCroppedMediaInternal(PreferredMediaFileCrop?.CroppedFileHash);
        }

        /// <summary>
        /// Asks the photo processor for the cropped photo. If the returned crop shape's hash
        /// differs from the hash passed in, the new shape is stored on the record. Example: hash
        /// before "a", processor returns shape with hash "b", so the record is saved with the new
        /// shape.
        /// </summary>
        private FtmCroppedMedia GetCroppedMediaInternal(string croppedFileHashBefore, object imageSource = null, bool clearCache = false)
        {
            var croppedMedia = _profilePhotoProcessor.Value.GetCroppedPhoto(PreferredMediaFileCrop, PreferredMediaFileId, imageSource, clearCache);

            if(croppedMedia?.CropShape != null && croppedMedia.CropShape.CroppedFileHash != croppedFileHashBefore)
            {
                // The crop write runs inside its own command boundary and is saved without
                // touching the record's timestamp.
                using(new CommandBoundary("Update CropShape", CommandManager.Current, false, false, false, CommandOwner.None, null,
                                          CommandOperationType.None, null))
                {
                    Record.PreferredMediaFileCrop = croppedMedia.CropShape;
                    Record.SaveWithoutTimeStamp();
                }
            }

            return croppedMedia;
        }

        /// <summary>
        /// Regenerates the cropped photo, optionally from a given image source and after clearing
        /// the processor cache; in read-only mode nothing is done.
        /// </summary>
        public void RefreshPersonPhoto(object bitmapImageSource = null, bool clearCache = false)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }

            GetCroppedMediaInternal(PreferredMediaFileCrop?.CroppedFileHash, bitmapImageSource, clearCache);
        }

        /// <summary>
        /// Sets the preferred photo and crop. A media object not yet attached to this person is
        /// attached; null resets the preferred media ID to its default. The crop is then stored,
        /// and each step saves the record.
        /// </summary>
        public void UpdateCroppedMedia(IMedia media, ICropShape crop)
        {
            if(_managersProvider.CheckReadOnly())
            {
                return;
            }

            if(media != null)
            {
                PreferredMediaFileId = media.ID;

                // The media is attached only when this person's media manager cannot already find
                // it by ID, so it is never attached twice.
                if(Media.Get(media.ID) == null)
                {
                    Media.Attach(media);
                }
            }
            else
            {
                PreferredMediaFileId = default(MediaID);
            }

            PreferredMediaFileCrop = crop;
        }

        /// <summary>
        /// Preferred media ID stored on the record; writing it saves only on change and then
        /// notifies the previously preferred media.
        /// </summary>
        private MediaID PreferredMediaFileId
        {
            get => (MediaID) Record.PreferredMediaFileId;
            set
            {
                var oldId = Record.PreferredMediaFileId;

                if((MediaID) oldId != value)
                {
                    Record.PreferredMediaFileId = (int) value;
                    Record.Save();

                    // The old media's hash service is told its enable requirements changed,
                    // because it is no longer this person's preferred photo.
                    if(_managersProvider.MediaManager.Get((MediaID) oldId) is IMediaServiceContainer serviceContainer)
                    {
                        serviceContainer.GetHashService()?.OnIsEnabledRequirementsChanged();
                    }
                }
            }
        }

        #endregion

        #region Contact details

        /// <summary>
        /// Returns the preferred email if its text passes the mail check; otherwise the first email
        /// fact whose text passes; otherwise null. Email text is taken with the "t" format.
        /// </summary>
        public string GetPrefferedEmail()
        {
            var fact = ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Email);

            if(fact != null)
            {
                fact = Utils.IsValidMail(fact.ToString("t")) ? fact : null;
            }

            if(fact == null)
            {
                fact = ((IFactContainer) this).Facts.FindAll(FactTypeID.Email)
                                              .FirstOrDefault(f => Utils.IsValidMail(f.ToString("t")));
            }

            return fact == null ? null : fact.ToString("t");
        }

        /// <summary>
        /// Returns valid email texts, the preferred one first. The list is filled only when a
        /// preferred email fact exists, so a person without one gets an empty array even if other
        /// email facts exist.
        /// </summary>
        public string[] GetEmailFacts()
        {
            var emails = new List<string>();
            var preferred = ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Email);

            if(preferred != null)
            {
                preferred = Utils.IsValidMail(preferred.ToString("t")) ? preferred : null;

                if(preferred != null)
                {
                    emails.Add(preferred.ToString("t"));
                }

                // Non-preferred email facts are added in FindAll order after filtering by the same
                // mail check.
                var others = ((IFactContainer) this).Facts.FindAll(FactTypeID.Email)
                                                    .Where(f => !f.IsPreferred)
                                                    .Select(f => f.ToString("t"))
                                                    .Where(x => Utils.IsValidMail(x));

                if(others != null)
                {
                    emails.AddRange(others);
                }
            }

            return emails.ToArray();
        }

        /// <summary>
        /// Mirror of GetEmailFacts that keeps only texts failing the mail check; it also returns an
        /// empty array when there is no preferred email fact.
        /// </summary>
        public string[] GetInvalidEmailFacts()
        {
            var emails = new List<string>();
            var preferred = ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Email);

            if(preferred != null)
            {
                preferred = !Utils.IsValidMail(preferred.ToString("t")) ? preferred : null;

                if(preferred != null)
                {
                    emails.Add(preferred.ToString("t"));
                }

                var others = ((IFactContainer) this).Facts.FindAll(FactTypeID.Email)
                                                    .Where(f => !f.IsPreferred)
                                                    .Select(f => f.ToString("t"))
                                                    .Where(x => !Utils.IsValidMail(x));

                if(others != null)
                {
                    emails.AddRange(others);
                }
            }

            return emails.ToArray();
        }

        /// <summary>
        /// Text of the preferred phone fact, or null when there is none.
        /// </summary>
        public string GetPrefferedPhone()
        {
            return ((IFormattableEx) ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Phone))?.ToString("t");
        }

        /// <summary>
        /// Returns the preferred phone text first, then the non-preferred ones, dropping blank
        /// texts. Like the email lists, it is empty when no preferred phone fact exists.
        /// </summary>
        public string[] GetPhoneFacts()
        {
            var phones = new List<string>();
            var preferred = ((IFactContainer) this).Facts.GetPreferred(FactTypeID.Phone);

            if(preferred != null)
            {
                var text = preferred.ToString("t");

                if(!string.IsNullOrWhiteSpace(text))
                {
                    phones.Add(text);
                }

                var others = ((IFactContainer) this).Facts.FindAll(FactTypeID.Phone)
                                                    .Where(f => !f.IsPreferred)
                                                    .Select(f => f.ToString("t"))
                                                    .Where(x => !string.IsNullOrWhiteSpace(x));

                if(others != null)
                {
                    phones.AddRange(others);
                }
            }

            return phones.ToArray();
        }

        #endregion

        #region Sticky notes

        /// <summary>
        /// Sticky notes are kept by the provider-wide manager and looked up by this person's ID.
        /// </summary>
        public StickyNoteManager StickyNoteManager => _managersProvider.StickyNoteManager;

        public int GetStickyNoteCount()
        {
            return StickyNoteManager.CountStickyNotesByPersonId(ID);
        }

        public int GetUnreadStickyNoteCount()
        {
            // Counts notes the manager reports as not completed, used here as the unread count.
            return StickyNoteManager.GetNotCompletedStickyNoteCountByPersonId(ID);
        }

        public IList<IStickyNote> GetStickyNotes()
        {
            return StickyNoteManager.GetNotesByPersonId(ID);
        }

        /// <summary>
        /// Deletes the note inside a command boundary owned by sticky notes for this person, with a
        /// delete macro command attached.
        /// </summary>
        public void RemoveStickyNote(IStickyNote stickyNote)
        {
            using(new CommandBoundary(GlobalStrings.DeleteStickyNote, CommandManager.Current, false, true, false, CommandOwner.StickyNote, ID,
                                      CommandOperationType.Delete, new StickyNoteMacroCommand(GlobalStrings.DeleteStickyNote, false)))
            {
                StickyNoteManager.Delete(stickyNote);
            }
        }

        /// <summary>
        /// Creates the note inside an add command boundary. A note that is not a StickyNote is
        /// passed on as null by the cast.
        /// </summary>
        public void AddStickyNote(IStickyNote stickyNote)
        {
            using(new CommandBoundary(GlobalStrings.AddStickyNote, CommandManager.Current, false, true, false, CommandOwner.StickyNote, ID,
                                      CommandOperationType.Add, new StickyNoteMacroCommand(GlobalStrings.AddStickyNote, false)))
            {
                StickyNoteManager.Create(stickyNote as StickyNote);
            }
        }

        /// <summary>
        /// Removes every sticky note for this person, passing the full name along; unlike add and
        /// remove, no command boundary is opened here.
        /// </summary>
        public void RemoveAllStickyNotes()
        {
            StickyNoteManager.RemoveAllStickyNotes(ID, Record.FullName);
        }

        int IStickyNoteContainer.PersonId => ID;

        #endregion

        #region NameFact

        /// <summary>
        /// Name fact that reads its parts from the person's name columns when it is the person's
        /// current name fact, and decodes them from its own text otherwise. The decoded name is
        /// cached until the saved text changes.
        /// </summary>
        internal class NameFact : FtmFact, IPersonName
        {
            private IDbPerson _dbPerson;
            private PersonName _name;

            /// <summary>
            /// Builds the wrapper from the person's name fact ID; the database fact is loaded later
            /// by the Record getter.
            /// </summary>
            internal NameFact(IManagersProvider context,
                              IDbPerson         dbPerson) : base(dbPerson.NameFactId, context)
            {
                Initialize(dbPerson);
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }

            /// <summary>
            /// Builds the wrapper around an already loaded database fact.
            /// </summary>
            internal NameFact(IManagersProvider context,
                              IDbPerson         dbPerson,
                              IDbFact           dbFact) : base(context, dbFact)
            {
                Initialize(dbPerson);
            }

            /// <summary>
            /// Keeps the owning person record and sets the default name-fact formatter.
            /// </summary>
            private void Initialize(IDbPerson dbPerson)
            {
                _dbPerson = dbPerson;
                _formatter = GetDefaultFormatInfoForNameFact();
            }

            /// <summary>
            /// When the value at index 8 differs between the old and new values (null treated as
            /// empty), the person's Title is rebuilt from the new value with the "R" format. The
            /// cached name is dropped so the next read decodes the saved value.
            /// </summary>
            internal override void OnRecordSaved(DataEventArgs e)
            {
                var oldValue = e.OldValues == null ? string.Empty : ((string) e.OldValues[8]) ?? string.Empty;
                var newValue = e.NewValues == null ? string.Empty : ((string) e.NewValues[8]) ?? string.Empty;

                if(oldValue != newValue)
                {
                    _dbPerson.Title = _formatter.Format("R", PersonName.Decode(newValue), null);
                    _name = null;
                }

                base.OnRecordSaved(e);
            }

            /// <summary>
            ///     Name fact database object.
            /// </summary>
            public override IDbFact Record
            {
                // The database fact is fetched by ID the first time it is needed and kept on the
                // base class.
                get
                {
                    if(base.Record == null)
                    {
                        base.Record = ManagersProvider.NextDB.DbFactManager.Get(ID);
                    }

                    return base.Record;
                }
            }

            /// <summary>
            /// Built once and kept until a save changes the text. For the person's current name
            /// fact it uses the given, family and suffix columns, or an empty name when the fact ID
            /// is not positive; other name facts decode their own text.
            /// </summary>
            private PersonName Name
            {
                get
                {
                    if(_name == null)
                    {
                        if(ID == _dbPerson.NameFactId)
                        {
                            _name = _dbPerson.NameFactId > 0
                                        ? new PersonName(_dbPerson.GivenName, _dbPerson.FamilyName, _dbPerson.NameSuffix)
                                        : new PersonName(string.Empty);
                        }
                        else
                        {
                            _name = PersonName.Decode(base.Text);
                        }
                    }

                    return _name;
                }
            }

            string IPersonName.FamilyName
            {
                get
                {
                    if(Name != null)
                    {
                        return Name.FamilyName;
                    }

                    return string.Empty;
                }
            }

            string IPersonName.GivenName
            {
                get
                {
                    if(Name != null)
                    {
                        return Name.GivenName;
                    }

                    return string.Empty;
                }
            }

            string IPersonName.NameSuffix
            {
                get
                {
                    if(Name != null)
                    {
                        return Name.NameSuffix;
                    }

                    return string.Empty;
                }
            }

            string IPersonName.FullNameReversed => _dbPerson.FullNameReversed;

            /// <summary>
            /// Reading returns the cached name's text; writing goes to the base fact text unless
            /// the tree is read-only.
            /// </summary>
            public override string Text
            {
                get
                {
                    if(Name != null)
                    {
                        return Name.Text;
                    }

                    return string.Empty;
                }
                set
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Text = value;
                }
            }

            /// <summary>
            /// Always reports the Name fact type, whatever the underlying record holds.
            /// </summary>
            public override IFactType Type => ManagersProvider.FactTypeManager.Get(FactTypeID.Name);
        }

        #endregion

        #region SexFact

        /// <summary>
        /// Sex fact whose value change swaps each relationship's two person slots so that a male
        /// person sits in slot one and a female in slot two.
        /// </summary>
        internal class SexFact : FtmFact
        {
            private IDbPerson _dbPerson;

            internal SexFact(IManagersProvider managersProvider,
                             IDbPerson dbPerson) : base(dbPerson.SexFactId, managersProvider)
            {
                Initialize(dbPerson);
            }

            internal SexFact(IManagersProvider managersProvider,
                             IDbPerson dbPerson,
                             IDbFact   dbFact) : base(managersProvider, dbFact)
            {
                Initialize(dbPerson);
            }

            private void Initialize(IDbPerson dbPerson)
            {
                _dbPerson = dbPerson;
                _formatter = FormatInfo.GetDefault<SexFact, SexFactFormatInfo>();
            }

            /// <summary>
            ///     Sex fact database object.
            /// </summary>
            public override IDbFact Record => base.Record;

            /// <summary>
            ///     Returns the fact value.
            /// </summary>
            public override string Text
            {
                // Without a database fact, the sex column of the person record is returned
                // instead.
                get
                {
                    if(Record != null)
                    {
                        return base.Text;
                    }

                    return _dbPerson.Sex;
                }
                // On an actual change, each relationship of this person is examined before the new
                // text is stored. Slots are swapped when the person becomes male but is not in
                // slot one and slot one is empty or not male, or becomes female but is not in slot
                // two and slot two is empty or not female. Example: person in slot two becomes
                // male, slot one holds a female, so the two swap.
                set
                {
                    var oldSex = Utils.TranslateSex(Record.Text);
                    var newSex = Utils.TranslateSex(value);

                    if(oldSex != newSex)
                    {
                        foreach(var dbRelationship in _dbPerson.Relationships)
                        {
                            var p1 = dbRelationship.Person1ID == 0 ? null : ManagersProvider.NextDB.DbPersonManager.Get(dbRelationship.Person1ID);
                            var p2 = dbRelationship.Person2ID == 0 ? null : ManagersProvider.NextDB.DbPersonManager.Get(dbRelationship.Person2ID);

                            if((newSex == Sex.Male && _dbPerson.ID != dbRelationship.Person1ID && (p1 == null || Utils.TranslateSex(p1.Sex) != Sex.Male)) ||
                               // if any of the spouse already have a sex = male, do not switch the preferred spouse
                               (newSex == Sex.Female && _dbPerson.ID != dbRelationship.Person2ID && (p2 == null || Utils.TranslateSex(p2.Sex) != Sex.Female)))
                            {
                                // if any of the spouse already have a sex = female, do not switch the preferred spouse
                                var tmp = dbRelationship.Person1ID;

                                dbRelationship.Person1ID = dbRelationship.Person2ID;
                                dbRelationship.Person2ID = tmp;
                                dbRelationship.Save();
                            }
                        }
                    }

                    // The text is stored after the swaps, whether or not any relationship changed.
                    base.Text = value;
                }
            }
        }

        #endregion

        #region BirthFact

        /// <summary>
        /// Birth fact that takes its date and place from the person record's birth columns when it
        /// is the person's current birth fact, and from the fact itself otherwise.
        /// </summary>
        internal class BirthFact : FtmFact
        {
            private IDbPerson _dbPerson;

            internal BirthFact(IManagersProvider managersProvider,
                               IDbPerson dbPerson) : base(dbPerson.BirthFactId, managersProvider)
            {
                Initialize(dbPerson);
            }

            internal BirthFact(IManagersProvider managersProvider,
                               IDbPerson dbPerson,
                               IDbFact dbFact) : base(managersProvider, dbFact)
            {
                Initialize(dbPerson);
            }

            private void Initialize(IDbPerson dbPerson)
            {
                _dbPerson = dbPerson;
            }

            /// <summary>
            ///     Birth fact database object.
            /// </summary>
            public override IDbFact Record => base.Record;

            /// <summary>
            ///     Returns the fact date.
            /// </summary>
            public override IDate Date
            {
                // The person's encoded birth date is decoded only for the current birth fact;
                // other birth facts use their own date.
                get
                {
                    if(ID != _dbPerson.BirthFactId)
                    {
                        return base.Date;
                    }

                    return _dbPerson.BirthDate.DecodeDate();
                }
                set
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Date = value;
                }
            }

            public override IPlace Place
            {
                get
                {
                    // A birth place ID of zero or less gives a null place.
                    if(ID == _dbPerson.BirthFactId)
                    {
                        IPlace place = null;

                        if(_dbPerson.BirthPlaceID > 0)
                        {
                            place = ManagersProvider.PlaceManager.Get((PlaceID) _dbPerson.BirthPlaceID);
                        }

                        return place;
                    }

                    return base.Place;
                }
                set 
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Place = value;
                }
            }

            public override IFactType Type => ManagersProvider.FactTypeManager.Get(FactTypeID.Birth);
        }

        #endregion

        #region DeathFact

        /// <summary>
        /// Death fact that reads date and place from the person record's death columns when it is
        /// the person's current death fact.
        /// </summary>
        internal class DeathFact : FtmFact
        {
            private IDbPerson _dbPerson;

            internal DeathFact(IManagersProvider managersProvider,
                               IDbPerson dbPerson) : base(dbPerson.DeathFactId, managersProvider)
            {
                Initialize(dbPerson);
            }

            internal DeathFact(IManagersProvider managersProvider,
                               IDbPerson dbPerson,
                               IDbFact dbFact) : base(managersProvider, dbFact)
            {
                Initialize(dbPerson);
            }

            private void Initialize(IDbPerson dbPerson)
            {
                _dbPerson = dbPerson;
            }

            /// <summary>
            ///     Death fact database object.
            /// </summary>
            public override IDbFact Record => base.Record;

            /// <summary>
            ///     Returns the fact date.
            /// </summary>
            public override IDate Date
            {
                get
                {
                    // Only the current death fact decodes the person's death date; other death
                    // facts use their own.
                    if(ID != _dbPerson.DeathFactId)
                    {
                        return base.Date;
                    }

                    return _dbPerson.DeathDate.DecodeDate();
                }
                set
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Date = value;
                }
            }

            public override IPlace Place
            {
                get
                {
                    // A death place ID of zero or less gives a null place.
                    if(ID == _dbPerson.DeathFactId)
                    {
                        IPlace place = null;

                        if(_dbPerson.DeathPlaceID > 0)
                        {
                            place = ManagersProvider.PlaceManager.Get((PlaceID) _dbPerson.DeathPlaceID);
                        }

                        return place;
                    }

                    return base.Place;
                }
                set
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Place = value;
                }
            }

            public override IFactType Type => ManagersProvider.FactTypeManager.Get(FactTypeID.Death);
        }

        #endregion

        #region MarriageFact

        /// <summary>
        /// Marriage fact that reads date and place from the person record's marriage columns when
        /// it is the person's current marriage fact.
        /// </summary>
        internal class MarriageFact : FtmFact
        {
            private IDbPerson _dbPerson;

            internal MarriageFact(IManagersProvider managersProvider,
                                  IDbPerson dbPerson) : base(dbPerson.MarriageFactId, managersProvider)
            {
                Initialize(dbPerson);
            }

            internal MarriageFact(IManagersProvider managersProvider,
                                  IDbPerson dbPerson,
                                  IDbFact dbFact) : base(managersProvider, dbFact)
            {
                Initialize(dbPerson);
            }

            private void Initialize(IDbPerson dbPerson)
            {
                _dbPerson = dbPerson;
            }

            /// <summary>
            ///     Marriage fact database object.
            /// </summary>
            public override IDbFact Record => base.Record;

            /// <summary>
            ///     Returns the fact date.
            /// </summary>
            public override IDate Date
            {
                get
                {
                    // Only the current marriage fact decodes the person's marriage date; other
                    // marriage facts use their own.
                    if(ID != _dbPerson.MarriageFactId)
                    {
                        return base.Date;
                    }

                    return _dbPerson.MarriageDate.DecodeDate();
                }
                set
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Date = value;
                }
            }

            public override IPlace Place
            {
                get
                {
                    // A marriage place ID of zero or less gives a null place.
                    if(ID == _dbPerson.MarriageFactId)
                    {
                        IPlace place = null;

                        if(_dbPerson.MarriagePlaceID > 0)
                        {
                            place = ManagersProvider.PlaceManager.Get((PlaceID) _dbPerson.MarriagePlaceID);
                        }

                        return place;
                    }

                    return base.Place;
                }
                set 
                {
                    if(ManagersProvider.CheckReadOnly())
                    {
                        return;
                    }

                    base.Place = value;
                }
            }

            public override IFactType Type => ManagersProvider.FactTypeManager.Get(FactTypeID.Marriage);
        }

        #endregion

        #region MyFactManager

        /// <summary>
        /// Fact manager for one person. Besides the delegates passed to the base, it overrides the
        /// preferred-fact and by-type queries to read the person record directly and inflate
        /// through the person's shared cache.
        /// </summary>
        private class MyFactManager : FtmFactManager
        {
            private FtmPerson _person;

            public MyFactManager(FtmPerson person,
                                 IDbFactManager factManager,
                                 IManagersProvider managersProvider,
                                 DelegateCreate createFunc,
                                 DelegateDelete deleteFunc,
                                 DelegateList listFunc,
                                 DelegateGet getFunc,
                                 DelegateAttach attachFunc,
                                 DelegateDetach detachFunc,
                                 DelegateGetPreferred getPreferredFunc,
                                 DelegateSetPreferred setPreferredFunc,
                                 Func<int> getCount)
                : base(factManager, managersProvider, createFunc, deleteFunc, listFunc, getFunc, attachFunc, detachFunc, getPreferredFunc, setPreferredFunc, getCount)
            {
                _person = person;
            }

            #region FactManager overrides

            /// <summary>
            /// Copies the record's preferred facts and inflates each one, so the returned wrappers
            /// are the cached ones.
            /// </summary>
            public override IList<IFact> GetPreferred()
            {
                return new List<IDbFact>(_person.Record.PreferredFacts).ConvertAll(
                    dbFact => _person._Inflate(dbFact));
            }

            /// <summary>
            /// Queries the database for this person's facts of one type and inflates them through
            /// the same cache.
            /// </summary>
            public override IList<IFact> FindAll(FactTypeID factTypeID)
            {
                return new List<IDbFact>(DbManager.GetFacts(_person.Record, (int) factTypeID)).ConvertAll(
                    dbFact => _person._Inflate(dbFact));
            }

            #endregion
        }
        #endregion

        #region MyMediaManager class
        /// <summary>
        /// This class extends the generic media manager to add specific methods for person's media
        /// </summary>
        private class MyMediaManager : FtmMediaManager<IDbPerson>, IFtmMediaManager
        {
            public MyMediaManager(IManagersProvider managersProvider, BaseManaged23<IDbPerson> container)
                : base(managersProvider, container) { }

            /// <summary>
            /// Returns this person's own media and, when deep, also the media of every fact and
            /// every relationship. Each fact and relationship must be a media container or the
            /// foreach cast throws, and duplicates are not removed.
            /// </summary>
            protected override IList<IMedia> InnerGetAll(bool deep)
            {
                var associatedMedia = new List<IMedia>(base.GetAll());
                if (deep)
                {
                    // Enumerate facts
                    foreach (IMediaContainer obj in ((_container as IFactContainer).Facts.GetAll()))
                    {
                        associatedMedia.AddRange(obj.Media.GetAll(deep));
                    }

                    // Enumerate relationships
                    foreach (IMediaContainer obj in (_container as IPerson).GetRelationships(false))
                    {
                        associatedMedia.AddRange(obj.Media.GetAll(deep));
                    }
                }
                return associatedMedia;
            }

            /// <summary>
            /// Counts all media linked to the person record in the database; a missing database or
            /// media manager gives 0.
            /// </summary>
            public override int CountAll => (int) (_managersProvider.NextDB?.DbMediaFileManager?.GetCountOfAllMediaLinkedToObject(_container.Record,
                CancellationToken.None) ?? 0);

            /// <summary>
            /// True when any linked media exists, as counted by CountAll.
            /// </summary>
            public bool HasImages => CountAll > 0;

            #region Private

            /// <summary>
            /// Wraps a database media file as a media object keyed by its ID; the sorted lists
            /// below use it to build their items.
            /// </summary>
            private IMedia InflateImpl(IDbMediaFile dbObj) => Inflate((MediaID) dbObj.ID, dbObj);

            /// <summary>
            /// Sorts by caption or by date taken according to the user setting, and reads the
            /// folder filter for the given folder. The result is wrapped in a sorted list only when
            /// the query completes; a continuation with OnlyOnRanToCompletion ends canceled
            /// otherwise.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedPhotosMedia(MediaSortedListOptions opt, int folderId)
            {
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter photoFilter, true);

                return _dbMediaFileManager.GetSortedPhotosMedia(sortOrder, _container.Record, true, photoFilter, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl), TaskContinuationOptions.OnlyOnRanToCompletion); 
            }

            /// <summary>
            /// Same steps as the photo query, but for story media linked to this person.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedStoriesMedia(MediaSortedListOptions opt, int folderId)
            {
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter mediaFilter, true);

                return _dbMediaFileManager.GetSortedStoriesMedia(sortOrder, _container.Record, true, mediaFilter, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Lists albums tagged with the "All" media tag and linked to this person, using the
            /// folders-only options for folder 0 with false as the last argument.
            /// </summary>
            public Task<IFtmAlbumSortedList> GetSortedAlbums()
            {
                IDbTag allTag = _managersProvider.NextDB.DbTagManager.GetTag(GlobalStrings.All, NextDbUtil.MediaFile);
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = MediaSortedListOptions.FoldersOnly.Read(0,out MediaFileFilter mediaFilter, false);

                return _dbMediaFileManager.GetSortedMediaWithTagAndLinkedToObject(sortOrder, allTag, _container.Record, mediaFilter,
                                                                                  true, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmAlbumSortedList>(t => new FtmAlbumSortedList(t.Result, InflateImpl),
                                              TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Same as the album query but restricted to the tag named by the category; the folder
            /// filter comes from the given options and folder.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedAssociatedMediaFilteredByCategory(string categoryName, MediaSortedListOptions opt, int folderId)
            {
                IDbTag category = _managersProvider.NextDB.DbTagManager.GetTag(categoryName, NextDbUtil.MediaFile);
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter mediaFilter, true);

                return _dbMediaFileManager.GetSortedMediaWithTagAndLinkedToObject(sortOrder, category, _container.Record, mediaFilter, true,
                                                                                  folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl),
                                              TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Uncategorized media query; unlike the photo and story queries, the manager call
            /// takes no person record.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUncategorizedMedia(MediaSortedListOptions opt, int folderId)
            {
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter mediaFilter, true);

                return _dbMediaFileManager.GetSortedUncategorizedMedia(sortOrder, true, mediaFilter, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Media not linked to any person, sorted and filtered the same way.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUnlinkedPersonMedia(MediaSortedListOptions opt, int folderId)
            {
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter mediaFilter, true);

                return _dbMediaFileManager.GetSortedUnlinkedPersonMedia(sortOrder, true, mediaFilter, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Media not linked to any master source, sorted and filtered the same way.
            /// </summary>
            public Task<IFtmMediaSortedList> GetSortedUnlinkedMasterSourceMedia(MediaSortedListOptions opt, int folderId)
            {
                MediaFileSortOrder sortOrder = FTM.Shared.Settings.Default.UseMediaCaptionInsteadOfFilename ? MediaFileSortOrder.Caption : MediaFileSortOrder.DateTaken;
                FolderSettings? folderSettings = opt.Read(folderId,out MediaFileFilter mediaFilter, true);

                return _dbMediaFileManager.GetSortedUnlinkedMasterSourceMedia(sortOrder, true, mediaFilter, folderSettings)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmMediaSortedList>(t => new FtmMediaSortedList(t.Result, InflateImpl), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            /// <summary>
            /// Not supported for a person's media manager; both name searches always throw.
            /// </summary>
            public IList<int> FindMediaIdByFileName(string fileName)
            {
                throw new NotSupportedException();
            }

            public IList<IMedia> FindMediaByName(string fileName)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// A null category or a tag that is not found gives tag ID 0 for the item check.
            /// </summary>
            public bool HasMediaOfCategory(string categoryName)
            {
                IDbTag category = null;

                if (categoryName!=null)
                {
                     category = _managersProvider.NextDB.DbTagManager.GetTag(categoryName, NextDbUtil.MediaFile);
                }

                return _dbMediaFileManager.HasItemsWithTagId(category == null ? 0 : category.ID);
            }

            #endregion
        }
        #endregion

        #region MyWebLinkManager
        /// <summary>
        /// Web-link manager for one person. It subscribes to database web-link saves when built and
        /// unsubscribes on Dispose, and evicts and disposes cached links that are deleted.
        /// </summary>
        private class MyWebLinkManager : WebLinkManager
        {
            private readonly BaseManaged23<IDbPerson> _container;
            private readonly IManagersProvider _managersProvider;
            public MyWebLinkManager(IManagersProvider managersProvider, BaseManaged23<IDbPerson> container) :
                base(CacheFactory.CreateDefaultCache<IWebLink>())
            {
                _managersProvider = managersProvider;
                _container = container;
                WeakEventManagerHelper.AddHandler<IDbWebLinkManager, DataEventArgs>(_managersProvider.NextDB.DbWebLinkManager,
                                     nameof(IDbWebLinkManager.WebLinkSaved), DB_WebLinkSaved);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    WeakEventManagerHelper.RemoveHandler<IDbWebLinkManager, DataEventArgs>(_managersProvider.NextDB.DbWebLinkManager,
                                         nameof(IDbWebLinkManager.WebLinkSaved), DB_WebLinkSaved);
                }
                base.Dispose(disposing);
            }
            /// <summary>
            /// Null new values mean the link was deleted; its cached wrapper is removed and
            /// disposed if it is disposable.
            /// </summary>
            private void DB_WebLinkSaved(object sender, DataEventArgs e)
            {
                if (e.NewValues == null)
                {
                    string key = Cache == null ? null : GetCacheKey((WebLinkID) e.Data.ID);

                    if (key != null && Cache.Remove(key) is IDisposable disp)
                    {
                        disp.Dispose();
                    }
                }
            }

            #region Overrides

            /// <summary>
            /// Builds the web-link wrapper bound to this person.
            /// </summary>
            protected override IWebLink InnerInflate(WebLinkID id, object dbObj) =>
                new FtmWebLink(_managersProvider, dbObj as IDbWebLink, _container);

            /// <summary>
            /// Creates the link on the person record, fills it from the data, and returns the
            /// cached wrapper.
            /// </summary>
            protected override IWebLink InnerCreate(WebLinkData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                var dbObj = _container.Record.CreateWebLink();

                _managersProvider.NextDB.DbWebLinkManager.InitializeDbWebLinkWithWebLinkData(dbObj, data);
                return Inflate((WebLinkID) dbObj.ID, dbObj);
            }

            /// <summary>
            /// The link's data is captured before the record removes it, so the returned data
            /// describes the deleted link.
            /// </summary>
            protected override WebLinkData InnerDelete(IWebLink item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                var dbObj = ((FtmWebLink)item).Record;
                var r = new WebLinkData();

                DbWebLinkManager.InitializeWebLinkDataWithDbWebLink(r, dbObj);
                _container.Record.Remove(dbObj);
                return r;
            }

            /// <summary>
            /// Copies the record's web links and inflates each one through the cache.
            /// </summary>
            protected override IList<IWebLink> InnerGetAll() =>
                new List<IDbWebLink>(_container.Record.WebLinks).ConvertAll(dbWebLink => Inflate((WebLinkID) dbWebLink.ID, dbWebLink));

            /// <summary>
            /// Returns a link only when its link ID is this person's ID; links of other owners give
            /// null.
            /// </summary>
            protected override IWebLink InnerGet(WebLinkID id)
            {
                IWebLink result = null;
                var dbObj = _managersProvider.NextDB.DbWebLinkManager.Get((int) id);

                if(dbObj != null && dbObj.LinkId == _container.ID)
                {
                    result = Inflate((WebLinkID) dbObj.ID, dbObj);
                }

                return result;
            }

            /// <summary>
            /// A null web-link collection counts as zero.
            /// </summary>
            public override int Count => _container.Record.WebLinks == null ? 0 : _container.Record.WebLinks.Count;
            #endregion
        }

        #endregion

        #region MyTaskManager

        /// <summary>
        /// Task manager for one person, with the same save-event subscription, eviction and
        /// ownership check as the web-link manager.
        /// </summary>
        private class MyTaskManager : TaskManager
        {
            private readonly BaseManaged23<IDbPerson> _container;
            private readonly IManagersProvider _managersProvider;
            public MyTaskManager(IManagersProvider managersProvider, BaseManaged23<IDbPerson> container) : base(CacheFactory.CreateDefaultCache<ITask>())
            {
                _managersProvider = managersProvider;
                _container = container;
                WeakEventManagerHelper.AddHandler<IDbTaskManager, DataEventArgs>(_managersProvider.NextDB.DbTaskManager,
                                                    nameof(IDbTaskManager.TaskSaved), DB_TaskSaved);

            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    WeakEventManagerHelper.RemoveHandler<IDbTaskManager, DataEventArgs>(_managersProvider.NextDB.DbTaskManager,
                                                         nameof(IDbTaskManager.TaskSaved), DB_TaskSaved);
                }
                base.Dispose(disposing);
            }
            /// <summary>
            /// Null new values mean the task was deleted; its cached wrapper is removed and
            /// disposed if it is disposable.
            /// </summary>
            private void DB_TaskSaved(object sender, DataEventArgs e)
            {
                if (e.NewValues == null)
                {
                    string key = Cache == null ? null : GetCacheKey((TaskID) e.Data.ID);

                    if (key != null && Cache.Remove(key) is IDisposable disp)
                    {
                        disp.Dispose();
                    }
                }
            }

            protected override ITask InnerInflate(TaskID id, object dbObj) => new FtmTask(_managersProvider, dbObj as IDbTask, _container);

            /// <summary>
            /// The record creates the task from the data; the result is inflated into the cache.
            /// </summary>
            protected override ITask InnerCreate(TaskData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                IDbTask dbTask = _container.Record.CreateTask(data);

                return Inflate((TaskID) dbTask.ID, dbTask);
            }

            /// <summary>
            /// The task's data is captured before the record removes it.
            /// </summary>
            protected override TaskData InnerDelete(ITask item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                var dbTask = ((FtmTask) item).Record;
                var r = new TaskData();

                DbTaskManager.InitializeTaskDataWithDbTask(r, dbTask);

                _container.Record.Remove(dbTask);

                return r;
            }

            protected override IList<ITask> InnerGetAll() => _container.Record.Tasks.ToList()
                .ConvertAll(c => Inflate((TaskID) c.ID, c));

            /// <summary>
            /// Only tasks whose link ID equals this person's ID are returned; others give null.
            /// </summary>
            protected override ITask InnerGet(TaskID id)
            {
                ITask result = null;
                var dbTask = _managersProvider.NextDB.DbTaskManager.Get((int) id);

                if(dbTask != null && dbTask.LinkId == _container.ID)
                {
                    result = Inflate((TaskID) dbTask.ID, dbTask);
                }

                return result;
            }

            /// <summary>
            /// A null task collection counts as zero.
            /// </summary>
            public override int Count => _container.Record.Tasks == null ? 0 : _container.Record.Tasks.Count;
        }
        #endregion

        #region MyCitationManager

        /// <summary>
        /// Citation manager for one person. Create, delete, attach and detach are forwarded to the
        /// citation manager of the preferred name fact, while listing merges this person's own
        /// source links with every relationship's citations.
        /// </summary>
        private class MyCitationManager : FtmCitationManager<IDbPerson>, ISortedCitation
        {
            public MyCitationManager(FtmPerson person, IManagersProvider managersProvider) : base(person, managersProvider, null)
            {
            }

            protected override ICitation InnerCreate(CitationData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                // The preferred name fact receives the new citation, so person-level citations are
                // stored against the name.
                return (((_container as IFactContainer).Facts.GetPreferred(FactTypeID.Name) as ICitationContainer)?.Citations).Create(data);
            }

            protected override CitationData InnerDelete(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                return (((_container as IFactContainer).Facts.GetPreferred(FactTypeID.Name) as ICitationContainer)?.Citations).Delete(item);
            }
            /// <summary>
            /// Starts with this person's associated source links, inflated, then appends the
            /// citations of each relationship in unsorted order.
            /// </summary>
            protected override IList<ICitation> InnerGetAll()
            {
                var ownCitations = new List<IDbSourceLink>(_container.Record.AssociatedSourceLinks).ConvertAll(
                    dbSourceLink => Inflate((SourceID) dbSourceLink.ID, dbSourceLink)).AsReadOnly();
                var all = new List<ICitation>(ownCitations);

                foreach(var rel in (_container as IPerson).GetRelationships(false))
                {
                    all.AddRange((rel as ICitationContainer).Citations.GetAll());
                }

                return all;
            }

            /// <summary>
            /// Finds the citation by source ID within the list built by InnerGetAll.
            /// </summary>
            protected override ICitation InnerGet(SourceID id)
            {
                return Find(c => c.ID == id);
            }

            public override ICitation Attach(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                return (((_container as IFactContainer).Facts.GetPreferred(FactTypeID.Name) as ICitationContainer)?.Citations).Attach(item);
            }

            public override ICitation Detach(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                return (((_container as IFactContainer).Facts.GetPreferred(FactTypeID.Name) as ICitationContainer)?.Citations).Detach(item);
            }

            /// <summary>
            /// Resolves the fact a source link points to, first among this person's facts and then
            /// in each relationship until one matches. The fact stays null if none is found, and
            /// the citation is built with it anyway.
            /// </summary>
            protected override ICitation InnerInflate(SourceID id,
                                                      object dbObj)
            {
                var dbsl = (IDbSourceLink) dbObj;
                var factId = (FactID)dbsl.AssociatedFactID;
                var fact = ((IPerson)_container).Facts.Get(factId);

                if(fact == null)
                {
                    foreach(var rel in (_container as IPerson).GetRelationships(false))
                    {
                        fact = rel.Facts.Get(factId);
                        if(fact != null)
                        {
                            break;
                        }
                    }
                }

                return new LinkedSourceCitation(_managersProvider, dbsl, fact);
            }

            /// <summary>
            /// Counts only this person's own associated source links; the relationship citations
            /// that InnerGetAll adds are not included.
            /// </summary>
            protected override int GetCount()
            {
                return _container.Record.AssociatedSourceLinks == null ? 0 : _container.Record.AssociatedSourceLinks.Count;
            }

            /// <summary>
            /// Inflates only this person's own associated source links, without relationship
            /// citations.
            /// </summary>
            public override IEnumerable<ICitation> GetAssociatedCitations() => new List<IDbSourceLink>(_container.Record.AssociatedSourceLinks).ConvertAll(dbsl => Inflate((SourceID) dbsl.ID, dbsl));

            /// <summary>
            /// Builds a sorted citation text list from the prepared data; the wrapper is created
            /// only if the query completes, otherwise the returned task ends canceled.
            /// </summary>
            public Task<IFtmCitationTextSortedList> CreatePreparedCitationSortedList(IDictionary<int, string> preparedData)
            {
                return _managersProvider.NextDB.DbCitationManager.CreatePrepareCitationSortedList(preparedData)
                                          .IgnoreExceptions()
                                          .ContinueWith<IFtmCitationTextSortedList>(t => new FtmCitationTextSortedList(t.Result),TaskContinuationOptions.OnlyOnRanToCompletion);
            }
        }
        #endregion
    }
}
