using System;
using System.Collections.Generic;
using System.IO;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared
{
    /// <summary>A list of media items; Sort orders them with Comparer (by default by caption, else file name, ignoring case).</summary>
    public class MediaList : List<IMedia>
    {
        public IComparer<IMedia> Comparer { get; set; } = Comparer<IMedia>.Create(CompareByTitle);

        public new void Sort() => Sort(Comparer);

        static int CompareByTitle(IMedia x, IMedia y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            int c = string.Compare(Title(x), Title(y), StringComparison.CurrentCultureIgnoreCase);
            return c != 0 ? c : x.ID.CompareTo(y.ID);
        }

        static string Title(IMedia m) => !string.IsNullOrEmpty(m.Caption) ? m.Caption : Path.GetFileName(m.Filename ?? string.Empty);
    }
}
