using System.Drawing;

namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>A stored colour group of persons, as the database reads it.</summary>
    public class PersonGroup
    {
        public long GroupID { get; set; }
        public DynamicFilterType Type { get; set; }
        /// <summary>The person the group is built from (0 for custom groups).</summary>
        public long RootPersonID { get; set; }
        /// <summary>Name of a custom group.</summary>
        public string Name { get; set; }
        /// <summary>The group's colour, null when none is stored.</summary>
        public Color? groupColor { get; set; }
        /// <summary>Position of the colour in the group's colour list (four-colour groups have four).</summary>
        public int ColorIndex { get; set; }
        public long PersonsCount { get; set; }
    }
}
