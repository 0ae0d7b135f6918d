using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// Settings are preferences of the tree, not its data: they are written straight to the
    /// table, outside the history. A value changed while a command is open (setting the home
    /// person, deleting the person who was home) is one of its undo steps.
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
            if (name == null) throw new ArgumentNullException(nameof(name));
            TryGetValue(name, out string oldValue);
            Write(name, value);
            if (oldValue != value)
                CommandManager.Current.CurrentBoundary?.Add(() => Write(name, oldValue), () => Write(name, value));
        }

        private void Write(string name, string value)
        {
            Database.CheckWritable();
            using (var update = Database.CreateCommand("UPDATE [" + Table.TableName + "] SET Value = @p1 WHERE Name = @p0", name, value))
            {
                if (update.ExecuteNonQuery() > 0) return;
            }
            using (var insert = Database.CreateCommand("INSERT INTO [" + Table.TableName + "] (Name, Value) VALUES (@p0, @p1)", name, value))
                insert.ExecuteNonQuery();
        }

        public bool TryGetValue(string name, out string value)
        {
            using (var cmd = Database.CreateCommand("SELECT Value FROM [" + Table.TableName + "] WHERE Name = @p0 ORDER BY ID LIMIT 1", name))
            using (var reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    value = reader.IsDBNull(0) ? null : reader.GetString(0);
                    return true;
                }
            }
            value = null;
            return false;
        }

        public int HomePerson { get => GetInt(); set => SetInt(value); }

        public Sex HomePersonSex
        {
            get => (Sex)GetInt();
            set => SetInt((int)value);
        }

        public string HomePersonName { get => Get(); set => Set(value); }

        public Image HomePersonPicture
        {
            get
            {
                string text = Get();
                if (string.IsNullOrEmpty(text)) return null;
                using (var stream = new MemoryStream(Convert.FromBase64String(text)))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            set
            {
                if (value == null)
                {
                    Set(null);
                    return;
                }
                using (var stream = new MemoryStream())
                {
                    value.Save(stream, ImageFormat.Png);
                    Set(Convert.ToBase64String(stream.ToArray()));
                }
            }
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
                return string.IsNullOrEmpty(text) ? (bool?)null : text == "1";
            }
            set => Set(value == null ? null : value.Value ? "1" : "0");
        }

        private string Get([CallerMemberName] string name = null) => TryGetValue(name, out string value) ? value : null;

        private void Set(string value, [CallerMemberName] string name = null) => SetValue(name, value);

        private int GetInt([CallerMemberName] string name = null) =>
            int.TryParse(Get(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;

        private void SetInt(int value, [CallerMemberName] string name = null) => SetValue(name, value.ToString(CultureInfo.InvariantCulture));
    }
}
