/*
 * Stores tree settings as Name/Value text rows. Each typed property reads and writes the row named
 * after itself, using CallerMemberName. Numbers are written in invariant culture, pictures as
 * base64 PNG, URIs by their original string, and flags as "1" or "0". SetValue skips writing when
 * the value is unchanged, so reading and reassigning a property does not touch the table.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// Settings are name/value rows of the tree, outside the history (no builder describes them).
    /// A value changed while a command is open (setting the home person, deleting the person who
    /// was home) is one of its undo steps, as every row change is.
    /// </summary>
    public class DbSettingsManager : DbDataManager<NextDbSetting>, IDbSettingsManager
    {
        public DbSettingsManager(FtmDatabaseNext db)
            : base(db, NextDbSettingsMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbSetting(this);

        public void SetValue(string name, string value)
        {
            // An unchanged value returns before anything is saved, so no row changes. Otherwise
            // the first row with that name is reused, or a new one is created.
            if (name == null) throw new ArgumentNullException(nameof(name));
            NextDbSetting setting = FindSetting(name);
            if (setting != null && setting.Value == value) return;
            setting = setting ?? Create();
            setting.Name = name;
            setting.Value = value;
            setting.SaveWithoutTimeStamp();
        }

        public bool TryGetValue(string name, out string value)
        {
            // value is null both for a missing setting and for a stored null. Only the return
            // value tells the two apart.
            NextDbSetting setting = FindSetting(name);
            value = setting?.Value;
            return setting != null;
        }

        /// <summary>
        /// If several rows share a name, the first one that Where returns wins.
        /// </summary>
        private NextDbSetting FindSetting(string name) => Where("Name = @p0", name).FirstOrDefault();

        /// <summary>
        /// CallerMemberName passes "HomePerson" as the setting name, and every property below is
        /// keyed the same way by its own name.
        /// </summary>
        public int HomePerson { get => GetInt(); set => SetInt(value); }

        public Sex HomePersonSex
        {
            // A missing or unparsable value becomes 0 before the cast to Sex.
            get => (Sex)GetInt();
            set => SetInt((int)value);
        }

        public string HomePersonName { get => Get(); set => Set(value); }

        public Image HomePersonPicture
        {
            get
            {
                string text = Get();
                // The value is the PNG bytes of the image in base64. An empty or missing value
                // gives null.
                return string.IsNullOrEmpty(text) ? null : NextDbUtil.FromPng(Convert.FromBase64String(text));
            }
            set => Set(value == null ? null : Convert.ToBase64String(NextDbUtil.ToPng(value)));
        }

        public int CurrentPerson { get => GetInt(); set => SetInt(value); }

        public int YourselfPerson { get => GetInt(); set => SetInt(value); }

        public int LastVisitedWS { get => GetInt(); set => SetInt(value); }

        public string PersonsMru { get => Get(); set => Set(value); }

        public string TreeVaultIncludeMedia { get => Get(); set => Set(value); }

        public string TreeVaultMediaStartSyncing { get => Get(); set => Set(value); }

        public string TreeVaultAutoBackup { get => Get(); set => Set(value); }

        public Uri LastFileLocationUri
        {
            get
            {
                string text = Get();
                // RelativeOrAbsolute lets a relative path stored through OriginalString come back
                // without throwing.
                return string.IsNullOrEmpty(text) ? null : new Uri(text, UriKind.RelativeOrAbsolute);
            }
            set => Set(value?.OriginalString);
        }

        public string LastMachine { get => Get(); set => Set(value); }

        public string LastTreeVaultLogin { get => Get(); set => Set(value); }

        public string TreeVaultAccount { get => Get(); set => Set(value); }

        public bool? TreeVaultDisplayIsOfflineNotification
        {
            get
            {
                string text = Get();
                // "1" reads as true, and any other non-empty text reads as false. Empty or missing
                // reads as null.
                return string.IsNullOrEmpty(text) ? (bool?)null : text == "1";
            }
            set => Set(value == null ? null : value.Value ? "1" : "0");
        }

        private string Get([CallerMemberName] string name = null) => TryGetValue(name, out string value) ? value : null;

        private void Set(string value, [CallerMemberName] string name = null) => SetValue(name, value);

        /// <summary>
        /// For example, "42" gives 42, while "abc" or a missing setting gives 0.
        /// </summary>
        private int GetInt([CallerMemberName] string name = null) =>
            int.TryParse(Get(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;

        private void SetInt(int value, [CallerMemberName] string name = null) => SetValue(name, value.ToString(CultureInfo.InvariantCulture));
    }
}
