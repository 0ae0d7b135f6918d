/*
 * Wraps one Person row. Its name, birth, death and preference columns repeat data from the
 * person's facts and are mostly read here without setters. Marriage data comes from the preferred
 * marriage fact of the preferred relationship. Media, notes, tasks and web links are fetched
 * through NextDbLinks by this row's ID and table id. CreateTask and CreateWebLink save a new
 * person first so that the linked row can point at a real ID. IsLiving combines the hand-set
 * state, the death facts and the birth year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using Newtonsoft.Json;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using P = FTM.Data.NextDB.Objects.NextDbPersonMetaData;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A person row (table Person).</summary>
    public class NextDbPerson : NextDbFactContainer, IDbPerson
    {
        internal NextDbPerson(DbPersonManager manager)
            : base(manager)
        {
        }

        private FtmDatabaseNext Db => Manager.Database;

        public Guid Guid
        {
            get => System.Guid.TryParse(GetString(P.Guid), out var guid) ? guid : Guid.Empty;
            // Written in the hyphenated D format; text that fails to parse reads back as
            // Guid.Empty.
            internal set => Set(P.Guid, value.ToString("D"));
        }

        public string Sex => GetString(P.Sex);

        public int NameFactId => GetInt(P.NameFactID);

        public int SexFactId => GetInt(P.SexFactID);

        public int BirthFactId => GetInt(P.BirthFactID);

        public int DeathFactId => GetInt(P.DeathFactID);

        /// <summary>
        /// 0 when there is no preferred relationship or when it has no marriage fact.
        /// </summary>
        public int MarriageFactId => MarriageFact?.ID ?? 0;

        public string Name => PersonName.EncodeOrEmpty(GivenName, FamilyName, NameSuffix);

        public string GivenName => GetString(P.GivenName) ?? string.Empty;

        public string FamilyName => GetString(P.FamilyName) ?? string.Empty;

        public string NameSuffix => GetString(P.NameSuffix) ?? string.Empty;

        public string FullName => GetString(P.FullName) ?? string.Empty;

        public string FullNameReversed => GetString(P.FullNameReversed) ?? string.Empty;

        public string Title { get => GetString(P.Title); set => Set(P.Title, value); }

        public string BirthDate => GetString(P.BirthDate);

        public int BirthPlaceID => GetInt(P.BirthPlaceID);

        public string DeathDate => GetString(P.DeathDate);

        public int DeathPlaceID => GetInt(P.DeathPlaceID);

        public string MarriageDate => MarriageFact?.Date;

        public int MarriagePlaceID => MarriageFact?.PlaceID ?? 0;

        /// <summary>The year of the birth date, 0 when unknown.</summary>
        public int BirthYear => GetInt(P.BirthYear);

        /// <summary>The year of the death date, 0 when unknown.</summary>
        public int DeathYear => GetInt(P.DeathYear);

        /// <summary>The living state set by hand: 0 not set, 1 living, 2 deceased.</summary>
        private int LivingState => GetInt(P.IsLiving);

        public bool HasEmail => GetBool(P.HasEmail);

        /// <summary>The reversed name in lower case, the key of name sorting and search.</summary>
        public string SortName => GetString(P.SortName) ?? string.Empty;

        public int PreferredRelationshipId { get => GetInt(P.PreferredRelID); set => Set(P.PreferredRelID, value); }

        /// <summary>
        /// Reads the same column as PreferredRelationshipId, without a setter.
        /// </summary>
        public int PreferredRelID => GetInt(P.PreferredRelID);

        public IDbRelationship PreferredRelationship =>
            PreferredRelationshipId > 0 ? Db.DbRelationshipManagerImpl.Get(PreferredRelationshipId) : null;

        public int PreferredChildRelationshipId
        {
            get => GetInt(P.PreferredChildRelID);
            set
            {
                Set(P.PreferredChildRelID, value);
                // The manager is told about the new preference only once the person has an ID; for
                // an unsaved person only the column changes.
                if (ID > 0) Db.DbChildRelationshipManagerImpl.MarkPreferred(ID, value);
            }
        }

        public IDbChildRelationship PreferredChildRelationship
        {
            get => PreferredChildRelationshipId > 0 ? Db.DbChildRelationshipManagerImpl.Get(PreferredChildRelationshipId) : null;
            // Setting null clears the preference by storing 0.
            set => PreferredChildRelationshipId = value?.ID ?? 0;
        }

        public int PreferredMediaFileId { get => GetInt(P.PreferredMediaFileID); set => Set(P.PreferredMediaFileID, value); }

        public IDbMediaFile PreferredMediaFile =>
            PreferredMediaFileId > 0 ? Db.DbMediaFileManagerImpl.GetDataObject(PreferredMediaFileId) as IDbMediaFile : null;

        /// <summary>The crop of the profile photo, stored as the JSON of the CropRect.</summary>
        public ICropShape PreferredMediaFileCrop
        {
            get
            {
                string json = GetString(P.PreferredMediaFileCrop);
                // Null or empty text means no crop; otherwise the JSON is read back as a CropRect.
                return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<CropRect>(json);
            }
            set => Set(P.PreferredMediaFileCrop, value == null ? null : JsonConvert.SerializeObject(value));
        }

        public IList<IDbRelationship> Relationships => Db.DbRelationshipManagerImpl.OfPerson(ID).Cast<IDbRelationship>().ToList();

        public IList<IDbChildRelationship> ChildRelationships => Db.DbChildRelationshipManagerImpl.OfChild(ID).Cast<IDbChildRelationship>().ToList();

        public IList<IDbMediaFile> MediaFiles => NextDbLinks.MediaFiles(Db, ID, Table.LinkTableID);

        public IList<IDbNote> Notes => NextDbLinks.Rows<IDbNote>(Db.DbNoteManagerImpl, ID, Table.LinkTableID);

        public IList<IDbTask> Tasks => NextDbLinks.Rows<IDbTask>(Db.DbTaskManagerImpl, ID, Table.LinkTableID);

        public IList<IDbWebLink> WebLinks => NextDbLinks.Rows<IDbWebLink>(Db.DbWebLinkManagerImpl, ID, Table.LinkTableID);

        public IList<IDbSourceLink> AssociatedSourceLinks
        {
            get
            {
                // An unsaved person has no facts to query, so an empty list is returned.
                if (ID <= 0) return new List<IDbSourceLink>();
                var links = Db.DbCitationLinkManagerImpl;
                // Selects the citation links whose owner is a Fact row belonging to this person:
                // @p0 is the Fact table id, @p1 is this ID and @p2 is the Person table id.
                var ids = NextDbLinks.Ids(Db,
                    "SELECT ID FROM [" + links.Table.TableName + "] WHERE LinkTableID = @p0 AND LinkID IN (SELECT ID FROM [Fact] WHERE LinkID = @p1 AND LinkTableID = @p2) ORDER BY ID",
                    NextDbFactMetaData.Table.LinkTableID, ID, Table.LinkTableID);
                // Ids whose row cannot be loaded as a source link are dropped.
                return ids.Select(id => links.GetDataObject(id) as IDbSourceLink).Where(l => l != null).ToList();
            }
        }

        public IDbTask CreateTask(TaskData data)
        {
            // The task must point at a saved person, so a new person is saved first.
            if (ID <= 0) Save();
            var task = NextDbLinks.NewLinkedRow(Db.DbTaskManagerImpl, ID, Table.LinkTableID);
            Db.DbTaskManager.InitializeDbTaskWithTaskData((IDbTask)task, data);
            // Saved only if initializing the task did not already save it.
            if (task.ID <= 0) task.Save();
            return (IDbTask)task;
        }

        public IDbWebLink CreateWebLink()
        {
            if (ID <= 0) Save();
            return (IDbWebLink)NextDbLinks.NewLinkedRow(Db.DbWebLinkManagerImpl, ID, Table.LinkTableID);
        }

        public bool IsLiving(bool checkAge)
        {
            // A hand-set state wins: 1 means living, and any other nonzero value, such as 2, means
            // deceased.
            if (LivingState != 0) return LivingState == 1;
            // Without a hand-set state, a death fact id or any death or death-related fact makes
            // the person deceased.
            if (DeathFactId > 0 || Db.DbFactManagerImpl.HasAnyDeathFact(this) || Db.DbFactManagerImpl.HasDeathRelatedFact(this)) return false;
            // With no death evidence, the person counts as living when the age check is off, when
            // the birth year is unknown (0), or when the years since birth do not exceed
            // MaxLifeYears.
            return !checkAge || BirthYear <= 0 || DateTime.Now.Year - BirthYear <= DbPersonManager.MaxLifeYears;
        }

        public bool HasPlaces()
        {
            if (ID <= 0) return false;
            // LIMIT 1 stops the query at the first fact of the person that has a place.
            return NextDbLinks.Ids(Db, "SELECT ID FROM [Fact] WHERE LinkID = @p0 AND LinkTableID = @p1 AND PlaceID > 0 LIMIT 1", ID, Table.LinkTableID).Count > 0;
        }

        /// <summary>PersonFilterParameters carries no conditions, so every person matches it.</summary>
        public bool FilterMatch(PersonFilterParameters filterParameters) => ID > 0;

        private IDbFact MarriageFact => PreferredRelationship?.GetFactPreferred(CoreFactTypeId.Marriage);
    }
}
