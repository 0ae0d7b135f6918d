/*
 * Provides one process-wide default owner title while a scope is open, so that command
 * descriptions can use it for a matching owner type. The static Open methods turn names, media
 * captions or citation data into a title string and create the scope only when no other scope is
 * active and the title is not empty; otherwise they return null. Builders query it through
 * TryGetTitle and ForceUseDefaultTitle, which respond only when the requested owner type matches
 * the open scope. Disposing clears the scope so a new one can be opened.
 */
using System;
using System.IO;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using FTM.Shared.Commands;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.CommandDescription
{
    public class DefaultCommandOwnerTitleScope : IDisposable
    {
        private static readonly object _currentSyncObj = new object();

        private bool _disposed;

        /// <summary>
        /// The single active scope; only one exists at a time because Open does nothing while this
        /// is set.
        /// </summary>
        private static DefaultCommandOwnerTitleScope Current { get; set; }

        /// <summary>
        /// A null name returns null; callers can still wrap the result in using, since disposing a
        /// null resource is skipped.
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
            string title = PersonName.EncodeOrEmpty(givenName, familyName, nameSuffix);
            return Open(title, null, CommandOwner.Person);
        }

        /// <summary>
        /// Either name may be null; a null or empty primary title makes Open return null, so the
        /// secondary title alone never opens a scope.
        /// </summary>
        public static IDisposable OpenRelationshipScope(IPersonName primaryPersonName, IPersonName secondaryPersonName)
        {
            string pp = primaryPersonName != null ? PersonName.EncodeOrEmpty(primaryPersonName.GivenName, primaryPersonName.FamilyName, primaryPersonName.NameSuffix) : null;
            string ps = secondaryPersonName != null ? PersonName.EncodeOrEmpty(secondaryPersonName.GivenName, secondaryPersonName.FamilyName, secondaryPersonName.NameSuffix) : null;
            return Open(pp, ps, CommandOwner.Relationship);
        }

        public static IDisposable OpenMediaScopeFromDbMediaFile(IDbMediaFile mergeDbMediaFile, string newFileName) 
        {
            // Uses the caption when present, otherwise only the file-name part of newFileName,
            // e.g. "photo.jpg" from a full path.
            string title = string.IsNullOrEmpty(mergeDbMediaFile.Caption) ? Path.GetFileName(newFileName) : mergeDbMediaFile.Caption;
            return OpenMediaScope(title);
        }

        public static IDisposable OpenMediaScope(string name)
        {
            return Open(name, null, CommandOwner.MediaFile);
        }

        public static IDisposable OpenRepositoryScope(string name)
        {
            return Open(name, null, CommandOwner.Repository);
        }

        public static IDisposable OpenMasterSourceScope(string name)
        {
            return Open(name, null, CommandOwner.MasterSource);
        }

        /// <summary>
        /// Opens scope for explicit citation title
        /// </summary>
        /// <param name="name"> Explicit citation title </param>
        /// <param name="forceToUse">If true, command owner-title must be forced to apply using of scope</param>
        /// <returns></returns>
        public static IDisposable OpenCitationScope(string name, bool forceToUse = false)
        {
            return Open(name, null, CommandOwner.Citation, forceToUse);
        }

        /// <summary>
        /// Opens scope for citation title that generated from citation and masterSource data
        /// </summary>
        /// <param name="citationData">Data of citation</param>
        /// <param name="masterSource">Master source</param>
        /// <param name="forceToUse">If true, command owner-title must be forced to apply using of scope</param>
        /// <returns></returns>
        public static IDisposable OpenCitationScope(CitationData citationData, IMasterSource masterSource, bool forceToUse = false)
        {
            // Combines the citation data with its master source so that ToString formats the full
            // citation text.
            var sc = new SourceCitation(citationData)
            {
                Master = masterSource
            };
            string citationString = sc.ToString();
            // A citation that formats as unknown opens no scope, so no placeholder title is shown.
            if (CitationFormatInfo.IsUnknownCitation(citationString))
            {
                return null;
            }
            return OpenCitationScope(citationString, forceToUse);
        }

        /// <summary>
        /// Opens scope for citation title that generated from dbSource and dbNewMasterSource (if it is specified not null)
        /// </summary>
        /// <param name="dbSource">Parent data for creatingon of citation</param>
        /// <param name="dbNewMasterSource">If specified, new masterSource will be used for creatingon of citation</param>
        /// <param name="forceToUse">If true, command owner-title must be forced to apply using of scope</param>
        /// <returns></returns>
        public static IDisposable OpenCitationScopeFromDbSource(IDbSource dbSource, IDbMasterSource dbNewMasterSource, bool forceToUse = false)
        {
            var citationData = DbCitationManager.InitializeCitationDataWithDbSource(new CitationData(), dbSource);
            IMasterSource masterSource = null;
            // An explicitly supplied master source overrides the one already attached to dbSource;
            // if both are null, the citation is formatted without a master.
            IDbMasterSource dbMasterSource = dbNewMasterSource ?? dbSource.MasterSource;
            if (dbMasterSource != null)
            {
                var masterSourceData = new MasterSourceData();
                DbMasterSourceManager.InitializeMasterSourceDataWithDbMasterSource(masterSourceData, dbMasterSource);
                masterSource = new Source(masterSourceData);
            }

            return OpenCitationScope(citationData, masterSource, forceToUse);
        }

        /// <summary>
        /// Nested calls return null rather than replacing the outer scope, so the outer title stays
        /// in force until its own Dispose.
        /// </summary>
        protected static IDisposable Open(string ownerTitle, string ownerTitle2, CommandOwner commandOwnerType, bool forceToUse = false)
        {
            lock (_currentSyncObj)
            {
                if (Current == null)
                {
                    if (string.IsNullOrEmpty(ownerTitle))
                    {
                        return null;
                    }
                    Current = new DefaultCommandOwnerTitleScope(ownerTitle, ownerTitle2, commandOwnerType, forceToUse);
                    return Current;
                }
            }
            return null;
        }

        internal static bool TryGetTitle(CommandOwner commandOwnerType, out string title)
        {
            string discarded;
            return TryGetTitle(commandOwnerType, out title, out discarded);
        }

        /// <summary>
        /// Both outputs are null and the result is false unless the active scope has this owner
        /// type and a non-empty title.
        /// </summary>
        internal static bool TryGetTitle(CommandOwner commandOwnerType, out string title, out string title2)
        {
            DefaultCommandOwnerTitleScope current = Current;
            if (IsValid(current, commandOwnerType))
            {
                title = current.Title;
                title2 = current.Title2;
                return true;
            }
            title = title2 = null;
            return false;
        }

        /// <summary>
        /// Reports the force flag only for a matching active scope; any other case returns false.
        /// </summary>
        internal static bool ForceUseDefaultTitle(CommandOwner commandOwnerType)
        {
            DefaultCommandOwnerTitleScope current = Current;
            if (IsValid(current, commandOwnerType))
            {
                return current.ForceToUse;
            }
            return false;
        }

        private static bool IsValid(DefaultCommandOwnerTitleScope currentScope, CommandOwner commandOwnerType)
        {
            return currentScope != null
                && currentScope.OwnerType == commandOwnerType
                && !string.IsNullOrEmpty(currentScope.Title);
        }

        internal string Title { get; private set; }

        internal string Title2 { get; private set; }

        internal CommandOwner OwnerType { get; private set; }

        internal bool ForceToUse { get; private set; }

        private DefaultCommandOwnerTitleScope(string ownerTitle, string ownerTitle2, CommandOwner commandOwnerType, bool forceToUse)
        {
            this.Title = ownerTitle;
            this.Title2 = ownerTitle2;
            this.OwnerType = commandOwnerType;
            this.ForceToUse = forceToUse;
        }

        /// <summary>
        /// Because Open only creates an instance when none is active, the instance being disposed
        /// is the active one; the flag makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            lock (_currentSyncObj)
            {
                Current = null;
            }
            _disposed = true;
        }
    }
}
