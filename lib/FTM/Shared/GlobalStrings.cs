/*
 * Holds the fixed English interface texts as static get-only properties, each returning the same
 * literal on every read. Several relationship texts come in pairs, with a phrase that precedes
 * another name and a short label.
 */
namespace FTM.Shared
{
    /// <summary>Texts shown to people (English).</summary>
    public static class GlobalStrings
    {
        public static string AddStickyNote => "Add sticky note";
        public static string DeleteStickyNote => "Delete sticky note";
        /// <summary>The name of the tag/category that holds every media item.</summary>
        public static string All => "All";
        public static string Photos => "Photos";
        public static string Stories => "Stories";
        public static string CannotRemoveLastRemainingFactOfThisType => "The last remaining fact of this type cannot be removed.";
        public static string EditMediaFileErrorTitle => "Edit media file";
        /// <summary>Format: {0} property name, {1} type name.</summary>
        public static string IsNotAPublicPropertyOf => "\"{0}\" is not a public property of {1}.";
        public static string OnlySupportedForMediaCategories => "This operation is only supported for media categories.";
        public static string RestoreFiles => "Restore files";
        public static string Partner => "Partner";
        public static string Friend => "Friend";
        /// <summary>
        /// Each ...Of text ends in a preposition so it reads before a second person's name, and the
        /// matching ...OfShort is the bare label used on its own.
        /// </summary>
        public static string SingleOf => "unmarried partner of";
        public static string SingleOfShort => "partner";
        public static string PrivateOf => "engaged to";
        public static string PrivateOfShort => "fiancé(e)";
        public static string UnknownOf => "co-parent with";
        public static string UnknownOfShort => "co-parent";
        public static string OtherOf => "other relationship with";
        public static string OtherOfShort => "other";
        /// <summary>
        /// The numeric suffix rises with priority: 1 is Low, 2 is Medium and 3 is High.
        /// </summary>
        public static string TaskPriorityHeader1 => "Low";
        public static string TaskPriorityHeader2 => "Medium";
        public static string TaskPriorityHeader3 => "High";
    }
}
