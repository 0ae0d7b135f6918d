/*
 * Flag options; IncludeFoldersFirst is 2|8=10 and FoldersOnly is 2|16=18, so each also sets
 * IncludeFolders.
 */
using System;

namespace FTM.Data
{
    [Flags]
    public enum MediaSortedListOptions
    {
        None = 0,
        ImagesOnly = 1 << 0,
		IncludeFolders = 1 << 1,
	    IncludeTapFiles = 1 << 2,
	    IncludeFoldersFirst = IncludeFolders | 1 << 3,
		FoldersOnly = IncludeFolders | 1 << 4
	}
}
