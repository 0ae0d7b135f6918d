using System;
using System.Collections.Generic;
using System.IO;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// Orders media files by a MediaFileSortOrder (text case-insensitively in the current
    /// culture), optionally with the folders first; equal keys are ordered by id.
    /// </summary>
    internal sealed class MediaFileComparer : IComparer<IDbMediaFile>
    {
        private static readonly StringComparer Text = StringComparer.CurrentCultureIgnoreCase;
        private static readonly DateComparer Dates = new DateComparer();
        private readonly MediaFileSortOrder _order;
        private readonly bool _foldersFirst;

        public MediaFileComparer(MediaFileSortOrder order, bool foldersFirst)
        {
            _order = order;
            _foldersFirst = foldersFirst;
        }

        /// <summary>The caption, or the file name without its folder where there is no caption.</summary>
        public static string TitleOf(IDbMediaFile media)
        {
            if (media == null) return string.Empty;
            if (!string.IsNullOrEmpty(media.Caption)) return media.Caption;
            return OnlyFileName(media.FileName);
        }

        /// <summary>The file name without its folder; the name as it is when it is no valid path.</summary>
        internal static string OnlyFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return string.Empty;
            try
            {
                return Path.GetFileName(fileName);
            }
            catch (ArgumentException)
            {
                return fileName;
            }
        }

        public int Compare(IDbMediaFile x, IDbMediaFile y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            if (_foldersFirst && x.IsFolder != y.IsFolder) return x.IsFolder ? -1 : 1;
            int result;
            switch (_order)
            {
                case MediaFileSortOrder.DateTaken:
                    result = Dates.Compare(x.FileDate.DecodeDate(), y.FileDate.DecodeDate());
                    if (result == 0) result = Text.Compare(TitleOf(x), TitleOf(y));
                    break;
                case MediaFileSortOrder.ByOnlyFileName:
                    result = Text.Compare(x.IsFolder ? TitleOf(x) : OnlyFileName(x.FileName), y.IsFolder ? TitleOf(y) : OnlyFileName(y.FileName));
                    break;
                case MediaFileSortOrder.ByTranslatedFileName:
                    result = Text.Compare(x.IsFolder ? TitleOf(x) : x.FileName ?? string.Empty, y.IsFolder ? TitleOf(y) : y.FileName ?? string.Empty);
                    break;
                default:
                    result = Text.Compare(TitleOf(x), TitleOf(y));
                    break;
            }
            return result != 0 ? result : x.ID.CompareTo(y.ID);
        }
    }
}
