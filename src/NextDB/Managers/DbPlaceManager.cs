using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers.Extended;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using Mono.Data.Sqlite;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The Place table. Facts name their place by the PlaceID column of the Fact table, which is
    /// what the reference lookups read.
    /// </summary>
    public class DbPlaceManager : DbDataManager<NextDbPlace>, IDbPlaceManager, IExtendedDbPlaceManager, IDbPlaceManagerForReports
    {
        public DbPlaceManager(FtmDatabaseNext database)
            : base(database, NextDbPlaceMetaData.Table)
        {
            PlaceProvider = new DbPlaceProvider(this);
        }

        protected override NextDbRecord NewRecordObject() => new NextDbPlace(this);

        public event EventHandler<DataEventArgs> PlaceSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int ObjectsCount => Count;

        public DbPlaceProvider PlaceProvider { get; }

        public IDbPlace CreatePlace(IPlaceName name)
        {
            NextDbPlace place = Create();
            place.Name = name.EncodePlaceName();
            place.Save();
            return place;
        }

        /// <summary>Removes the place and the rows that belong to it (media links, notes...). Facts keep their PlaceID.</summary>
        public new void RemoveObject(IDbDataObject place)
        {
            if (!(place is NextDbPlace record) || !record.IsValid) return;
            FactOwner.RemoveAllLinked(record);
            base.RemoveObject(record);
        }

        IDbPlace IDbPlaceManager.Get(int id) => Get(id);

        IList<IDbPlace> IDbPlaceManager.GetAll() => GetAll().Cast<IDbPlace>().ToList();

        public IList<DbPlaceNameEntry> GetRangOfPlaces(int offset, int count)
        {
            return ReadNamesApart("SELECT ID, [Name] FROM [" + Table.TableName + "] ORDER BY ID LIMIT @p0 OFFSET @p1", count, offset);
        }

        public IEnumerable<DbPlaceNameEntry> EnumerateAllObjectsUsingNonMainDbAccessor()
        {
            return ReadNamesApart("SELECT ID, [Name] FROM [" + Table.TableName + "] ORDER BY ID");
        }

        public IEnumerable<string> GetAllPlaceNames()
        {
            var names = new List<string>();
            using (var cmd = Database.CreateCommand("SELECT [Name] FROM [" + Table.TableName + "] ORDER BY ID"))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) names.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
            return names;
        }

        public Task<IUpdatableSortedList<IDbPlace>> GetSortedByName(bool ascending)
        {
            var list = new DbRecordSortedList<NextDbPlace, IDbPlace>(this, p => p.Name.DecodePlaceName()?.ToString() ?? string.Empty, ascending);
            return Task.FromResult<IUpdatableSortedList<IDbPlace>>(list);
        }

        public IEnumerable<int> GetPlacesAssociatedWithPerson(int personId) =>
            NextDbLinks.Ids(Database, PersonPlacesSql("DISTINCT f.PlaceID") + " ORDER BY f.PlaceID", PersonPlacesArgs(personId));

        public bool PersonHasAssociatedPlaces(int personId) =>
            Convert.ToInt32(Scalar("SELECT EXISTS (" + PersonPlacesSql("1") + ")", PersonPlacesArgs(personId))) != 0;

        /// <summary>
        /// The places that the facts of the persons (their own and their relationships') name, each
        /// once, in id order: the place's full name; the places of the tree that hold it by name
        /// ("Illinois, USA" and "USA" for "Springfield, Illinois, USA"), nearest first; its standard
        /// place (its authority code, or n for a place filed under the standard place n by the code
        /// -n) with that place's full name and own name as the tree stores them (null when no place of
        /// the tree has the code); and whether the place is itself a standard (global) place.
        /// </summary>
        public IEnumerable<(int place_id, string normal_set, IEnumerable<int> father_place_ids, int geo_place_id, string geo_normal_set, string geo_name_set, bool global)> GetPlaceDataForPlaceUsageReport(IEnumerable<int> personIds)
        {
            var used = new HashSet<int>();
            foreach (int personId in (personIds ?? Enumerable.Empty<int>()).Distinct())
                used.UnionWith(GetPlacesAssociatedWithPerson(personId));
            var places = GetAll().OrderBy(p => p.ID).Select(p => (id: p.ID, name: p.Name.DecodePlaceName() ?? new PlaceName(string.Empty))).ToList();
            var idsByName = places.ToLookup(p => p.name.Name, p => p.id, StringComparer.Ordinal);
            var namesByCode = places.Where(p => p.name.Code > 0).ToLookup(p => p.name.Code.Value, p => p.name.Name);
            var result = new List<(int, string, IEnumerable<int>, int, string, string, bool)>();
            foreach (var place in places.Where(p => used.Contains(p.id)))
            {
                string[] parts = place.name.Name.Split(new[] { ", " }, StringSplitOptions.None);
                var fathers = Enumerable.Range(1, Math.Max(0, parts.Length - 1))
                    .SelectMany(i => idsByName[string.Join(", ", parts, i, parts.Length - i)]).Where(id => id != place.id).ToList();
                int code = place.name.Code ?? 0;
                int geo = code > 0 ? code : code < -1 ? -code : 0;
                string geoName = geo > 0 ? namesByCode[geo].FirstOrDefault() : null;
                result.Add((place.id, place.name.Name, fathers, geo, geoName, geoName?.Split(new[] { ", " }, StringSplitOptions.None)[0], code > 0));
            }
            return result;
        }

        /// <summary>The facts that name the place, in id order.</summary>
        internal IList<IDbFact> GetReferencingFacts(int placeId) =>
            placeId <= 0 ? new List<IDbFact>() : Database.DbFactManagerImpl.FactsAt(placeId).Cast<IDbFact>().ToList();

        internal long CountReferencingFacts(int placeId) =>
            placeId <= 0 ? 0 : Convert.ToInt64(Scalar("SELECT COUNT(*) FROM [Fact] WHERE PlaceID = @p0", placeId));

        /// <summary>The place stored under the encoded name, else the first with the same name text; 0 for none.</summary>
        internal int FindIdByName(string encodedName)
        {
            object exact = Scalar("SELECT ID FROM [" + Table.TableName + "] WHERE [Name] = @p0 ORDER BY ID LIMIT 1", encodedName);
            if (exact != null && !(exact is DBNull)) return Convert.ToInt32(exact);
            string text = encodedName.DecodePlaceName().Name;
            object sameText = Scalar("SELECT ID FROM [" + Table.TableName + "] WHERE [Name] = @p0 OR substr([Name], 1, length(@p0) + 1) = @p0 || '|' ORDER BY ID LIMIT 1", text);
            if (sameText == null || sameText is DBNull) return 0;
            // The prefix test also takes "text|..." names whose text only starts the same way.
            int id = Convert.ToInt32(sameText);
            return Get(id)?.Name.DecodePlaceName().Name == text ? id : 0;
        }

        /// <summary>The facts with a place that belong to the person (@p0) or to the person's relationships.</summary>
        private static string PersonPlacesSql(string select) =>
            "SELECT " + select + " FROM [Fact] f WHERE f.PlaceID > 0 AND f.PlaceID IN (SELECT ID FROM [Place])" +
            " AND ((f.LinkTableID = @p1 AND f.LinkID = @p0)" +
            " OR (f.LinkTableID = @p2 AND f.LinkID IN (SELECT ID FROM [Relationship] WHERE Person1ID = @p0 OR Person2ID = @p0)))";

        private object[] PersonPlacesArgs(int personId) =>
            new object[] { personId, Database.DbPersonManagerImpl.Table.LinkTableID, Database.DbRelationshipManagerImpl.Table.LinkTableID };

        /// <summary>Reads ids and names through a read-only connection of its own, not the tree's.</summary>
        private List<DbPlaceNameEntry> ReadNamesApart(string sql, params object[] args)
        {
            var result = new List<DbPlaceNameEntry>();
            using (var connection = new SqliteConnection("Data Source=" + Database.FileName + ";Read Only=True"))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandTimeout = 30;
                    for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, NextDbTable.ToDb(args[i]));
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            result.Add(new DbPlaceNameEntry(Convert.ToInt32(reader.GetValue(0)), reader.IsDBNull(1) ? null : reader.GetString(1)));
                }
            }
            return result;
        }
    }
}
