/*
 * Wraps a database web link as an IWebLink with a title, a URL and an owner object passed in at
 * creation. Setters are ignored in read-only mode and otherwise save the record at once. A handler
 * on the web link manager's WebLinkSaved event refreshes this wrapper when its own record is
 * saved. Equality and hashing follow the link's ID.
 */
using System;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;


namespace FTM.Data
{
	internal class FtmWebLink : BaseManaged23<FTM.Data.DB.IDbWebLink>, IWebLink, IEquatable<FtmWebLink>
	{
		private IManagersProvider _managersProvider;
		private object _owner;

		internal FtmWebLink(IManagersProvider managersProvider, DB.IDbWebLink dbWebLink, object owner)
			: base(dbWebLink)
		{
			_managersProvider = managersProvider;
			_owner = owner;

			WeakEventManagerHelper.AddHandler<IDbWebLinkManager, DB.DataEventArgs>(_managersProvider.NextDB.DbWebLinkManager, "WebLinkSaved", DB_WebLinkSaved);
		}

		void DB_WebLinkSaved(object sender, DB.DataEventArgs e)
		{
			// Events for other web links are ignored by comparing ids.
			if (ID.Equals(e.Data.ID))
			{
				this.OnRecordSaved(e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				WeakEventManagerHelper.RemoveHandler<IDbWebLinkManager, DB.DataEventArgs>(_managersProvider.NextDB.DbWebLinkManager, "WebLinkSaved", DB_WebLinkSaved);
			}
			base.Dispose(disposing);
		}

		WebLinkID IIdentifiable<WebLinkID>.ID
		{
			get { return (WebLinkID)Record.ID; }
		}

		string IWebLink.Name
		{
			get
			{
				// The IWebLink name maps to the record's Title field.
				return Record.Title;
			}
			set
			{
				if (_managersProvider.CheckReadOnly())
				{
					return;
				}

				Record.Title = value;
				Record.Save();
			}
		}

		string IWebLink.URL
		{
			get
			{
				return Record.Url;
			}
			set
			{
				if (_managersProvider.CheckReadOnly())
				{
					return;
				}

				Record.Url = value;
				Record.Save();
			}
		}

		object IOwned.Owner
		{
			get { return _owner; }
		}

		#region Override Funcs
		/// <summary>
		/// Two FtmWebLink instances are equal when their IDs match; any other object falls back to
		/// the base class's Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is FtmWebLink)
			{
				return (ID == (obj as FtmWebLink).ID);
			}
			else
			{
				return base.Equals(obj);
			}
		}

		public override int GetHashCode()
		{
			return this.ID;
		}
		#endregion

		#region IEquatable implementation
		public bool Equals(TaldaTor.Shared.Interfaces.IWebLink other)
		{
			// Only another FtmWebLink with the same ID is equal; other IWebLink implementations
			// never are.
			return other is FtmWebLink && ID == (int)other.ID;
		}

		public bool Equals(FtmWebLink other)
		{
			return ID == other.ID;
		}
		#endregion
	}
}
