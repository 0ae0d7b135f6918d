/*
 * Nested helpers of DataManager that bridge database records (the NextDB managers) and the
 * higher-level media, note, person and source objects. Each helper reaches both layers through a
 * shared IManagersProvider, turning database ids or records into objects through a manager's Get
 * or Inflate. The filter classes give SourceID.None and PersonID.None the meaning "linked to
 * nothing" and SourceID.Any and PersonID.Any the meaning "linked to something"; any other id means
 * that specific object. The note manager gets note objects from the note collection of the object
 * that owns each note. It drops cache entries when the database raises NoteSaved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.HistoricalWeather;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public sealed partial class DataManager : IHistoricalWeatherContainer, IDataService, IDisposable, IMediaContainer, IGeneralCitationContainer, ITaskContainer, IKinshipManager, IManagersProvider, IKinshipManagerTransactionService, IFactContainer
    {
        private partial class MyMediaManager : MediaManager, IFtmMediaManager, IFtmMediaManagerForMerge
        {
            /// <summary>
            /// Maps each media id stored for the note to its media object through Get; ToList runs
            /// the query at once, so the result does not change if the database changes later.
            /// </summary>
            public IEnumerable<IMedia> GetMediaByNoteId(int noteId)
            {
                return
                    _dbMediaFileManager.GetMediaIdsByNoteId(noteId).Select(mediaId => Get((MediaID)mediaId)).ToList();
            }

            public IEnumerable<IMedia> GetMediaByTagId(int tagId)
            {
                return _dbMediaFileManager.GetMediaIdsByTagId(tagId).Select(mediaId => Get((MediaID)mediaId)).ToList();
            }

            /// <summary>
            /// GetMediaByFileName yields ids, not records, so each id is passed through Get;
            /// FindMediaIdByFileName below returns the same ids without that step.
            /// </summary>
            public IList<IMedia> FindMediaByName(string fileName)
            {
                return _dbMediaFileManager.GetMediaByFileName(fileName).Select(mediaId => Get((MediaID)mediaId)).ToList();
            }

            public IList<int> FindMediaIdByFileName(string fileName)
            {
                return _dbMediaFileManager.GetMediaByFileName(fileName).ToList();
            }

            public override IMedia CreateFolder(string caption, int parentFolderId)
            {
                // The database manager creates the folder record; a null result means nothing was
                // created, and the caller gets null rather than an exception.
                IDbMediaFile mediaFolderObj = _dbMediaFileManager.CreateMediaFolder(caption);
                if (mediaFolderObj == null)
                {
                    return null;
                }

                // Passing the fresh record to Inflate gives it the object to wrap, without a
                // second lookup by id.
                return Inflate((MediaID)mediaFolderObj.ID, mediaFolderObj);
            }

            public override HashSet<int> GetDefaultFoldersIdsFromDefaultName(string defaultName)
            {
                // Callers always get a set back; a null from the database becomes an empty set.
                return _dbMediaFileManager.GetDefaultFoldersIdsFromDefaultName(defaultName) ?? new HashSet<int>();
            }

            public bool HasMediaOfCategory(string categoryName)
            {
                // When categoryName is null, or no media-file tag has that name, tagObj stays null
                // and the check below passes tag id 0.
                IDbTag tagObj = null;
                if (categoryName != null)
                {
                    tagObj = _managersProvider.NextDB.DbTagManager
                                              .GetTag(categoryName, NextDbUtil.MediaFile);
                }

                return _dbMediaFileManager.HasItemsWithTagId(tagObj != null ? tagObj.ID : 0);
            }

            public override IMedia FindMedia(MediaID pid)
            {
                // The lookup works on the PID's string form. A negative result means no match and
                // gives null; otherwise the long id is narrowed to int before Get.
                long mediaObjId = _dbMediaFileManager.GetMediaFileIdByPID(pid.ToString());
                return mediaObjId < 0 ? null : Get((MediaID)(int)mediaObjId);
            }
        }

        /// <summary>
        /// Matches media by the people linked to them: _deep widens direct links (AssociatedPeople)
        /// to AllAssociatedPeople, and the None or Any sentinels test only whether that list is
        /// empty.
        /// </summary>
        private class MediaPersonFilter : IFilter<IMedia>
        {
            private IManagersProvider _managersProvider;

            internal PersonID _personId;

            internal IPerson _person;

            internal bool _deep;

            internal MediaPersonFilter(IManagersProvider managerProvider, PersonID personId, bool deep)
            {
                _managersProvider = managerProvider;
                _personId = personId;
                _deep = deep;
            }

            public bool Match(IMedia m)
            {
                // The cast needs every media object passed in to be an FtmMedia; any other IMedia
                // throws InvalidCastException.
                IDbMediaFile dbMedia = ((FtmMedia)m).Record;
                IList<IDbPerson> dbPeople;
                if (_deep)
                {
                    dbPeople = dbMedia.AllAssociatedPeople;
                }
                else
                {
                    dbPeople = dbMedia.AssociatedPeople;
                }

                if (_personId == PersonID.None)
                {
                    return dbPeople.Count == 0;
                }

                if (_personId == PersonID.Any)
                {
                    return dbPeople.Count > 0;
                }

                // A specific person matches when the database person record for _personId is in
                // the chosen list.
                return
                     dbPeople.Contains(_managersProvider.NextDB.DbPersonManager.Get((int)_personId));
            }

            public IList<IMedia> GetAll()
            {
                if (_personId == PersonID.None)
                {
                    // The sentinel cases use lists kept by the media-file manager, so they do not
                    // walk people.
                    return new List<IDbMediaFile>(_managersProvider.NextDB.DbMediaFileManager.MediaNotLinkedToAnyPerson)
                        .ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
                }

                if ((int)_personId == (int)PersonID.Any)
                {
                    return new List<IDbMediaFile>(_managersProvider.NextDB.DbMediaFileManager.MediaLinkedToAnyPerson)
                        .ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
                }

                IDbPerson dbPerson = _managersProvider.NextDB.DbPersonManager.Get((int)_personId);

                // The person's own media come first. In deep mode the media of each fact and of
                // each fact's citations are added, then those of each relationship, its facts and
                // their citations. Nothing removes duplicates, so media linked at two levels
                // appear twice.
                List<IDbMediaFile> mediaObjs = new List<IDbMediaFile>(dbPerson.MediaFiles);
                if (_deep)
                    foreach (IDbFact dbFact in dbPerson.Facts)
                    {
                        // get media for facts
                        mediaObjs.AddRange(dbFact.MediaFiles);

                        // get media for source of fact
                        foreach (IDbSource dbSource in dbFact.Sources)
                            mediaObjs.AddRange(dbSource.MediaFiles);
                    }

                if (_deep)
                    foreach (IDbRelationship dbRelationship in dbPerson.Relationships)
                    {
                        mediaObjs.AddRange(dbRelationship.MediaFiles);

                        foreach (IDbFact dbFact in dbRelationship.Facts)
                        {
                            mediaObjs.AddRange(dbFact.MediaFiles);

                            foreach (IDbSource dbSource in dbFact.Sources)
                                mediaObjs.AddRange(dbSource.MediaFiles);
                        }
                    }

                return mediaObjs.ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
            }
        }

        /// <summary>
        /// Same scheme as MediaPersonFilter but for master sources; the constructor resolves the
        /// master source once, and the specific-id paths of Match and GetAll rely on it.
        /// </summary>
        private class MediaMasterSourceFilter : IFilter<IMedia>
        {
            private IManagersProvider _managersProvider;

            internal SourceID _sourceId;

            internal IMasterSource _ms;

            internal bool _deep;

            internal MediaMasterSourceFilter(IManagersProvider managersProvider, SourceID sourceId, bool deep)
            {
                _managersProvider = managersProvider;
                _sourceId = sourceId;
                _deep = deep;
                _ms = _managersProvider.SourceManager.Get(_sourceId);
            }

            public bool Match(IMedia m)
            {
                // A media counts as unlinked only when both lookups, through master sources and
                // through their citations, return null; any non-null result, even an empty one,
                // counts as a link.
                if (_sourceId == SourceID.None)
                {
                    // check if media list sources through master citations
                    if (_managersProvider.NextDB.DbMasterSourceManager.GetObjectIDsWhichContainsMedia((int)m.ID) != null)
                    {
                        return false;
                    }

                    // check if media list sources through associated citations
                    if (_managersProvider.NextDB.DbMasterSourceManager.GetAssociatedSourceObjectIDsWhichContainsMedia((int)m.ID) != null)
                    {
                        return false;
                    }

                    return true;
                }

                if (_sourceId == SourceID.Any)
                {
                    if (_managersProvider.NextDB.DbMasterSourceManager.GetObjectIDsWhichContainsMedia((int)m.ID) != null)
                    {
                        return true;
                    }

                    if (_managersProvider.NextDB.DbMasterSourceManager.GetAssociatedSourceObjectIDsWhichContainsMedia((int)m.ID) != null)
                    {
                        return true;
                    }

                    return false;
                }

                // For a specific source, the full media list of the master source is rebuilt for
                // each call, honouring _deep, and then searched for m.
                return (_ms as IMediaContainer).Media.GetAll(_deep).Contains(m);
            }

            public IList<IMedia> GetAll()
            {
                if (_sourceId == SourceID.None)
                {
                    return new List<IDbMediaFile>(_managersProvider.NextDB.DbMediaFileManager.MediaNotLinkedToAnySource)
                        .ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
                }

                if (_sourceId == SourceID.Any)
                {
                    return new List<IDbMediaFile>(_managersProvider.NextDB.DbMediaFileManager.MediaLinkedToAnySource)
                        .ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
                }

                // The database record is fetched again by the resolved master source's id. Deep
                // mode adds the media of each associated citation, again without removing
                // duplicates.
                IDbMasterSource ms = _managersProvider.NextDB.DbMasterSourceManager.Get((int)_ms.ID);
                List<IDbMediaFile> mediaObjs = new List<IDbMediaFile>(ms.MediaFiles);
                if (_deep)
                    foreach (IDbSource dbSource in ms.AssociatedSources)
                        mediaObjs.AddRange(dbSource.MediaFiles);

                return mediaObjs.ConvertAll(dbMedia => _managersProvider.MediaManager.Get((MediaID)dbMedia.ID));
            }
        }

        /// <summary>
        /// Note manager whose notes come from their owners' note lists; it subscribes to the
        /// database's NoteSaved event in the constructor and unsubscribes in Dispose.
        /// </summary>
        private class MyNoteManager : NoteManager
        {
            private IDbNoteManager _noteManager;

            private IManagersProvider _managersProvider;

            public MyNoteManager(IManagersProvider managersProvider) : base(CacheFactory.CreateDefaultCache<INote>())
            {
                _noteManager = managersProvider.NextDB.DbNoteManager;
                _managersProvider = managersProvider;
                _noteManager.NoteSaved += DB_NoteSaved;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Unsubscribing keeps the database manager from holding this manager alive and
                    // calling it after disposal.
                    _noteManager.NoteSaved -= DB_NoteSaved;
                }

                base.Dispose(disposing);
            }

            public IDbNoteManager DbManager
            {
                get { return _noteManager; }
            }

            private void DB_NoteSaved(object sender, DataEventArgs e)
            {
                // Saves that carry NewValues are ignored; only events without them evict the
                // cached note.
                if (e.NewValues != null)
                {
                    return;
                }

                // The removed note is disposed when it is disposable, so the next Get builds a new
                // one from the database.
                string strKey = Cache != null ? GetCacheKey((NoteID)e.Data.ID) : null;
                if (strKey != null)
                {
                    if (Cache.Remove(strKey) is IDisposable toDispose)
                    {
                        toDispose.Dispose();
                    }
                }
            }

            #region overriden functions

            protected override INote InnerInflate(NoteID id, object dbObj)
            {
                INote note = null;

                // get the containing object already inflated
                IDbDataObject dbObject = ((IDbLinkObject)(dbObj as IDbNote)).LinkedDataObject;
                object ftmObject = null;

                // The first matching type wins, so a record that is both a master source and a
                // citation goes to SourceManager. A record of any other type leaves ftmObject
                // null, and the method returns null.
                if (dbObject is IDbPerson) { ftmObject = _managersProvider.PersonManager.Get(dbObject.ID); }
                else if (dbObject is IDbRelationship) { ftmObject = _managersProvider.RelationshipManager.Get((RelationshipID)dbObject.ID); }
                else if (dbObject is IDbFact) { ftmObject = _managersProvider.FactManager.Get((FactID)dbObject.ID); }
                else if (dbObject is IDbTask) { ftmObject = _managersProvider.TaskManager.Get((TaskID)dbObject.ID); }
                else if (dbObject is IDbMediaFile) { ftmObject = _managersProvider.MediaManager.Get((MediaID)dbObject.ID); }
                else if (dbObject is IDbMasterSource) { ftmObject = _managersProvider.SourceManager.Get((SourceID)dbObject.ID); }
                else if (dbObject is IDbSource) { ftmObject = _managersProvider.CitationManager.Get((SourceID)dbObject.ID); }

                // Asking the owner's Notes collection for the id returns the instance that owner
                // holds, so one note never has two live objects.
                if (ftmObject != null)
                {
                    // locate the already inflated note object by the note ID
                    note = ((INoteContainer)ftmObject).Notes.Get((NoteID)((IDbNote)dbObj).ID);
                }

                return note;
            }

            /// <summary>
            /// Notes cannot be created through this manager: read-only mode returns null, and
            /// otherwise the call throws.
            /// </summary>
            protected override INote InnerCreate(NoteData data)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                throw new InvalidOperationException("Must create a note from the owning object");
            }

            /// <summary>
            /// Deleting follows the same rule as creating: null in read-only mode, an exception
            /// otherwise.
            /// </summary>
            protected override NoteData InnerDelete(INote item)
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return null;
                }

                throw new InvalidOperationException("Must delete a note from the owning object");
            }

            protected override IList<INote> InnerGetAll()
            {
                // Each database note goes through Inflate together with its record, so
                // InnerInflate can reach the owner without another lookup.
                List<IDbNote> dbNotes = new List<IDbNote>(_noteManager.GetAll());
                return dbNotes.ConvertAll(dbNote => Inflate((NoteID)dbNote.ID, dbNote));
            }

            protected override INote InnerGet(NoteID id)
            {
                // An id with no database note gives null instead of an exception.
                IDbNote dbNote = _noteManager.Get((int)id);
                if (dbNote != null)
                {
                    return Inflate((NoteID)dbNote.ID, dbNote);
                }

                return null;
            }

            #endregion overriden functions

            public override int Count
            {
                // The count comes from the database's object count, not from how many notes are
                // cached.
                get { return DbManager.ObjectsCount; }
            }
        }

        /// <summary>
        /// Matches people linked to one media object: directly, or, with _deep, through
        /// GetAllAssociatedPeople called with true.
        /// </summary>
        internal class PersonMediaFilter : IFilter<IPerson>
        {
            private IManagersProvider _managersProvider;
            internal IMedia _media;

            internal bool _deep;

            internal PersonMediaFilter(IManagersProvider managersProvider, IMedia media, bool deep)
            {
                _managersProvider = managersProvider;
                _media = media;
                _deep = deep;
            }

            /// <summary>
            /// The full list of associated people is rebuilt for each call, so running Match over
            /// many people repeats the database query each time.
            /// </summary>
            public bool Match(IPerson p)
            {
                return GetAllAssosiatedPersons().Contains(p);
            }

            private IList<IPerson> GetAllAssosiatedPersons()
            {
                List<IDbPerson> dbPersons;

                // A null media gives an empty list, so Match returns false for every person.
                if (_media != null)
                {
                    if (_deep)
                    {
                        dbPersons = new List<IDbPerson>(_managersProvider.NextDB.DbMediaLinkManager.GetAllAssociatedPeople(((FtmMedia)_media).Record, true));
                    }
                    else
                    {
                        dbPersons = new List<IDbPerson>(_managersProvider.NextDB.DbMediaLinkManager.GetAssociatedPeople(((FtmMedia)_media).Record));
                    }
                }
                else
                {
                    dbPersons = new List<IDbPerson>();
                }

                return dbPersons.ConvertAll(dbPerson => _managersProvider.PersonManager.Get(dbPerson.ID));
            }

            /// <summary>
            /// Only Match is supported; listing the people for a media goes elsewhere.
            /// </summary>
            public IList<IPerson> GetAll()
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Matches people that have at least one media, counted deep or only direct as _deep says.
        /// </summary>
        internal class PersonAnyMediaFilter : IFilter<IPerson>
        {
            private IManagersProvider _managersProvider;

            private bool _deep;

            internal PersonAnyMediaFilter(IManagersProvider managersProvider, bool deep)
            {
                _managersProvider = managersProvider;
                _deep = deep;
            }

            public bool Match(IPerson p)
            {
                // The person must also be an IMediaContainer; the count includes media of its
                // facts and relationships when _deep is set.
                return (p as IMediaContainer).Media.GetAll(_deep).Count > 0;
            }

            public IList<IPerson> GetAll()
            {
                List<IDbPerson> idbPeople = new List<IDbPerson>();
                if (_deep)
                {
                    // Deep mode uses the person manager's prepared list of people with media;
                    // otherwise every person is scanned and kept only if it has direct media
                    // files.
                    idbPeople = new List<IDbPerson>(_managersProvider.NextDB.DbPersonManager.AllPeopleWithMedia);
                }
                else
                {
                    idbPeople = new List<IDbPerson>();
                    foreach (IDbPerson person in _managersProvider.NextDB.DbPersonManager.GetAll())
                    {
                        if (person.MediaFiles.Count > 0)
                        {
                            idbPeople.Add(person);
                        }
                    }
                }

                // Each database person is turned into its person object by id.
                return idbPeople.ConvertAll(dbPerson => _managersProvider.PersonManager.Get(dbPerson.ID));
            }
        }

        private partial class PersonCitationFilter : IFilter<IPerson>
        {
            private IManagersProvider _managersProvider;
            private SourceID _id;

            /// <summary>
            /// Both values are only stored; each call to Match reads the person's citations afresh.
            /// </summary>
            public PersonCitationFilter(IManagersProvider managersProvider, SourceID id)
            {
                _managersProvider = managersProvider;
                _id = id;
            }

            /// <summary>
            /// SourceID.None matches people with no citations, and SourceID.Any matches people with
            /// at least one. Any other id matches people who hold a citation with that id.
            /// </summary>
            public bool Match(IPerson p)
            {
                if (_id == SourceID.None)
                {
                    return ((ICitationContainer)p).Citations.Count == 0;
                }

                if (_id == SourceID.Any)
                {
                    return ((ICitationContainer)p).Citations.Count > 0;
                }

                // The person's citations are compared by id, so any citation object with the same
                // id as _id counts.
                return ((ICitationContainer)p).Citations.GetAll().Select(cit => cit.ID).Contains(_id);
            }
        }
    }
}
