/*
 * Turns child-relationship records from the database manager into FtmChild objects. The
 * constructor rejects a null provider and keeps both the provider and its
 * NextDB.DbChildRelationshipManager. Get looks up a record by ID, and CreateChild wraps it in an
 * FtmChild that shares that manager and the provider.
 */
using System;
using FTM.Data.CommandDescription;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB;

namespace FTM.Data
{
    public class FtmChildRelationshipManager
    {
        private IDbChildRelationshipManager _dbChildRelationshipManager;

        private IManagersProvider _managersProvider;

        internal FtmChildRelationshipManager(IManagersProvider managersProvider)
        {
            if (managersProvider == null)
                throw new ArgumentNullException("managersProvider");

            _dbChildRelationshipManager = managersProvider.NextDB.DbChildRelationshipManager;
            _managersProvider = managersProvider;
        }


        public IDbChildRelationshipManager DbManager
        {
            get { return _dbChildRelationshipManager; }
        }


        public FtmChild Get(int id)
        {
            return CreateChild(_dbChildRelationshipManager.Get(id));
        }

        internal FtmChild CreateChild(IDbChildRelationship dbRelationship)
        {
            return new FtmChild(dbRelationship, _dbChildRelationshipManager, _managersProvider);
        }
    }
}
