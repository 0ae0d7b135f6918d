/*
 * Adds the citation, repository, fact, publication and task side of the data manager: it builds
 * predicates that filter repositories and citations, and it creates the repository, citation and
 * task managers on first use. Each predicate is built once and then queries the database managers
 * under NextDB each time it is called. The special IDs None and Any get inline lambdas, and any
 * other ID goes to a dedicated filter object. A nested fact manager serves facts from the database
 * fact manager and keeps a count of each description, which it updates from the database FactSaved
 * event after the first load. A nested publication manager maps publication records to
 * IPublication objects, and two filter classes select master sources by citation or by media file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.HistoricalWeather;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public sealed partial class DataManager : TaldaTor.Shared.HistoricalWeather.IHistoricalWeatherContainer, TaldaTor.Shared.Interfaces.IDataService, System.IDisposable, TaldaTor.Shared.Interfaces.IMediaContainer, TaldaTor.Shared.Interfaces.IGeneralCitationContainer, TaldaTor.Shared.Interfaces.ITaskContainer, TaldaTor.Shared.Interfaces.IKinshipManager, FTM.Data.IManagersProvider, TaldaTor.Shared.IKinshipManagerTransactionService, TaldaTor.Shared.Interfaces.IFactContainer
    {
        /// <summary>
        /// Holds the category name used for trace output from this class.
        /// </summary>
        internal class TraceCategory
        {
            public const string General = "DataManager";
        }

        /// <summary>
        /// With None, a repository matches only if none of its master sources has an associated
        /// citation. With Any, the test is reversed. Each call of these predicates walks every
        /// master source, so filtering N repositories costs N full scans. Any other ID goes to
        /// RepositoryCitationFilter.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.IRepository> TaldaTor.Shared.Interfaces.IDataService.FilterRepository_ByCitation(TaldaTor.Shared.Interfaces.SourceID id)
        {
            if (id == TaldaTor.Shared.Interfaces.SourceID.None)
                return new System.Predicate<TaldaTor.Shared.Interfaces.IRepository>((TaldaTor.Shared.Interfaces.IRepository r) => {
                    foreach (FTM.Data.DB.IDbMasterSource dbMasterSource in _dbNext.DbMasterSourceManager.GetAll())
                    {
                        // A master source counts only when it belongs to this repository and at
                        // least one citation is attached to it; a master source with no citations
                        // does not settle the result.
                        if ((TaldaTor.Shared.Interfaces.RepositoryID)dbMasterSource.RepositoryID == r.ID && _dbNext.DbCitationManager.GetAssociatedSources(dbMasterSource).Count > 0)
                        {
                            return false;
                        }
                    }
                    return true;
                });
            if (id == TaldaTor.Shared.Interfaces.SourceID.Any)
                return new System.Predicate<TaldaTor.Shared.Interfaces.IRepository>((TaldaTor.Shared.Interfaces.IRepository r) => {
                    foreach (FTM.Data.DB.IDbMasterSource dbMasterSource in _dbNext.DbMasterSourceManager.GetAll())
                    {
                        if ((TaldaTor.Shared.Interfaces.RepositoryID)dbMasterSource.RepositoryID == r.ID && _dbNext.DbCitationManager.GetAssociatedSources(dbMasterSource).Count > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                });
            return new System.Predicate<TaldaTor.Shared.Interfaces.IRepository>(new DataManager.RepositoryCitationFilter(this, id).Match);
        }

        /// <summary>
        /// Created on first access and reused on later calls.
        /// </summary>
        public TaldaTor.Shared.RepositoryManager Repositories
        {
            get
            {
                if (this._repositories == null)
                {
                    this._repositories = new FTM.Data.FtmRepositoryManager(this);
                }
                return this._repositories;
            }
        }

        public TaldaTor.Shared.GeneralCitationManager Citations
        {
            get
            {
                // The disposal check runs before the cached manager is created or returned.
                this.CheckDisposed();
                if (this._citations == null)
                {
                    this._citations = new DataManager.MyCitationManager(this);
                }
                return this._citations;
            }
        }


        /// <summary>
        /// Matches every citation, so it gives the unfiltered set.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_All()
        {
            CheckDisposed();
            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                return true;
            }
            );
        }

        /// <summary>
        /// Matches only the citation whose ID equals the given ID.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_ByID(TaldaTor.Shared.Interfaces.SourceID id)
        {
            CheckDisposed();
            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                return c.ID == id;
            }
            );
        }

        /// <summary>
        /// None matches citations with no master source, or whose master source has no repository.
        /// Any needs both to be present. Any other repository ID goes to CitationRepositoryFilter.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_ByRepository(TaldaTor.Shared.Interfaces.RepositoryID id)
        {
            CheckDisposed();

            if (id == TaldaTor.Shared.Interfaces.RepositoryID.None)
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return c.Master == null || c.Master.Repository == null;
                }
                );
            if (id == TaldaTor.Shared.Interfaces.RepositoryID.Any)
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return c.Master != null && c.Master.Repository != null;
                }
                );
            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>(new DataManager.CitationRepositoryFilter(this, id).Match);
        }

        /// <summary>
        /// Unlike the other filters, the None and Any checks run inside the predicate on every
        /// call. A specific ID matches only citations whose master source has that ID, and
        /// citations with no master never match.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_ByMasterSource(TaldaTor.Shared.Interfaces.SourceID id)
        {
            CheckDisposed();

            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                if (id == TaldaTor.Shared.Interfaces.SourceID.None)
                    return c.Master == null;
                else if (id == TaldaTor.Shared.Interfaces.SourceID.Any)
                    return c.Master != null;
                else
                    return c.Master != null && id == c.Master.ID;

            }
            );
        }

        /// <summary>
        /// Each call looks up the citation's database record by casting its ID to int and then
        /// counts the people linked to it. None keeps citations with zero linked people, and Any
        /// keeps those with at least one.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_ByPerson(TaldaTor.Shared.Interfaces.PersonID id)
        {
            CheckDisposed();

            if (id == TaldaTor.Shared.Interfaces.PersonID.None)
            {
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return this.NextDB.DbPersonManager.GetAssociatedPeople(this.NextDB.DbCitationManager.Get((int)c.ID)).Count == 0;
                }
                );
            }
            if (id == TaldaTor.Shared.Interfaces.PersonID.Any)
            {
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return this.NextDB.DbPersonManager.GetAssociatedPeople(this.NextDB.DbCitationManager.Get((int)c.ID)).Count > 0;
                }
                );
            }
            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>(new DataManager.CitationPersonFilter(this, id).Match);
        }

        /// <summary>
        /// These predicates need the citation object to also implement IMediaContainer, because
        /// they read its Media count directly. None keeps citations with no media, and Any keeps
        /// those with at least one media item.
        /// </summary>
        System.Predicate<TaldaTor.Shared.Interfaces.ICitation> TaldaTor.Shared.Interfaces.IDataService.FilterCitation_ByMedia(TaldaTor.Shared.Interfaces.MediaID id)
        {
            CheckDisposed();

            if (id == TaldaTor.Shared.Interfaces.MediaID.None)
            {
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return (c as TaldaTor.Shared.Interfaces.IMediaContainer).Media.Count == 0;
                }
                );
            }
            if (id == TaldaTor.Shared.Interfaces.MediaID.Any)
            {
                return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>((TaldaTor.Shared.Interfaces.ICitation c) => {
                    return (c as TaldaTor.Shared.Interfaces.IMediaContainer).Media.Count > 0;
                }
                );
            }
            return new System.Predicate<TaldaTor.Shared.Interfaces.ICitation>(new DataManager.CitationMediaFilter(this, id).Match);
        }

        /// <summary>
        /// Counts how many of the four flags are true, so the score runs from 0 to 4. A null flag
        /// counts as false. For example, original=true, clear=null, primary=true, direct=false
        /// gives 2.
        /// </summary>
        int TaldaTor.Shared.Interfaces.IDataService.CalculateEvidenceScore(bool? original, bool? clear, bool? primary, bool? direct)
        {
            this.CheckDisposed();
            int num = 0;
            if (original.GetValueOrDefault())
            {
                num++;
            }
            if (clear.GetValueOrDefault())
            {
                num++;
            }
            if (primary.GetValueOrDefault())
            {
                num++;
            }
            if (direct.GetValueOrDefault())
            {
                num++;
            }
            return num;
        }

        /// <summary>
        /// Builds a temporary SourceCitation from the detail, the citation text and the master
        /// source, then formats it with the default citation format using the "FRN" key.
        /// </summary>
        [System.Obsolete("This method is no longer supported")]
        string TaldaTor.Shared.Interfaces.IDataService.GenerateCitationFootnote(TaldaTor.Shared.Interfaces.IMasterSource masterSource, TaldaTor.Shared.Interfaces.IRepository repository, string detail, string citation)
        {
            this.CheckDisposed();
            TaldaTor.Shared.Data.SourceCitation sourceCitation = new TaldaTor.Shared.Data.SourceCitation();
            sourceCitation.Location = detail;
            sourceCitation.CitationText = citation;
            if (!string.IsNullOrEmpty(citation))
            {
                // The Text flag is added only when citation text is given, so an empty or null
                // citation leaves Info without it.
                sourceCitation.Info |= TaldaTor.Shared.Interfaces.CitationInfo.Text;
            }
            sourceCitation.Master = masterSource;
            return TaldaTor.Shared.Data.CitationFormatInfo.Default.Format("FRN", sourceCitation, null);
        }

        /// <summary>
        /// Same approach as the footnote method, but only the detail and master source are set, and
        /// the "SRN" format key is used.
        /// </summary>
        [System.Obsolete("This method is no longer supported")]
        string TaldaTor.Shared.Interfaces.IDataService.GenerateCitationAbbreviation(TaldaTor.Shared.Interfaces.IMasterSource masterSource, string detail)
        {
            this.CheckDisposed();
            TaldaTor.Shared.Data.SourceCitation sourceCitation = new TaldaTor.Shared.Data.SourceCitation();
            sourceCitation.Location = detail;
            sourceCitation.Master = masterSource;
            return TaldaTor.Shared.Data.CitationFormatInfo.Default.Format("SRN", sourceCitation, null);
        }

        /// <summary>
        /// Created on first access and reused on later calls.
        /// </summary>
        public TaldaTor.Shared.TaskManager Tasks
        {
            get
            {
                if (this._tasks == null)
                {
                    this._tasks = new DataManager.MyTaskManager(this);
                }
                return this._tasks;
            }
        }

        /// <summary>
        /// Serves facts read-only through the manager interface. Create, delete, attach, detach and
        /// the preferred-fact calls are rejected, because facts must be changed through the person
        /// or relationship that owns them. It also keeps a cache mapping each description to how
        /// many facts use it.
        /// </summary>
        private class MyFactManager : FTM.Data.FtmFactManager
        {
            /// <summary>
            /// Fact type IDs whose descriptions are left out of the description list. The same
            /// array is passed to the initial database query and checked on every save event, so
            /// the first load and later updates follow the same rule.
            /// </summary>
            private static readonly int[] _factsToExcludeFromDescriptions = new int[]
            {
                CoreFactTypeId.Name,
                CoreFactTypeId.Sex,
                CoreFactTypeId.AlsoKnownAs,
                53,
                64,
                82,
                85,
                59,
                50,
                54,
                65,
                51
            };

            /// <summary>
            /// Maps description text to the number of included facts that use it. It stays null
            /// until GetDescriptions loads it, and save events change nothing while it is null.
            /// </summary>
            private IDictionary<string, int> _descriptions;
            /// <summary>
            /// Guards every read and write of the description map.
            /// </summary>
            private object _syncObj = new object();
            
            /// <summary>
            /// The delegates are set before the FactSaved handler is attached. Call Unsibscribe
            /// when the manager is dropped, so the database manager no longer keeps a reference to
            /// it.
            /// </summary>
            public MyFactManager(FTM.Data.IManagersProvider managersProvider) : base(managersProvider.NextDB.DbFactManager, managersProvider)
            {
                this.Initialize();
                this.DbManager.FactSaved += new EventHandler<FTM.Data.DB.DataEventArgs>(this.DB_FactSaved);
            }
            
            /// <summary>
            /// Removing a newly built delegate works because delegate equality compares the target
            /// and the method, so it matches the delegate added in the constructor.
            /// </summary>
            public void Unsibscribe()
            {
                this.DbManager.FactSaved -= new EventHandler<FTM.Data.DB.DataEventArgs>(this.DB_FactSaved);
            }

            /// <summary>
            /// Fills in the operation delegates that the FtmFactManager base class calls.
            /// </summary>
            private void Initialize()
            {
                _Create = (data) =>
                {
                    // When CheckReadOnly returns true the call yields null; otherwise it throws,
                    // sending callers to the owning person or relationship.
                    if (ManagersProvider.CheckReadOnly()) return null;
                    throw new InvalidOperationException("Must create a fact from the owning object");
                };
                _Delete = (fact) =>
                {
                    if (ManagersProvider.CheckReadOnly()) return null;
                    throw new InvalidOperationException("Must delete a fact from the owning object");
                };
                _List = () =>
                {
                    // Copies every database fact into a list and inflates each one through
                    // _Inflate.
                    return new List<FTM.Data.DB.IDbFact>(this.DbManager.GetAll()).ConvertAll<IFact>((dbFact) =>
                    {
                        return this._Inflate(dbFact);
                    });
                };
                // The fact ID is cast to the database's int key. A missing record gives null
                // instead of an exception.
                _Get = (id) =>
                {
                    FTM.Data.DB.IDbFact dbFact = this.DbManager.Get((int)id);
                    if (dbFact != null)
                    {
                        return this._Inflate(dbFact);
                    }
                    return null;
                };
                _Attach = (fact) =>
                {
                    if (ManagersProvider.CheckReadOnly()) return null;
                    throw new InvalidOperationException("Cannot attach a fact to the data manager");
                };
                _Detach = (fact) =>
                {
                    if (ManagersProvider.CheckReadOnly()) return null;
                    throw new InvalidOperationException("Cannot detach a fact from the data manager");
                };
                _GetPreferred = (type) =>
                {
                    if (ManagersProvider.CheckReadOnly()) return null;
                    throw new InvalidOperationException();
                };
                // Returns false instead of null, because this delegate's result is a bool.
                _SetPreferred = (type, fact) => {
                    if (ManagersProvider.CheckReadOnly()) return false;
                    throw new InvalidOperationException();
                };
                // Reads the count straight from the database manager without inflating any facts.
                _GetCount = () =>
                {
                    return this.DbManager.ObjectsCount;
                };
            }

            /// <summary>
            /// Asks the database for the facts of one type only, then inflates each one through
            /// _Inflate.
            /// </summary>
            public override IList<IFact> FindAll(FactTypeID factTypeID)
            {
                return new List<FTM.Data.DB.IDbFact>(base.DbManager.GetAllFactsOfType((int)factTypeID)).ConvertAll<IFact>((dbFact) =>
                {
                    return this._Inflate(dbFact);
                });
            }

            /// <summary>
            /// Does nothing when the map is not loaded yet, the text is empty, or the text is
            /// unknown. A key is removed when its count reaches zero; for example, "Farmer" at 1
            /// drops to 0 and disappears from GetDescriptions.
            /// </summary>
            private void DecrementDescriptionCount(string desc)
            {
                lock (this._syncObj)
                {
                    if (this._descriptions != null && !string.IsNullOrEmpty(desc))
                    {
                        if (this._descriptions.ContainsKey(desc))
                        {
                            this._descriptions[desc]--;
                            if (this._descriptions[desc] == 0)
                            {
                                this._descriptions.Remove(desc);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Does nothing before the map is loaded or for empty text. New text starts at a count
            /// of 1.
            /// </summary>
            private void IncrementDescriptionCount(string desc)
            {
                lock (this._syncObj)
                {
                    if (this._descriptions != null && !string.IsNullOrEmpty(desc))
                    {
                        if (this._descriptions.ContainsKey(desc))
                        {
                            this._descriptions[desc]++;
                        }
                        else
                        {
                            this._descriptions.Add(desc, 1);
                        }
                    }
                }
            }

            /// <summary>
            /// First passes the save event to the FtmFact for that ID, if it can be found. Then it
            /// updates the description counts, but only when column 8 changes. For example, when a
            /// fact's description changes from "Farmer" to "Miner", "Farmer" is decremented and
            /// "Miner" is incremented.
            /// </summary>
            private void DB_FactSaved(object sender, FTM.Data.DB.DataEventArgs e)
            {
                FTM.Data.FtmFact fact = this.Get((FactID)e.Data.ID) as FtmFact;
                if (fact != null)
                {
                    fact.OnRecordSaved(e);
                }
                // The old description leaves the counts only if the old type in column 3 is
                // included. A null description becomes an empty string, which the counters ignore.
                if (e.OldValues != null && (e.Data as NextDbRecord).IsColumnChanging(8, e.OldValues, e.NewValues) && IncludeDescription(FTM.Data.DF.Utils.IntegralUnboxing.ToInt32(e.OldValues[3])))
                {
                    string desc = (string)e.OldValues[8] ?? string.Empty;
                    DecrementDescriptionCount(desc);
                }
                // Checked separately from the old side, so if a fact's type changes into or out of
                // the excluded set, only one side of the change is counted.
                if (e.NewValues != null && (e.Data as NextDbRecord).IsColumnChanging(8, e.OldValues, e.NewValues) && IncludeDescription(FTM.Data.DF.Utils.IntegralUnboxing.ToInt32(e.NewValues[3])))
                {
                    string desc = (string)e.NewValues[8] ?? string.Empty;
                    IncrementDescriptionCount(desc);
                }
            }

            /// <summary>
            /// Returns null for a null record. A fact linked to a person or a relationship is
            /// replaced by the owner's own fact instance, so callers and the owner share one
            /// object. If the owner cannot be found, the first inflated fact is returned. Facts
            /// with any other link are inflated and stored in FactCache.
            /// </summary>
            private IFact _Inflate(FTM.Data.DB.IDbFact dbObj)
            {
                if (dbObj == null)
                    return null;
                
                IFact fact = null;
                fact = FtmFactInflator.InflateDbFact(ManagersProvider, dbObj);
                if (dbObj.TableId == NextDbPersonMetaData.Table.LinkTableID)
                {
                    // The person manager is cast to its integral-ID form so it can be looked up by
                    // the record's int LinkId.
                    IPerson person = ((TaldaTor.Shared.Manager2IntegralID<IPerson, PersonData>)base.ManagersProvider.PersonManager).Get(dbObj.LinkId);
                    if (person != null)
                    {
                        fact = person.Facts.Get((FactID)dbObj.ID);
                    }
                }
                else if (dbObj.TableId == NextDbRelationshipMetaData.Table.LinkTableID)
                {
                    IRelationship relationship = base.ManagersProvider.RelationshipManager.Get((RelationshipID)dbObj.LinkId);
                    if (relationship != null)
                    {
                        fact = relationship.Facts.Get((FactID)dbObj.ID);
                    }
                }
                else 
                {
                    fact = FtmFactInflator.InflateDbFact(ManagersProvider, dbObj);
                    // The cache key is the prefix plus the record ID, for example "Fact:42".
                    base.FactCache.Add("Fact:" + dbObj.ID.ToString(), fact);
                }
                return fact;
            }

            /// <summary>
            /// Returns true unless the type is in the exclusion array; the lookup is a linear
            /// search over that short array.
            /// </summary>
            private static bool IncludeDescription(int type)
            {
                return !DataManager.MyFactManager._factsToExcludeFromDescriptions.Contains(type);
            }

            /// <summary>
            /// Loads the map from the database on the first call, while holding the lock. If the
            /// load fails, the map is reset to null and the exception is rethrown, so the next call
            /// tries the load again. The caller gets a new list of the keys, not the live map.
            /// </summary>
            public override IList<string> GetDescriptions()
            {
                lock (this._syncObj)
                {
                    if (this._descriptions == null)
                    {
                        try
                        {
                            this._descriptions = this.ManagersProvider.NextDB.DbFactManager.GetFactDescriptions(DataManager.MyFactManager._factsToExcludeFromDescriptions);
                        }
                        catch
                        {
                            this._descriptions = null;
                            throw;
                        }
                    }
                }
                return new List<string>(this._descriptions.Keys);
            }
        }
        /// <summary>
        /// Passes null to the base constructor and gets every record from the provider's database
        /// publication manager.
        /// </summary>
        private class MyPublicationManager : TaldaTor.Shared.PublicationManager
        {
            private FTM.Data.IManagersProvider _managersProvider;
            private FTM.Data.NextDB.Managers.IDbPublicationManager _dbPublicationManager;
            public FTM.Data.NextDB.Managers.IDbPublicationManager DbManager
            {
                get
                {
                    return this._dbPublicationManager;
                }
            }

            public MyPublicationManager(FTM.Data.IManagersProvider managersProvider) : base(null)
            {
                this._managersProvider = managersProvider;
                _dbPublicationManager = managersProvider.NextDB.DbPublicationManager;
            }

            public override IList<TaldaTor.Shared.Interfaces.IPublicationShortInfo> GetAllInfo()
            {
                // Publication summaries are only available when the database manager also
                // implements IPublicationInfoManager; otherwise the result is an empty list.
                if (!(this.DbManager is FTM.Data.NextDB.Managers.IPublicationInfoManager dbInfoManager))
                    return new List<TaldaTor.Shared.Interfaces.IPublicationShortInfo>();
                return dbInfoManager.EnumeratePublicationShortInfo().ToList();
            }

            /// <summary>
            /// Returns null when the database manager cannot give summaries.
            /// </summary>
            public override IPublicationShortInfo GetInfo(PublicationID id)
            {
                if (!(this.DbManager is FTM.Data.NextDB.Managers.IPublicationInfoManager dbInfoManager))
                    return null;
                return dbInfoManager.GetPublicationShortInfo(id);
            }

            /// <summary>
            /// Returns the default string, which is null, when summaries are not supported.
            /// </summary>
            public override string GetType(PublicationID id)
            {
                if (this.DbManager is FTM.Data.NextDB.Managers.IPublicationInfoManager dbInfoManager)
                    return dbInfoManager.GetType(id);
                return default;
            }

            /// <summary>
            /// Returns null when CheckReadOnly returns true. Otherwise it creates a record, copies
            /// the data into it, and inflates it through the base class.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.IPublication InnerCreate(TaldaTor.Shared.Interfaces.PublicationData data)
            {
                if (_managersProvider.CheckReadOnly()) return null;
                FTM.Data.DB.IDbPublication record = _managersProvider.NextDB.DbPublicationManager.CreatePublication();
                _managersProvider.NextDB.DbPublicationManager.InitializeDbPublicationWithPublicationData(record, data);
                return base.Inflate((PublicationID)record.ID, record);
            }
            /// <summary>
            /// The item must be an FtmPublication, because the cast reads its Record. The record's
            /// values are copied into a new PublicationData before the record is removed, so the
            /// returned data still holds them after the record is gone.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.PublicationData InnerDelete(TaldaTor.Shared.Interfaces.IPublication item)
            {
                if (_managersProvider.CheckReadOnly()) return null;
                FTM.Data.DB.IDbPublication record = ((FtmPublication)item).Record;
                TaldaTor.Shared.Interfaces.PublicationData result = new TaldaTor.Shared.Interfaces.PublicationData();
                FTM.Data.NextDB.Managers.DbPublicationManager.InitializePublicationDataWithDbPublication(result, record);
                _managersProvider.NextDB.DbPublicationManager.RemoveObject(record);
                return result;
            }
            /// <summary>
            /// Copies all publication records into a list and inflates each one through the base
            /// class.
            /// </summary>
            protected override System.Collections.Generic.IList<TaldaTor.Shared.Interfaces.IPublication> InnerGetAll()
            {
                return new System.Collections.Generic.List<FTM.Data.DB.IDbPublication>(_managersProvider.NextDB.DbPublicationManager.GetAll()).ConvertAll<TaldaTor.Shared.Interfaces.IPublication>((System.Converter<FTM.Data.DB.IDbPublication, TaldaTor.Shared.Interfaces.IPublication>)((dbPublication) =>
                {
                    return base.Inflate((PublicationID)dbPublication.ID, dbPublication);
                }));
            }
            /// <summary>
            /// Returns null when no record has that ID.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.IPublication InnerGet(PublicationID id)
            {
                FTM.Data.DB.IDbPublication dbPublication = _managersProvider.NextDB.DbPublicationManager.Get((int)id);
                if (dbPublication != null)
                {
                    return base.Inflate((PublicationID)dbPublication.ID, dbPublication);
                }
                return null;
            }

            /// <summary>
            /// Follows the provider's read-only state.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return this._managersProvider.IsReadOnly;
                }
            }

            /// <summary>
            /// Wraps the record in an FtmPublication; an object that is not an IDbPublication is
            /// passed in as null.
            /// </summary>
            protected override TaldaTor.Shared.Interfaces.IPublication InnerInflate(TaldaTor.Shared.Interfaces.PublicationID id, object dbObj)
            {
                return new FTM.Data.FtmPublication(this._managersProvider, dbObj as FTM.Data.DB.IDbPublication);
            }

            /// <summary>
            /// Reads the count from the database manager without inflating any publications.
            /// </summary>
            public override int Count
            {
                get { return this.DbManager.ObjectsCount; }
            }
        }
        /// <summary>
        /// Selects the master sources linked to one citation. The citation is looked up once, when
        /// the filter is built.
        /// </summary>
        private class MasterSourceCitationFilter : IFilter<TaldaTor.Shared.Interfaces.IMasterSource>
        {
            private FTM.Data.IManagersProvider _managersProvider;
            private TaldaTor.Shared.Interfaces.ICitation _citation;
            
            internal MasterSourceCitationFilter(FTM.Data.IManagersProvider managersProvider, TaldaTor.Shared.Interfaces.SourceID citationID)
            {
                _managersProvider = managersProvider;
                _citation = _managersProvider.CitationManager.Get(citationID);
            }

            public bool Match(TaldaTor.Shared.Interfaces.IMasterSource ms)
            {
                // Each call fetches both database records again and checks whether this master
                // source's associated citations include the filter's citation.
                FTM.Data.DB.IDbSource dbCitation = _managersProvider.NextDB.DbCitationManager.Get((int)_citation.ID);
                FTM.Data.DB.IDbMasterSource dbMS = _managersProvider.NextDB.DbMasterSourceManager.Get((int)ms.ID);
                return _managersProvider.NextDB.DbCitationManager.GetAssociatedSources(dbMS).Contains(dbCitation);
            }

            /// <summary>
            /// A citation has at most one master source, so the list has zero or one item.
            /// </summary>
            public System.Collections.Generic.IList<TaldaTor.Shared.Interfaces.IMasterSource> GetAll()
            {
                List<TaldaTor.Shared.Interfaces.IMasterSource> list = new List<TaldaTor.Shared.Interfaces.IMasterSource>();
                
                if (_citation.Master != null)
                {
                    list.Add(_citation.Master);
                }
                return list;
            }
        }

        /// <summary>
        /// Selects master sources that hold a media file directly. When deep is true, it also
        /// selects master sources whose citations hold that file.
        /// </summary>
        private class MasterSourceMediaFilter : IFilter<TaldaTor.Shared.Interfaces.IMasterSource>
        {
            private FTM.Data.IManagersProvider _managersProvider;
            private FTM.Data.DB.IDbMediaFile _dbMedia;
            private bool _deep;
            
            internal MasterSourceMediaFilter(FTM.Data.IManagersProvider managersProvider, TaldaTor.Shared.Interfaces.MediaID id, bool deep)
            {
                _managersProvider = managersProvider;
                _dbMedia = _managersProvider.NextDB.DbMediaFileManager.Get((int)id);
                this._deep = deep;
            }

            /// <summary>
            /// The direct media check runs first. The master's citations are searched only when
            /// deep is true and the direct check failed.
            /// </summary>
            public bool Match(TaldaTor.Shared.Interfaces.IMasterSource ms)
            {
                FTM.Data.DB.IDbMasterSource dbMasterSource = _managersProvider.NextDB.DbMasterSourceManager.Get((int)ms.ID);
                if (dbMasterSource.MediaFiles.Contains(this._dbMedia))
                {
                    return true;
                }
                if (this._deep)
                {
                    System.Collections.Generic.IList<FTM.Data.DB.IDbSource> citations = _managersProvider.NextDB.DbCitationManager.GetAssociatedSources(dbMasterSource);
                    foreach (FTM.Data.DB.IDbSource dbCitation in citations)
                    {
                        if (dbCitation.MediaFiles.Contains(this._dbMedia))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Collects the master sources that hold the media directly. When deep is true, it then
            /// adds the master source of each citation linked to the media, and finally maps each
            /// record through SourceManager. For example, if the file is on master A, on a citation
            /// under A, and on a citation under B, the result is [A, B].
            /// </summary>
            public System.Collections.Generic.IList<TaldaTor.Shared.Interfaces.IMasterSource> GetAll()
            {
                List<FTM.Data.DB.IDbMasterSource> list = new List<FTM.Data.DB.IDbMasterSource>();
                foreach (FTM.Data.DB.IDbMasterSource dbMasterSource in _managersProvider.NextDB.DbMasterSourceManager.GetAll())
                {
                    if (dbMasterSource.MediaFiles.Contains(_dbMedia))
                    {
                        list.Add(dbMasterSource);
                    }
                }
                if (this._deep)
                {
                    foreach (FTM.Data.DB.IDbSource dbCitation in this._dbMedia.AssociatedSources)
                    {
                        FTM.Data.DB.IDbMasterSource dbMasterSource = dbCitation.MasterSource;
                        // Skips citations with no master source and master sources already in the
                        // list, so each one appears once.
                        if (dbMasterSource != null && !list.Contains(dbMasterSource))
                        {
                            list.Add(dbMasterSource);
                        }
                    }
                }
                return list.ConvertAll<TaldaTor.Shared.Interfaces.IMasterSource>(((dbMS) => {
                    return _managersProvider.SourceManager.Get((TaldaTor.Shared.Interfaces.SourceID)dbMS.ID);
                }));
            }
        }

        private partial class MySourceManager : TaldaTor.Shared.SourceManager, FTM.Data.IFtmMasterSourceManager
        {

        }
    }
}
