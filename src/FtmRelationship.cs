using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.Kinship;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Family tree representation of a relationship: two partners (Primary in the row's Person1
    /// slot, Secondary in Person2), its nature and status, its children, and its own facts, notes,
    /// media and (through its facts) citations. The setters do nothing while the tree is read-only
    /// and save the row at once; the kinship graph follows the saves of the rows.
    /// </summary>
    public class FtmRelationship : BaseManaged23<IDbRelationship>, IRelationship, INoteContainer, IMediaContainer, ICitationContainer
    {
        private const string _factString = "Fact:";

        private readonly IManagersProvider _managersProvider;
        private readonly MyCache<IFact> _factCache;
        private FtmFactManager _facts;
        private NoteManager _notes;
        private MediaManager _media;
        private CitationManager _citations;

        internal FtmRelationship(IDbRelationship dbRelationship, IManagersProvider managersProvider, IKinshipBuilder kinshipBuilder)
            : base(dbRelationship)
        {
            _managersProvider = managersProvider;
            // The facts share the tree's fact cache with the people, so every path hands out one object per fact.
            _factCache = ((FtmFactManager)managersProvider.FactManager).FactCache;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _notes?.Dispose();
                _media?.Dispose();
                _citations?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called for the saves of this relationship's facts: a fact that was deleted, moved to another
        /// owner or given another type leaves the fact cache.
        /// </summary>
        internal void DB_FactSaved(object sender, DataEventArgs e)
        {
            if (e.NewValues == null || (int)e.NewValues[1] != ID || (int)e.NewValues[2] != NextDbRelationshipMetaData.Table.LinkTableID
                || (int)e.OldValues[3] != (int)e.NewValues[3])
            {
                _factCache.Remove(GetFactCacheKey(e.Data.ID));
            }
        }

        /// <summary>The place of the relationship among the Primary partner's relationships (0: none).</summary>
        internal int SpouseOrderForPrimary => Record.Person1Order;

        /// <summary>The place of the relationship among the Secondary partner's relationships (0: none).</summary>
        internal int SpouseOrderForSecondary => Record.Person2Order;

        /// <summary>The partners' names as the history names a relationship: "Ann Lee and Bob Lee".</summary>
        public override string ToString() =>
            string.Format(Properties.Templates.RTU, Primary?.ToString() ?? Properties.Templates.RUS, Secondary?.ToString() ?? Properties.Templates.RUS);

        #region IRelationship

        RelationshipID IIdentifiable<RelationshipID>.ID => (RelationshipID)ID;

        public IPerson Primary
        {
            get => Record.Person1ID > 0 ? _managersProvider.PersonManager.Get(Record.Person1ID) : null;
            set => SetPartner(true, value);
        }

        public IPerson Secondary
        {
            get => Record.Person2ID > 0 ? _managersProvider.PersonManager.Get(Record.Person2ID) : null;
            set => SetPartner(false, value);
        }

        /// <summary>
        /// Puts the person in the slot (null empties it). The person leaving the slot drops the
        /// relationship, and the person coming in takes it as preferred when they had none.
        /// </summary>
        private void SetPartner(bool primary, IPerson person)
        {
            if (_managersProvider.CheckReadOnly())
                return;

            var old = (primary ? Primary : Secondary) as FtmPerson;
            int id = person == null ? 0 : (int)person.ID;
            if (primary) Record.Person1ID = id; else Record.Person2ID = id;
            Record.Save();

            old?.RemoveRelationship(this);
            (person as FtmPerson)?.AddRelationship(this);
        }

        public RelationshipNature Nature
        {
            get => (RelationshipNature)Record.Nature;
            set
            {
                if (_managersProvider.CheckReadOnly())
                    return;
                Record.Nature = (int)value;
                Record.Save();
            }
        }

        public RelationshipStatus Status
        {
            get => (RelationshipStatus)Record.Status;
            set
            {
                if (_managersProvider.CheckReadOnly())
                    return;
                Record.Status = (int)value;
                Record.Save();
            }
        }

        /// <summary>
        /// The children; sorted, those with an explicit order come first by that order, the others
        /// follow by birth date.
        /// </summary>
        public IList<IChild> GetChildren(bool sort)
        {
            var children = Record.ChildRelationships
                                 .Select(dbChild => (IChild)_managersProvider.FtmChildRelationshipManager.CreateChild(dbChild))
                                 .ToList();
            if (sort)
            {
                var byOrder = new OrderComparer();
                var byBirth = new ChildDateComparer(FactTypeID.Birth);
                children.Sort((x, y) =>
                {
                    int result = byOrder.Compare(x.Order, y.Order);
                    return result != 0 ? result : byBirth.Compare(x, y);
                });
            }
            return children;
        }

        /// <summary>Links the person as a child; these become the child's preferred parents when it had none.</summary>
        public IChild AddChild(IPerson child)
        {
            if (_managersProvider.CheckReadOnly())
                return null;

            var dbChild = ((FtmPerson)child).Record;
            var link = Record.AddChild(dbChild);
            if (dbChild.PreferredChildRelationshipId <= 0)
            {
                dbChild.PreferredChildRelationship = link;
                dbChild.Save();
            }
            return _managersProvider.FtmChildRelationshipManager.CreateChild(link);
        }

        public void RemoveChild(IPerson child)
        {
            if (_managersProvider.CheckReadOnly())
                return;
            Record.RemoveChild(((FtmPerson)child).Record);
        }

        #endregion

        #region Facts

        /// <summary>Built on first access.</summary>
        public FactManager Facts => _facts ?? (_facts = new FtmFactManager(_managersProvider.NextDB.DbFactManager, _managersProvider,
                                                                                _FactCreate, _FactDelete, _FactList, _FactGet, _FactAttach, _FactDetach,
                                                                                _FactGetPreferred, _FactSetPreferred, () => Record.FactCount));

        private static string GetFactCacheKey(int id) => _factString + id;

        private IFact _Inflate(IDbFact dbFact)
        {
            var key = GetFactCacheKey(dbFact.ID);
            var fact = _factCache[key];
            if (fact == null)
            {
                fact = FtmFactInflator.InflateDbFact(_managersProvider, dbFact);
                _factCache.Add(key, fact);
            }
            return fact;
        }

        private IList<IFact> _FactList()
        {
            var facts = Record.Facts.Select(_Inflate).ToList();
            facts.Sort(new FactTypeComparer());
            return facts;
        }

        /// <summary>Null for a fact that belongs to another owner.</summary>
        private IFact _FactGet(FactID id)
        {
            var dbFact = _managersProvider.NextDB.DbFactManager.Get((int)id);
            return dbFact != null && dbFact.LinkId == ID && dbFact.TableId == NextDbRelationshipMetaData.Table.LinkTableID ? _Inflate(dbFact) : null;
        }

        private IFact _FactCreate(FactData data)
        {
            if (_managersProvider.CheckReadOnly())
                return null;
            if ((data.Type.Info & FactTypeInfo.LinkedRelationship) == 0)
                throw new InvalidOperationException("Invalid fact type for a relationship");

            var dbFact = data.IsPreferred ? Record.CreateFactPreferred((int)data.ID, (int)data.Type.ID, false)
                                          : Record.CreateFact((int)data.ID, (int)data.Type.ID);
            if (dbFact == null)
                return null;
            ((FtmFactManager)_managersProvider.FactManager).InitializeDbFactByFactData(dbFact, data);
            dbFact.Save();
            return _Inflate(dbFact);
        }

        private FactData _FactDelete(IFact fact)
        {
            if (_managersProvider.CheckReadOnly())
                return null;
            var dbFact = ((FtmFact)fact).Record;
            var data = ((FtmFactManager)_managersProvider.FactManager).InitializeFactDataByDbFact(new FactData(), dbFact);
            _managersProvider.NextDB.DbFactManager.RemoveObject(dbFact);
            return data;
        }

        private IFact _FactAttach(IFact fact)
        {
            if (_managersProvider.CheckReadOnly())
                return null;
            Record.AddFact(((FtmFact)fact).Record);
            return fact;
        }

        private IFact _FactDetach(IFact fact)
        {
            if (_managersProvider.CheckReadOnly())
                return null;
            Record.Remove(((FtmFact)fact).Record);
            return fact;
        }

        private IFact _FactGetPreferred(FactTypeID factTypeID)
        {
            var dbFact = Record.GetFactPreferred((int)factTypeID);
            return dbFact == null ? null : _Inflate(dbFact);
        }

        /// <summary>A null fact leaves the relationship without a preferred fact of the type.</summary>
        private bool _FactSetPreferred(FactTypeID factTypeID, IFact fact)
        {
            if (_managersProvider.CheckReadOnly())
                return false;
            if (fact != null)
                Record.SetFactPreferred(((FtmFact)fact).Record);
            else
                Record.ClearFactPreferred((int)factTypeID);
            return true;
        }

        #endregion

        /// <summary>Built on first access.</summary>
        public NoteManager Notes => _notes ?? (_notes = new FtmNoteManager<IDbRelationship>(this, _managersProvider.NextDB.DbNoteManager, _managersProvider));

        /// <summary>Built on first access.</summary>
        public MediaManager Media => _media ?? (_media = new FtmMediaManager<IDbRelationship>(_managersProvider, this));

        /// <summary>Built on first access.</summary>
        public CitationManager Citations => _citations ?? (_citations = new MyCitationManager(this, _managersProvider));

        /// <summary>Two objects of the same relationship row are equal.</summary>
        public override bool Equals(object obj) => obj is IRelationship other ? (RelationshipID)ID == other.ID : base.Equals(obj);

        public override int GetHashCode() => ID;

        /// <summary>
        /// The citations of the relationship's facts. A citation is made on a fact, so none is
        /// created here; deleting one deletes it from the fact that cites it.
        /// </summary>
        private class MyCitationManager : FtmCitationManager<IDbRelationship>
        {
            public MyCitationManager(FtmRelationship relationship, IManagersProvider managersProvider)
                : base(relationship, managersProvider, null)
            {
            }

            private IEnumerable<IFact> Facts => ((IFactContainer)_container).Facts.GetAll();

            protected override int GetCount() => Facts.Sum(fact => fact.Citations.Count);

            protected override IList<ICitation> InnerGetAll() => Facts.SelectMany(fact => fact.Citations.GetAll()).ToList();

            protected override ICitation InnerGet(SourceID id) => Find(citation => citation.ID == id);

            protected override ICitation InnerInflate(SourceID id, object dbObj) => InnerGet(id);

            protected override ICitation InnerCreate(CitationData data)
            {
                throw new NotSupportedException("A relationship's citations are created on its facts.");
            }

            protected override CitationData InnerDelete(ICitation item)
            {
                if (_managersProvider.CheckReadOnly())
                    return null;
                var owner = (item as IOwned)?.Owner as ICitationContainer;
                return owner?.Citations.Delete(item);
            }

            public override IEnumerable<ICitation> GetAssociatedCitations() => InnerGetAll();
        }
    }
}
