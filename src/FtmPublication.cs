/*
 * Wraps a database publication record as an IPublication, mapping each property to a record field
 * and storing enums as integers. Unlike the master source, each setter saves the record at once
 * through OnModified, with no read-only check and no deferred edit.
 */
using System;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    class FtmPublication : BaseManaged23<IDbPublication>, IPublication
    {
        IManagersProvider _managersProvider;
        
        internal FtmPublication(IManagersProvider managersProvider, IDbPublication dbObj)
            : base(dbObj)
        {
            _managersProvider = managersProvider;
        }

        /// <summary>
        /// Called after every property change, so each assignment results in its own save.
        /// </summary>
        private void OnModified()
        {
            Record.Save();
        }

        #region IPublication Members

        PublicationCategory IPublicationShortInfo.Category
        {
            get { return (PublicationCategory)Record.Category; }
            set { Record.Category = (int)value; OnModified(); }
        }

        string IPublicationShortInfo.Type
        {
            get { return Record.Type; }
            set { Record.Type = value; OnModified(); }
        }

        string IPublicationShortInfo.Name
        {
            get { return Record.Name; }
            set { Record.Name = value; OnModified(); }
        }

        PublicationAttributes IPublicationShortInfo.Attributes
        {
            get { return (PublicationAttributes)Record.Attributes; }
            set { Record.Attributes = (int)value; OnModified(); }
        }

        int IPublicationShortInfo.Context
        {
            get { return Record.Context; }
            set { Record.Context = value; OnModified(); }
        }

        /// <summary>
        /// Size and the create and modify dates have getters only, so they cannot be set through
        /// this type.
        /// </summary>
        int IPublicationShortInfo.Size
        {
            get { return Record.Size; }
        }

        string IPublication.Xml
        {
            get { return Record.Xml; }
            set { Record.Xml = value; OnModified(); }
        }

        DateTime IPublicationInfo.CreateDate
        {
            get { return Record.CreateDate; }
        }

        DateTime IPublicationInfo.ModifyDate
        {
            get { return Record.ModifyDate; }
        }

        PublicationID IIdentifiable<PublicationID>.ID
        {
            get { return (PublicationID)Record.ID; }
        }

        #endregion
        #region IEquatable<IPublication> Members

        /// <summary>
        /// Null is never equal; otherwise the record ID is compared with the other publication's ID
        /// cast to an integer.
        /// </summary>
        bool IEquatable<IPublication>.Equals(IPublication other)
        {
            if (other == null)
            {
                return false;
            }

            return ID == (int)other.ID;
        }

        #endregion
    }
}
