using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>A person with the parents' and the couple's relationships that a family edit works on.</summary>
    public class FamilyInfo : ICloneable
    {
        public IPerson FocusPerson { get; set; }
        /// <summary>The relationship of the focus person's parents.</summary>
        public IRelationship Parents { get; set; }
        /// <summary>The relationship of the focus person and a spouse.</summary>
        public IRelationship Union { get; set; }
        public IPerson Child { get; set; }

        /// <summary>A shallow copy: the same people and relationships.</summary>
        public object Clone() => MemberwiseClone();
    }
}
