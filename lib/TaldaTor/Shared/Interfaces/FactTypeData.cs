/*
 * A plain, settable holder of a fact type's fields. It implements IFactType itself, so a copy
 * taken from any fact type can stand in wherever the interface is expected.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a fact type.</summary>
    public class FactTypeData : IFactType
    {
        public FactTypeData() { }

        /// <summary>A copy of a fact type's data.</summary>
        public FactTypeData(IFactType type)
        {
            // A null type throws instead of producing an empty copy.
            if (type == null) throw new ArgumentNullException(nameof(type));
            ID = type.ID;
            Info = type.Info;
            Name = type.Name;
            Label = type.Label;
            ShortLabel = type.ShortLabel;
            AbbreviatedLabel = type.AbbreviatedLabel;
            DefaultSentence = type.DefaultSentence;
        }

        public FactTypeID ID { get; set; }
        public FactTypeInfo Info { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string ShortLabel { get; set; }
        public string AbbreviatedLabel { get; set; }
        public string DefaultSentence { get; set; }

        /// <summary>
        /// The display text falls back from Label to Name to an empty string, so ToString never
        /// returns null.
        /// </summary>
        public override string ToString() => Label ?? Name ?? string.Empty;
    }
}
