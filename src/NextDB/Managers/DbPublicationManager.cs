/*
 * Reads and writes Publication rows, and copies their fields to and from PublicationData objects
 * in both directions. CreatePublication gives an unsaved record, and
 * InitializeDbPublicationWithPublicationData fills it and saves it. Summaries for one publication
 * or for all come from a single query that skips the XML column, and a separate scalar query reads
 * just the Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The Publication table.</summary>
    public class DbPublicationManager : DbDataManager<NextDbPublication>, IDbPublicationManager, IPublicationInfoManager
    {
        public DbPublicationManager(FtmDatabaseNext database)
            : base(database, NextDbPublicationMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbPublication(this);

        public int ObjectsCount => Count;

        /// <summary>
        /// The record is not saved here. The caller saves it, for example through
        /// InitializeDbPublicationWithPublicationData, and until then CreateDate holds the current
        /// UTC time.
        /// </summary>
        public IDbPublication CreatePublication()
        {
            NextDbPublication publication = Create();
            publication.CreateDate = DateTime.UtcNow;
            return publication;
        }

        /// <summary>
        /// With null src, dest is only saved. A CreateDate from src replaces the date set by
        /// CreatePublication only when it is not default(DateTime) and dest is a NextDbPublication.
        /// Category and Attributes are stored as their int values.
        /// </summary>
        public void InitializeDbPublicationWithPublicationData(IDbPublication dest, PublicationData src)
        {
            if (src != null)
            {
                dest.Name = src.Name;
                dest.Type = src.Type;
                dest.Category = (int)src.Category;
                dest.Attributes = (int)src.Attributes;
                dest.Context = src.Context;
                dest.Xml = src.Xml;
                if (src.CreateDate != default(DateTime) && dest is NextDbPublication record) record.CreateDate = src.CreateDate;
            }
            dest.Save();
        }

        /// <summary>Copies the row's fields into the data.</summary>
        public static void InitializePublicationDataWithDbPublication(PublicationData dest, IDbPublication src)
        {
            // ID and ModifyDate are copied out here, but the reverse copy in
            // InitializeDbPublicationWithPublicationData writes neither of them.
            dest.ID = src.ID;
            dest.Name = src.Name;
            dest.Type = src.Type;
            dest.Category = (PublicationCategory)src.Category;
            dest.Attributes = (PublicationAttributes)src.Attributes;
            dest.Context = src.Context;
            dest.Xml = src.Xml;
            dest.CreateDate = src.CreateDate;
            dest.ModifyDate = src.ModifyDate;
        }

        IDbPublication IDbPublicationManager.Get(int id) => Get(id);

        IList<IDbPublication> IDbPublicationManager.GetAll() => GetAll().Cast<IDbPublication>().ToList();

        public IEnumerable<IPublicationShortInfo> EnumeratePublicationShortInfo() => ReadShortInfo(null);

        /// <summary>
        /// FirstOrDefault gives null when no row has that id.
        /// </summary>
        public IPublicationShortInfo GetPublicationShortInfo(PublicationID id) => ReadShortInfo((int)id).FirstOrDefault();

        public string GetType(PublicationID id)
        {
            object type = Scalar("SELECT [Type] FROM [" + Table.TableName + "] WHERE ID = @p0", (int)id);
            // Gives null both when no row has the id and when its Type column is NULL.
            return type == null || type is DBNull ? null : Convert.ToString(type);
        }

        /// <summary>The summaries of one publication (id) or of all (null), without reading the XML.</summary>
        private List<IPublicationShortInfo> ReadShortInfo(int? id)
        {
            var result = new List<IPublicationShortInfo>();
            // XML is not selected. NULL name or type becomes null, and NULL numeric columns become
            // 0, so category and attributes fall back to the enum value 0.
            string sql = "SELECT [Name], [Type], [Category], [Attributes], [Context], [Size] FROM [" + Table.TableName + "]" +
                         (id == null ? "" : " WHERE ID = @p0") + " ORDER BY ID";
            // The overload without an argument is needed when id is null, because the SQL then has
            // no @p0.
            using (var cmd = id == null ? Database.CreateCommand(sql) : Database.CreateCommand(sql, id.Value))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new PublicationShortInfo(
                        reader.IsDBNull(0) ? null : reader.GetString(0),
                        reader.IsDBNull(1) ? null : reader.GetString(1),
                        (PublicationCategory)(reader.IsDBNull(2) ? 0 : Convert.ToInt32(reader.GetValue(2))),
                        (PublicationAttributes)(reader.IsDBNull(3) ? 0 : Convert.ToInt32(reader.GetValue(3))),
                        reader.IsDBNull(4) ? 0 : Convert.ToInt32(reader.GetValue(4)),
                        reader.IsDBNull(5) ? 0 : Convert.ToInt32(reader.GetValue(5))));
                }
            }
            return result;
        }

        /// <summary>A publication's summary as read; changing it does not change the stored publication.</summary>
        private sealed class PublicationShortInfo : IPublicationShortInfo
        {
            public PublicationShortInfo(string name, string type, PublicationCategory category, PublicationAttributes attributes, int context, int size)
            {
                Name = name;
                Type = type;
                Category = category;
                Attributes = attributes;
                Context = context;
                Size = size;
            }

            public string Name { get; set; }

            public string Type { get; set; }

            public PublicationCategory Category { get; set; }

            public PublicationAttributes Attributes { get; set; }

            public int Context { get; set; }

            public int Size { get; }
        }
    }
}
