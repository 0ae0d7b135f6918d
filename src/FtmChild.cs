/*
 * Presents a child-relationship database record as an IChild, linking a person to a parent
 * relationship. The person and the parent relationship are looked up through the managers provider
 * by the ids stored on the record. Each setter does nothing when the provider reports read-only
 * mode, and otherwise writes the field and saves the record at once. A handler on the relationship
 * manager's ChildRelationshipSaved event refreshes this wrapper when its own record is saved, and
 * Dispose removes that handler.
 */
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;


namespace FTM.Data
{
    public class FtmChild : BaseManaged23<DB.IDbChildRelationship>, IChild
    {
        private IManagersProvider _managersProvider;
        private IDbChildRelationshipManager _dbRelationshipManager;

        internal FtmChild(DB.IDbChildRelationship dbRelationship, IDbChildRelationshipManager dbRelationshipManager, IManagersProvider managersProvider)
            : base(dbRelationship)
        {
            _managersProvider = managersProvider;
            _dbRelationshipManager = dbRelationshipManager;

            WeakEventManagerHelper.AddHandler<IDbChildRelationshipManager, DB.DataEventArgs>(_dbRelationshipManager, "ChildRelationshipSaved", DB_ChildRelationshipSaved);
        }

        void DB_ChildRelationshipSaved(object sender, DB.DataEventArgs e)
        {
            // The manager raises this event for every saved child relationship, so only events
            // whose data id matches this record are passed on to OnRecordSaved.
            if (ID.Equals(e.Data.ID))
            {
                this.OnRecordSaved(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                WeakEventManagerHelper.RemoveHandler<IDbChildRelationshipManager, DB.DataEventArgs>(_dbRelationshipManager, "ChildRelationshipSaved", DB_ChildRelationshipSaved);
            }
            base.Dispose(disposing);
        }

        int IOrdered.Order
        {
            get
            {
                return Record.Order;
            }

            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                Record.Order = value;
                Record.Save();
            }
        }

        IPerson IChild.Person
        {
            get
            {
                return _managersProvider.PersonManager.Get(Record.PersonId);
            }
        }

        RelationshipInfo IChild.RelationshipWithFather
        {
            get
            {
                // Nature1 holds the relationship nature toward the father and Nature2 the one
                // toward the mother; the status part is not stored and always reads as the enum
                // default.
                return new RelationshipInfo(default(RelationshipStatus), (RelationshipNature)(short)Record.Nature1);
            }

            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                // Only the nature is written; any status in the assigned value is dropped.
                Record.Nature1 = (int)value.Nature;
                Record.Save();
            }
        }

        RelationshipInfo IChild.RelationshipWithMother
        {
            get
            {
                return new RelationshipInfo(default(RelationshipStatus), (RelationshipNature)(short)Record.Nature2);
            }

            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }

                Record.Nature2 = (int)value.Nature;
                Record.Save();
            }
        }

        public override string ToString()
        {
            // Formats as the child's person followed by the parent relationship found by the
            // record's RelationshipId.
            return string.Format("{0} child of {1}", ((IChild)this).Person, _managersProvider.RelationshipManager.Get((RelationshipID)Record.RelationshipId));
        }
    }
}
