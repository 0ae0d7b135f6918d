/*
 * Holds a settable title resolver for master sources. Every lookup passes through it, and with no
 * resolver set the lookups return null or -1.
 */
using System;

namespace FTM.Data.CommandDescription.FormatInfo;

public static class MasterSourceFormatHelper
{
    #region Public properties

    /// <summary>
    /// The getter is private, so other code can assign the resolver but cannot read it back.
    /// </summary>
    public static IMasterSourceTitleResolver MasterSourceTitleResolver { private get; set; }

    #endregion

    #region Public methods

    public static string GetTitle(int masterSourceType)
    {
        return MasterSourceTitleResolver?.GetTitle(masterSourceType);
    }

    public static string GetTitle(int masterSourceType, int fieldNumber)
    {
        return MasterSourceTitleResolver?.GetTitle(masterSourceType, fieldNumber);
    }
    
    public static Int32 GetTitleIndex(Int32 masterSourceType)
    {
        // Returns -1 when no resolver is set.
        return MasterSourceTitleResolver?.GetTitleIndex(masterSourceType) ?? -1;
    }

    #endregion
}
