/*
 * Manages fact types: it seeds a fixed list of built-in types into an empty table of a writable
 * tree, gives each type a user adds an id of at least FirstCustomId, and finds types by their flag
 * bits. The built-ins go in through direct SQL inserts, while user types go through Create and
 * Save like any other row, so only user types raise the Saved event that FactTypeSaved forwards
 * to. All of this rides on the base manager's Where, Scalar, Create and Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The FactType table. The built-in types are written into a writable tree when it is opened
    /// with the table empty; the types a user adds get ids from 1000 up.
    /// </summary>
    public class DbFactTypeManager : DbDataManager<NextDbFactType>, IDbFactTypeManager
    {
        /// <summary>The first id of a user fact type.</summary>
        public const int FirstCustomId = 1000;

        /// <summary>
        /// Flags shared by the built-in person types; each built-in row's class is this set ORed
        /// with its own bits.
        /// </summary>
        private const FactTypeInfo Person = FactTypeInfo.IsFamilyParent | FactTypeInfo.LinkedPerson;
        /// <summary>
        /// Flag set for couple types. Only Marriage uses it among the built-ins.
        /// </summary>
        private const FactTypeInfo Couple = FactTypeInfo.IsRelationship | FactTypeInfo.LinkedRelationship | FactTypeInfo.Family;

        /// <summary>The built-in types: id, name, short name, abbreviation, tag, class, sentence.</summary>
        private static readonly object[][] BuiltIn =
        {
            new object[] { CoreFactTypeId.Name, "Name", "Name", "Name", "NAME", (int)(Person | (FactTypeInfo)FactTypeClass.AsName), "{name}" },
            new object[] { CoreFactTypeId.Birth, "Birth", "Birth", "b.", "BIRT", (int)(Person | FactTypeInfo.Description), "was born{ on date}{ in place}." },
            new object[] { CoreFactTypeId.Death, "Death", "Death", "d.", "DEAT", (int)(Person | FactTypeInfo.Description), "died{ on date}{ in place}." },
            new object[] { CoreFactTypeId.Marriage, "Marriage", "Marriage", "m.", "MARR", (int)(Couple | FactTypeInfo.Description), "married{ on date}{ in place}." },
            new object[] { 5, "Burial", "Burial", "bur.", "BURI", (int)(Person | FactTypeInfo.Description), "was buried{ on date}{ in place}." },
            new object[] { 6, "Cremation", "Cremation", "crem.", "CREM", (int)(Person | FactTypeInfo.Description), "was cremated{ on date}{ in place}." },
            new object[] { CoreFactTypeId.Email, "Email", "Email", "Email", "EMAIL", (int)(Person | FactTypeInfo.Description), "{description}" },
            new object[] { CoreFactTypeId.Phone, "Phone Number", "Phone", "Ph.", "PHON", (int)(Person | FactTypeInfo.Description), "{description}" },
            new object[] { CoreFactTypeId.FamilySearchID, "FamilySearch ID", "FamilySearch ID", "FSID", "_FSFTID", (int)(Person | FactTypeInfo.Description), "{description}" },
            new object[] { CoreFactTypeId.AlsoKnownAs, "Also Known As", "AKA", "AKA", "ALIA", (int)(Person | (FactTypeInfo)FactTypeClass.AsName), "was also known as {name}." },
            new object[] { CoreFactTypeId.Nickname, "Nickname", "Nickname", "Nick.", "NICK", (int)(Person | FactTypeInfo.Description), "was called {description}." },
            new object[] { CoreFactTypeId.Sex, "Sex", "Sex", "Sex", "SEX", (int)Person, "{description}" },
        };

        public DbFactTypeManager(FtmDatabaseNext database)
            : base(database, NextDbFactTypeMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbFactType(this);

        /// <summary>
        /// Forwards to the base Saved event, so a subscriber here gets the same events as the base
        /// manager's own handlers.
        /// </summary>
        public event EventHandler<DataEventArgs> FactTypeSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int ObjectsCount => Count;

        IDbFactType IDbFactTypeManager.Get(int id) => Get(id);

        IList<IDbFactType> IDbFactTypeManager.GetAll() => GetAll().Cast<IDbFactType>().ToList();

        /// <summary>
        /// The name is stored as given, and null is stored as an empty string. The new row is saved
        /// before it is returned.
        /// </summary>
        public IDbFactType CreateFactTypeWithName(string name)
        {
            // IFNULL turns an empty table into 0, so the first new id is never taken from NULL.
            int max = Convert.ToInt32(Scalar("SELECT IFNULL(MAX(ID), 0) FROM [FactType]"));
            var type = Create();
            // The new id is one past the highest id, but never below FirstCustomId. With the
            // twelve built-ins (highest id 12) it is 1000, and after a user type 1004 exists it is
            // 1005.
            type.Data[0] = Math.Max(max + 1, FirstCustomId);
            type.Name = name ?? string.Empty;
            // Only the Custom flag is set, so the person and couple flags of the built-ins are
            // absent.
            type.FactClass = (int)FactTypeInfo.Custom;
            type.Save();
            return type;
        }

        /// <summary>
        /// A row matches only when every bit in info is also set in its FactClass; extra bits are
        /// allowed. If info is zero, every row with a non-null FactClass matches.
        /// </summary>
        public IList<IDbFactType> FindAllWithFactTypeInfo(FactTypeInfo info)
        {
            int bits = (int)info;
            // The same value is bound to both uses of @p0.
            return Where("(FactClass & @p0) = @p0", bits).Cast<IDbFactType>().ToList();
        }

        /// <summary>Writes the built-in types into an empty table of a writable tree, without undo steps or events.</summary>
        internal void EnsureBuiltIn()
        {
            // The count covers every row, so built-ins are not added to a table that already holds
            // any type, including only user types.
            if (Database.IsReadOnly || Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [FactType]")) > 0) return;
            foreach (var row in BuiltIn)
            {
                // Each row's seven values fill @p0 to @p6 in the listed column order (id, name,
                // short name, abbreviation, tag, class, sentence), and ChangeDate is written as 0.
                using (var cmd = Database.CreateCommand(
                           "INSERT INTO [FactType] (ID, Name, ShortName, Abbreviation, Tag, FactClass, SentenceFormat, ChangeDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 0)",
                           row))
                    cmd.ExecuteNonQuery();
            }
        }
    }
}
