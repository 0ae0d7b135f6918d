/*
 * Holds one process-wide default title for the owner of commands created while a using-style scope
 * is open, tagged with the kind of owner it applies to. The static Open helpers derive that title
 * from a person name, a media caption or file name, a repository or master source name, or a
 * formatted citation, and all of them go through Open. Open installs a scope only when none is
 * active and the title is non-empty. Description code then asks TryGetTitle and
 * ForceUseDefaultTitle, which answer only for a matching owner kind. Disposing the returned object
 * clears the shared slot.
 */
namespace FTM.Data.CommandDescription
{
	using System;
    using System.IO;

    using TaldaTor.Shared;
    using TaldaTor.Shared.Data;
    using TaldaTor.Shared.Interfaces;
    using FTM.Data.DB;
    using FTM.Shared.Commands;
    using FTM.Data.CommandDescription.FormatInfo;
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.Commands.CommandCreators;
    using FTM.Data.NextDB.Managers;

    public class DefaultCommandOwnerTitleScope : IDisposable
    {
        /// <summary>
        /// Guards the writes to Current in Open and Dispose so two threads cannot both see an empty
        /// slot and install competing scopes.
        /// </summary>
        private static readonly object _currentSyncObj = new object();

        internal string Title { get; private set; }

        internal CommandOwner OwnerType { get; private set; }

        /// <summary>
        /// Reported through ForceUseDefaultTitle; only the citation helpers can set it to true.
        /// </summary>
        internal bool ForceToUse { get; private set; }

        /// <summary>
        /// The single active scope shared by all threads; null means no default title is in effect.
        /// </summary>
        private static DefaultCommandOwnerTitleScope Current { get; set; }

        #region Open Caused By Edit Person

        /// <summary>
        /// A null name opens nothing and returns null, which a using statement accepts without
        /// error.
        /// </summary>
        public static IDisposable OpenPersonScope(IPersonName name)
        {
            if (name != null)
            {
                return OpenPersonScope(name.GivenName, name.FamilyName, name.NameSuffix);
            }

            return null;
        }

        public static IDisposable OpenPersonScope(string givenName, string familyName, string nameSuffix)
        {
            // The three name parts are encoded into one title string; if the encoding is empty,
            // Open installs no scope and returns null.
            return Open(PersonName.EncodeOrEmpty(givenName, familyName, nameSuffix), CommandOwner.Person);
        }

        #endregion

        #region Open Caused By Media File (Create Media Document)

        public static IDisposable OpenMediaScopeFromDbMediaFile(IDbMediaFile mergeDbMediaFile, string newFileName)
        {
            // The caption wins when present; otherwise only the file-name part of the new path is
            // used, so "C:\docs\photo.jpg" gives "photo.jpg". The media file argument must not be
            // null.
            string name = string.IsNullOrEmpty(mergeDbMediaFile.Caption) ? Path.GetFileName(newFileName) : mergeDbMediaFile.Caption;
            return OpenMediaScope(name);
        }

        public static IDisposable OpenMediaScope(string name)
        {
            return Open(name, CommandOwner.MediaFile);
        }

        #endregion

        #region Open Caused By Repository

        public static IDisposable OpenRepositoryScope(string name)
        {
            return Open(name, CommandOwner.TableRepository);
        }

        #endregion

        #region Open Caused By Source

        public static IDisposable OpenMasterSourceScope(string name)
        {
            return Open(name, CommandOwner.TableMasterSource);
        }

        #endregion

        #region Open Caused By Citation

        public static IDisposable OpenCitationScope(string name, bool forceToUse = false)
        {
            return Open(name, CommandOwner.Citation, forceToUse);
        }

        public static IDisposable OpenCitationScope(CitationData citationData, IMasterSource masterSource, bool forceToUse = false)
        {
            var comcitation = new SourceCitation(citationData) { Master = masterSource }.ToString();
            // A citation the formatter recognises as unknown becomes a null title, so Open
            // installs no scope for it.
            var name = CitationFormatInfo.IsUnknownCitation(comcitation) ? null : comcitation;
            return OpenCitationScope(name, forceToUse);
        }

        public static IDisposable OpenCitationScopeFromDbSource(IDbSource dbSource, IDbMasterSource dbNewMasterSource, bool forceToUse = false)
        {
            CitationData citationData = DbCitationManager.InitializeCitationDataWithDbSource(new CitationData(), dbSource);

            IMasterSource master = null;
            // A newly supplied master source takes precedence over the one the source already
            // links to; if both are null, the citation is formatted without a master.
            var dbLatestMaster = dbNewMasterSource ?? dbSource.MasterSource;
            if (dbLatestMaster != null)
            {
                var dbLatestMasterData = new MasterSourceData();
                DbMasterSourceManager.InitializeMasterSourceDataWithDbMasterSource(dbLatestMasterData, dbLatestMaster);
                master = new Source(dbLatestMasterData);
            }

            return OpenCitationScope(citationData, master, forceToUse);
        }

        #endregion

        /// <summary>
        /// Only the first opener wins: while a scope is active, nested calls return null and leave
        /// the outer title in place, so disposing an inner null result cannot end the outer scope
        /// early.
        /// </summary>
        protected static IDisposable Open(string ownerTitle, CommandOwner commandOwnerType, bool forceToUse = false)
        {
            DefaultCommandOwnerTitleScope result = null;
            lock (_currentSyncObj)
            {
                if (Current == null)
                {
                    if (!string.IsNullOrEmpty(ownerTitle))
                    {
                        Current = new DefaultCommandOwnerTitleScope(ownerTitle, commandOwnerType, forceToUse);
                        result = Current;
                    }
                }
            }

            return result;
        }

        internal static bool TryGetTitle(CommandOwner commandOwnerType, out string title)
        {
            // Reads Current once into a local so the validity check and the title read use the
            // same scope, even if another thread disposes it in between.
            var currentScope = Current;
            if (IsValid(currentScope, commandOwnerType))
            {
                title = currentScope.Title;
                return true;
            }

            title = null;
            return false;
        }

        internal static bool ForceUseDefaultTitle(CommandOwner commandOwnerType)
        {
            var currentScope = Current;
            return IsValid(currentScope, commandOwnerType) && currentScope.ForceToUse;
        }

        private static bool IsValid(DefaultCommandOwnerTitleScope currentScope, CommandOwner commandOwnerType)
        {
            // A scope applies only to commands whose owner kind matches exactly and only when it
            // carries a non-empty title.
            return currentScope != null && currentScope.OwnerType == commandOwnerType && !string.IsNullOrEmpty(currentScope.Title);
        }

        private DefaultCommandOwnerTitleScope(string ownerTitle, CommandOwner commandOwnerType, bool forceToUse)
        {
            this.Title = ownerTitle;
            this.OwnerType = commandOwnerType;
            this.ForceToUse = forceToUse;
        }

        /// <summary>
        /// Clears the shared slot under the same lock that Open uses, which lets the next Open
        /// install a new scope.
        /// </summary>
        public void Dispose()
        {
            lock (_currentSyncObj)
            {
                Current = null;
            }
        }
    }
}
