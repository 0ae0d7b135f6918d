/*
 * Wraps one MasterSource row: fixed text columns, a repository link, the template id and the
 * template field values, with citation and media data fetched from other managers. TemplateData
 * turns the JSON text of column 10 into an object array and back, and caches the array until the
 * column text changes. The static deserializer and ToValue map each JSON element to a plain .NET
 * value. All three counts come from the manager's GetCounts for this row's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// A master source row. The template field values are stored as a JSON array in the
    /// TemplateData column; the deserialized array is kept until the column changes.
    /// </summary>
    public class NextDbMasterSource : NextDbRecord, IDbMasterSource, IDbSourceCounter, IDbMediaCounter
    {
        /// <summary>
        /// The column text that the cached array was built from. It is compared by reference, so
        /// any new string instance in column 10 forces a fresh parse.
        /// </summary>
        private string _templateText;
        private object[] _templateData;

        internal NextDbMasterSource(DbMasterSourceManager manager)
            : base(manager)
        {
        }

        private DbMasterSourceManager MasterSourceManager => (DbMasterSourceManager)Manager;

        public string Title { get => GetString(1); set => Set(1, value); }

        public string Author { get => GetString(2); set => Set(2, value); }

        public string PublisherName { get => GetString(3); set => Set(3, value); }

        public string PublisherLocation { get => GetString(4); set => Set(4, value); }

        public string PublishDate { get => GetString(5); set => Set(5, value); }

        public string CallNumber { get => GetString(6); set => Set(6, value); }

        public string Comments { get => GetString(7); set => Set(7, value); }

        public int RepositoryID { get => GetInt(8); set => Set(8, value); }

        /// <summary>
        /// Only a positive RepositoryID is looked up; 0 or a negative value gives null without a
        /// query.
        /// </summary>
        public IDbRepository Repository => RepositoryID > 0 ? Manager.Database.DbRepositoryManagerImpl.Get(RepositoryID) : null;

        public int SourceType { get => GetInt(9); set => Set(9, value); }

        public object[] TemplateData
        {
            get
            {
                string text = GetString(10);
                // Parses again only when column 10 holds a different string instance than the one
                // last parsed, so repeated reads of an unchanged row reuse the array.
                if (!ReferenceEquals(text, _templateText))
                {
                    _templateData = DeserializeTemplateData(text);
                    _templateText = text;
                }
                return _templateData;
            }
            set
            {
                string text = SerializeTemplateData(value);
                Set(10, text);
                _templateText = text;
                // The cache is rebuilt by parsing the new text instead of keeping the passed
                // array, so the getter returns values as ToValue types them: a stored 5L comes
                // back as int 5.
                _templateData = text == null ? null : DeserializeTemplateData(text);
            }
        }

        public Guid PID
        {
            // Missing text or text that is not a valid Guid reads as Guid.Empty, and Guid.Empty is
            // written as null, so the two states are the same.
            get => Guid.TryParse(GetString(11), out Guid pid) ? pid : Guid.Empty;
            set => Set(11, value == Guid.Empty ? null : value.ToString());
        }

        public IList<IDbSource> AssociatedSources => Manager.Database.DbCitationManagerImpl.GetAssociatedSources(this);

        public IList<IDbMediaFile> MediaFiles => NextDbLinks.MediaFiles(Manager.Database, ID, Table.LinkTableID);

        /// <summary>The number of citations of this master source.</summary>
        public int SourceCount => MasterSourceManager.GetCounts(ID).Sources;

        /// <summary>The media linked to this master source itself.</summary>
        public int MediaDirectlyLinkedCount => MasterSourceManager.GetCounts(ID).DirectMedia;

        /// <summary>The media linked to this master source and to its citations.</summary>
        public int MediaLinkedCount
        {
            get
            {
                // One GetCounts call feeds both terms of the sum.
                var counts = MasterSourceManager.GetCounts(ID);
                return counts.DirectMedia + counts.CitationMedia;
            }
        }

        /// <summary>The template field values from their stored JSON form; null for null or empty text.</summary>
        public static object[] DeserializeTemplateData(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return JArray.Parse(text).Select(ToValue).ToArray();
        }

        /// <summary>The stored JSON form of template field values; null for null.</summary>
        private static string SerializeTemplateData(object[] data)
        {
            return data == null ? null : JsonConvert.SerializeObject(data, Formatting.None);
        }

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Integer:
                    long l = token.Value<long>();
                    // Integers that fit in int are boxed as int and others as long: 42 gives int
                    // 42, and 3000000000 gives long 3000000000.
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Date:
                    return token.Value<DateTime>();
                case JTokenType.String:
                    return token.Value<string>();
                default:
                    // Any other token, such as a nested array or object, is kept as its compact
                    // JSON text.
                    return token.ToString(Formatting.None);
            }
        }
    }
}
