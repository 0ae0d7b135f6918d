using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Class and flags of a fact type, stored as the fact type's FactClass bits.</summary>
    [Flags]
    public enum FactTypeInfo
    {
        None = 0,
        /// <summary>Owned by a person (the fact's LinkId is a person).</summary>
        IsFamilyParent = 0x1,
        /// <summary>Owned by a relationship.</summary>
        IsRelationship = 0x2,
        /// <summary>Owned by a place.</summary>
        IsPlace = 0x4,
        PersonFact = IsFamilyParent,
        SpouseFact = IsRelationship,
        PlaceFact = IsPlace,
        ClassMask = IsFamilyParent | IsRelationship | IsPlace,
        ObjectClassPerson = PersonFact,
        ObjectClassRelationship = SpouseFact,
        ObjectClassPlace = PlaceFact,
        ObjectClassMask = ClassMask,
        /// <summary>A fact of a couple: created on a person it goes to the preferred relationship.</summary>
        Family = 0x8,
        /// <summary>The preferred fact of this type is kept on the person.</summary>
        LinkedPerson = 0x10,
        /// <summary>The preferred fact of this type is kept on the person's preferred relationship.</summary>
        LinkedRelationship = 0x20,
        /// <summary>The fact carries a description.</summary>
        Description = 0x40,
        Custom = 0x100,
        /// <summary>A custom type the program adds for a person's own texts (biography, story): a person fact.</summary>
        SubCustomFact = 0x200 | IsFamilyParent | LinkedPerson,
        Advanced = 0x400,
    }
}
