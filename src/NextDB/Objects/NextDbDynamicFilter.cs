/*
 * Maps a DynamicFilter row onto properties by column position, turning the colour column into a
 * list of colours and back from a ';'-joined text of ARGB integers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A dynamic filter (colour group) row.</summary>
    public class NextDbDynamicFilter : NextDbRecord, IDbDynamicFilter
    {
        internal NextDbDynamicFilter(DbDynamicFilterManager manager)
            : base(manager)
        {
        }

        public string Name
        {
            get => GetString(1);
            set => Set(1, value);
        }

        public DynamicFilterType Type
        {
            get => (DynamicFilterType)GetInt(2);
            set => Set(2, (int)value);
        }

        public int RootPersonID
        {
            get => GetInt(3);
            set => Set(3, value);
        }

        public IList<Color> Colors
        {
            get
            {
                // An empty or null column gives an empty list; each call builds a new list, so
                // changes to it are kept only by assigning the list back to Colors.
                string text = GetString(4);
                if (string.IsNullOrEmpty(text)) return new List<Color>();
                return text.Split(';').Select(c => Color.FromArgb(int.Parse(c, CultureInfo.InvariantCulture))).ToList();
            }
            // A null or empty list stores null; for example, red and blue store
            // "-65536;-16776961". An entry that is not an integer makes the getter throw.
            set => Set(4, value == null || value.Count == 0 ? null : string.Join(";", value.Select(c => c.ToArgb().ToString(CultureInfo.InvariantCulture))));
        }

        public Color? Color1 => Colors.Count > 0 ? Colors[0] : (Color?)null;

        public bool IsFroze
        {
            get => GetBool(5);
            set => Set(5, value);
        }
    }
}
