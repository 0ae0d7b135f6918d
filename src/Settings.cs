/*
 * Per-tree settings drawn from two stores. One is the Properties.Settings object held in
 * _settings, for privatize state, backup date, submitter info, project id, PeCo fact types and
 * sort options. The other is the database settings manager reached through
 * DataManager.NextDB.DbSettingsManager, for the TreeVault values, the person MRU list and the
 * media size. Whenever that chain yields no manager, getters fall back to fixed defaults and
 * setters return without writing. Boolean TreeVault values are stored as the strings "1" and "0".
 * Changes in _settings are re-raised through PropertyChanged, and real changes to the media or
 * auto-backup flags raise TreeVaultChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using FTM.Data.Properties;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared;
using FTM.Shared;
using TaldaTor.Shared.Enums;

namespace FTM.Data
{
    /// <summary>
    /// Backs ITreeVaultSettings with explicit interface members, so those properties are reachable
    /// only through an ITreeVaultSettings reference; the remaining members are public on the class.
    /// </summary>
    public class Settings : ITreeVaultSettings
    {
        /// <summary>
        /// Application settings store; its PropertyChanged is forwarded by this class, so it must
        /// stay the same instance for the object's lifetime.
        /// </summary>
        private Properties.Settings _settings;
        private DataManager _dataManager = null;

        /// <summary>
        /// Cache of resolved persons behind PersonsMRUList; the getter fills it only while it is
        /// empty, and the setter replaces it outright.
        /// </summary>
        private List<IPerson> _personsMruList = new List<IPerson>();

        internal Settings(DataManager dataManager)
        {
            _dataManager = dataManager;
            _settings = new FTM.Data.Properties.Settings();
            _personsMruList.Clear();
            // Subscribed once here so every change in the application settings store reaches this
            // class's own PropertyChanged subscribers.
            _settings.PropertyChanged += new PropertyChangedEventHandler(_settings_PropertyChanged);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Passes the original sender through, so handlers receive the inner settings object rather
        /// than this wrapper; the null check covers the case of no subscribers.
        /// </summary>
        void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Raised after TreeVaultIncludeMedia or TreeVaultAutoBackup is written with a new value,
        /// and after ResetTreeVaultAutoBackup.
        /// </summary>
        public event Action TreeVaultChanged;

        /// <summary>
        /// Tri-state read: false when no manager exists, null when the stored text is empty or
        /// blank (never chosen), and true only when it trims to "1". For example " 1 " gives true,
        /// while "0" or "yes" give false.
        /// </summary>
        bool? ITreeVaultSettings.TreeVaultIncludeMedia
        {
            get
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return false;
                }

                var value = _dataManager.NextDB.DbSettingsManager?.TreeVaultIncludeMedia?.Trim();
                if (String.IsNullOrEmpty(value))
                {
                    return null;
                }

                return value.Equals("1");
            }

            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }

                // A null value is written as "0", since only true maps to "1".
                var boolStr = value == true ? "1" : "0";
                // Equal stored text ends the setter early, so neither TreeVaultChanged nor the
                // start-syncing flag is touched when nothing changes.
                if (dbSettingsManager.TreeVaultIncludeMedia == boolStr)
                {
                    return;
                }

                dbSettingsManager.TreeVaultIncludeMedia = boolStr;

                // We need TreeVaultMediaStartSyncing flag as true.
                // It will trigger immediate Media sync instead of
                // start periodical sync.
                if (value == true)
                {
                    (this as ITreeVaultSettings).TreeVaultMediaStartSyncing = true;
                }

                // Raised after both writes, so a handler reacting to media being enabled already
                // sees TreeVaultMediaStartSyncing as true.
                TreeVaultChanged?.Invoke();
            }
        }

        /// <summary>
        /// Plain bool, unlike the media flag: a missing manager and an empty stored value both read
        /// as false.
        /// </summary>
        bool ITreeVaultSettings.TreeVaultMediaStartSyncing
        {
            get
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return false;
                }

                var value = _dataManager.NextDB.DbSettingsManager?.TreeVaultMediaStartSyncing?.Trim();
                if (String.IsNullOrEmpty(value))
                {
                    return false;
                }

                return value.Equals("1");
            }

            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }

                var boolStr = value == true ? "1" : "0";
                if (dbSettingsManager.TreeVaultMediaStartSyncing == boolStr)
                {
                    return;
                }

                // Writing this flag raises no TreeVaultChanged event; only the include-media
                // setter pairs it with one.
                dbSettingsManager.TreeVaultMediaStartSyncing = boolStr;
            }
        }
        /// <summary>
        /// Same tri-state rule as TreeVaultIncludeMedia, with null meaning the tree has no stored
        /// choice; ResetTreeVaultAutoBackup returns it to that state.
        /// </summary>
        bool? ITreeVaultSettings.TreeVaultAutoBackup
        {
            get
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return false;
                }

                var value = _dataManager.NextDB.DbSettingsManager.TreeVaultAutoBackup?.Trim();
                if (String.IsNullOrEmpty(value))
                {
                    return null;
                }

                return value.Equals("1");
            }

            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }

                var boolStr = value == true ? "1" : "0";
                if (dbSettingsManager.TreeVaultAutoBackup == boolStr)
                {
                    return;
                }

                dbSettingsManager.TreeVaultAutoBackup = boolStr;
                // Fired only on a real change, after the new "1" or "0" is stored.
                TreeVaultChanged?.Invoke();
            }
        }

        /// <summary>
        /// Reads null when the manager is missing; the setter compares with Uri equality and skips
        /// the write when the address is unchanged.
        /// </summary>
        Uri ITreeVaultSettings.LastFileLocationURI
        {
            get { return _dataManager?.NextDB?.DbSettingsManager?.LastFileLocationUri; }

            set
            {
                if (_dataManager?.NextDB?.DbSettingsManager == null)
                {
                    return;
                }

                if (_dataManager.NextDB.DbSettingsManager.LastFileLocationUri == value)
                {
                    return;
                }
                _dataManager.NextDB.DbSettingsManager.LastFileLocationUri = value;
            }
        }
        /// <summary>
        /// Returns null without a manager; an unchanged value is not written again.
        /// </summary>
        string ITreeVaultSettings.LastMachine
        {
            get { return _dataManager?.NextDB?.DbSettingsManager?.LastMachine; }
            set
            {
                if (_dataManager?.NextDB?.DbSettingsManager == null)
                {
                    return;
                }

                if (_dataManager.NextDB.DbSettingsManager.LastMachine == value)
                {
                    return;
                }
                _dataManager.NextDB.DbSettingsManager.LastMachine = value;
            }
        }
        /// <summary>
        /// Same pattern as LastMachine: null without a manager, and a write only when the value
        /// differs.
        /// </summary>
        string ITreeVaultSettings.LastTreeVaultLogin
        {
            get { return _dataManager?.NextDB?.DbSettingsManager?.LastTreeVaultLogin; }

            set
            {
                if (_dataManager?.NextDB?.DbSettingsManager == null)
                {
                    return;
                }

                if (_dataManager.NextDB.DbSettingsManager.LastTreeVaultLogin == value)
                {
                    return;
                }
                _dataManager.NextDB.DbSettingsManager.LastTreeVaultLogin = value;
            }
        }

        /// <summary>
        /// The database holds only the privatized form; the getter reverses it on every read, and
        /// the setter privatizes and writes on every call, without an equality check.
        /// </summary>
        string ITreeVaultSettings.TreeVaultAccount
        {
            get
            {
                var privatizedValue = _dataManager?.NextDB?.DbSettingsManager?.TreeVaultAccount;
                return SharedFTMSecure.SecureUtils.UnPrivatizeSMK(privatizedValue, false, true);
            }
            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }

                var privatizedValue = SharedFTMSecure.SecureUtils.PrivatizeSMK(value, false, true);
                // SMK value persisted as privatized value to avoid cleartext SMK value.
                dbSettingsManager.TreeVaultAccount = privatizedValue;
            }
        }

        /// <summary>
        /// Defaults to true both when the manager is missing and when it holds no value, so the
        /// notification shows unless it was turned off explicitly.
        /// </summary>
        bool ITreeVaultSettings.TreeVaultDisplayIsOfflineNotification
        {
            get
            {
                var displayIsOffline = _dataManager?.NextDB?.DbSettingsManager?.TreeVaultDisplayIsOfflineNotification;
               return  displayIsOffline ?? true;
            }

            set
            {
                if (_dataManager?.NextDB?.DbSettingsManager == null)
                {
                    return;
                }

                 _dataManager.NextDB.DbSettingsManager.TreeVaultDisplayIsOfflineNotification = value;
            }
        }

        /// <summary>
        /// Writing an empty string makes the TreeVaultAutoBackup getter return null again, since
        /// that getter treats empty text as unset.
        /// </summary>
        void ITreeVaultSettings.ResetTreeVaultAutoBackup()
        {
            var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
            if (dbSettingsManager == null)
            {
                return;
            }

            // Empty value will resets setting for that Tree (TreeVaultAutoBackup = null)
            // as if Tree is new and never saved to TreeVault.
            dbSettingsManager.TreeVaultAutoBackup = string.Empty;
            TreeVaultChanged?.Invoke();
        }

        /// <summary>
        /// Read through the manager's generic key store: null when there is no manager, no
        /// "TotalMediaSize" key, or text that does not parse as a long. For example "1048576" gives
        /// 1048576.
        /// </summary>
        long? ITreeVaultSettings.TotalMediaSize
        {
            get
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return null;
                }

                if (!dbSettingsManager.TryGetValue("TotalMediaSize", out var value))
                {
                    return null;
                }

                if (!long.TryParse(value, out var valueLong))
                {
                    return null;
                }

                return valueLong;
            }

            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }
                // The validity flag is set to "1" before the size is written, on every call. A
                // null value stores an empty string, which the getter then reads back as null.
                dbSettingsManager.SetValue("TotalMediaSizeValidityFlag", "1");
                dbSettingsManager.SetValue("TotalMediaSize", value.ToString());
            }
        }

        /// <summary>
        /// Only the exact text "1" counts as valid. A missing manager or key reads as false, and
        /// this interface member has no setter.
        /// </summary>
        bool ITreeVaultSettings.TotalMediaSizeValidityFlag
        {
            get
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return false;
                }

                if (dbSettingsManager.TryGetValue("TotalMediaSizeValidityFlag", out var value))
                {
                    return value == "1";
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets if file is privatized
        /// </summary>
        public bool FilePrivitized
        {
            get { return _settings.FilePrivitized; }
            set
            {
                // Skips the write when the value is unchanged.
                if (_settings.FilePrivitized != value)
                {
                    _settings.FilePrivitized = value;
                }
            }
        }

        /// <summary>
        /// Lazy load happens only while the cache is empty and the stored list is not blank. Stored
        /// text such as "12; 34" has its spaces removed, is split on ';', and each id is looked up
        /// in People. Ids with no matching person are dropped. Once the cache holds anyone, later
        /// changes to the stored text are not re-read. If no id resolves, the cache stays empty and
        /// the text is parsed again on the next read.
        /// </summary>
        public List<IPerson> PersonsMRUList
        {
            get
            {
                var personsMRU = _dataManager?.NextDB?.DbSettingsManager?.PersonsMru;
                if (!string.IsNullOrWhiteSpace(personsMRU) && _personsMruList.Count <= 0)
                {
                    char[] splitters = { ';' };
                    var personsMRUArray = personsMRU.Replace(" ", "").Split(splitters);
                    foreach (var personMRU in personsMRUArray)
                    {
                        // Each token is converted with PersonID's explicit conversion from string
                        // before the lookup.
                        var person = _dataManager.People.Get((PersonID)personMRU);
                        if (person != null)
                        {
                            _personsMruList.Add(person);
                        }
                    }
                }
                return _personsMruList;
            }
            set
            {
                var dbSettingsManager = _dataManager?.NextDB?.DbSettingsManager;
                if (dbSettingsManager == null)
                {
                    return;
                }

                // The caller's list becomes the cache itself, so later edits to that list show
                // through the getter but are not persisted until the setter runs again. With no
                // manager the cache is left unchanged.
                _personsMruList = value;
                StringBuilder personMRULStrBuilder = new StringBuilder();
                foreach (var person in value)
                {
                    personMRULStrBuilder.Append((int)person.ID).Append("; ");
                }
                // Ids 12 and 34 build "12; 34; ", which the trim turns into "12; 34"; an empty
                // list stores an empty string.
                var personMRUStr = personMRULStrBuilder.ToString().TrimEnd(new char[] { ' ', ';' });
                dbSettingsManager.PersonsMru = personMRUStr;
            }
        }

        /// <summary>
        /// Gets or sets the date of last privatize backup
        /// </summary>
        public string FileBackupDate
        {
            get { return _settings.FileBackupDate; }
            set { _settings.FileBackupDate = value; }
        }

        /// <summary>
        /// Gets or sets information about the user that is submitting data to the FTM community.
        /// </summary>
        public SubmitterInfo SubmitterInfo
        {
            get { return _settings.SubmitterInfo; }
            set { _settings.SubmitterInfo = value; }
        }

        /// <summary>
        /// Gets or sets ProjectID
        /// </summary>
        public Guid ProjectID
        {
            // The first read with no stored ProjectID stores a new Guid, so later reads return
            // the same value.
            get { return _settings.ProjectID ?? (_settings.ProjectID = Guid.NewGuid()).Value; }
            set { _settings.ProjectID = value; }
        }

        /// <summary>
        /// Gets or sets the list of fact types for use in PeCo reports
        /// </summary>
        public OrderedFactTypesList PeCoFactTypes
        {
            get
            {
                // The stored string is parsed into ids by ListConverter, the same converter the
                // setter uses to write it.
                var converter = new ListConverter<FactTypeID>();
                IList<FactTypeID> factTypes = (IList<FactTypeID>)converter.ConvertFromString(_settings.PeCoFactTypes);

                if ((factTypes != null) && (factTypes.Count > 0))
                {
                    OrderedFactTypesList peCoFactTypes = new OrderedFactTypesList();

                    // Positions are reassigned from list order, 0, 1, 2 and so on, because only
                    // the ids are stored and not each item's index.
                    int index = 0;
                    foreach (FactTypeID factType in factTypes)
                    {
                        OrderedFactTypeItem ift = new OrderedFactTypeItem(factType, index++);
                        peCoFactTypes.Add(ift);
                    }

                    return peCoFactTypes;
                }
                // An absent or empty stored list reads as null, not as an empty
                // OrderedFactTypesList; each non-empty read builds a new list.
                return null;
            }
            set
            {
                // A null or empty list clears the stored string to null. Otherwise the ids are
                // saved in enumeration order, which becomes their position on the next read.
                if ((value != null) && (value.Count > 0))
                {
                    IList<FactTypeID> factTypes = new List<FactTypeID>();

                    foreach (OrderedFactTypeItem ift in value)
                    {
                        factTypes.Add(ift.ID);
                    }

                    ListConverter<FactTypeID> converter = new ListConverter<FactTypeID>();
                    string factTypesString = converter.ConvertToString(factTypes);
                    _settings.PeCoFactTypes = factTypesString;
                }
                else
                {
                    _settings.PeCoFactTypes = null;
                }
            }
        }

        /// <summary>
        /// Gets the last search options used in Person Find
        /// </summary>
        public string SortOptions
        {
            // Read-only here; it changes only through SetDefaultSortOptions and ResetSortOptions.
            get { return _settings.SortOptions; }
        }

        /// <summary>
        /// Sets default Sort Options based on the FTM settings.
        /// Settings set in code instead of reading from file.
        /// </summary>
        public void SetDefaultSortOptions()
        {
            // Stores a snapshot of the current shared name options. If those options change later,
            // IsDefaultCompareOptionSet returns false until this is called again.
            _settings.SortOptions = CompareOption();
        }

        /// <summary>
        /// resets the Sort Settings.
        /// </summary>
        public void ResetSortOptions()
        {
            // After this, IsDefaultCompareOptionSet reports false, because empty text never counts
            // as the default.
            _settings.SortOptions = string.Empty;
        }

        /// <summary>
        /// Returns true if the currect compare action settings are being used.
        /// </summary>
        /// <returns>true = currect settings</returns>
        public bool IsDefaultCompareOptionSet()
        {
            if (string.IsNullOrEmpty(_settings.SortOptions))
            {
                return false;
            }

            // Compares with ordinal string equality against a freshly built option string, so any
            // difference in any of the three parts counts as not default.
            return _settings.SortOptions.Equals(CompareOption());
        }

        /// <summary>
        /// Gets compare option as string.
        /// </summary>
        private static string CompareOption()
        {
            // Joins the AKA, married-name and title options with commas in that fixed order; the
            // order must match anything stored earlier for the comparison to succeed.
            return string.Format("{0},{1},{2}",
                                 FTM.Shared.Settings.Default.NameOptionsUseAKA,
                                 FTM.Shared.Settings.Default.NameOptionsUseMarriedName,
                                 FTM.Shared.Settings.Default.NameOptionsUseTitle);
        }
    }
}
