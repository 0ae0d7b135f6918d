/*
 * Holds four colours in a fixed order of grandparent lines, built from any sequence of at least
 * four colours. Equality and the hash code use each colour's ARGB value, so two quads built from
 * the same ARGB values are equal and hash alike.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TaldaTor.Shared.Data
{
    /// <summary>The four colours of a four-colour ancestors group, one per grandparent line of the root.</summary>
    public readonly struct QuadColor : IEquatable<QuadColor>
    {
        /// <summary>colors in the stored order: father's father, father's mother, mother's father, mother's mother.</summary>
        public QuadColor(IEnumerable<Color> colors)
        {
            // Only the first four colours are read, and a null sequence throws before anything
            // else.
            var list = colors?.Take(4).ToList() ?? throw new ArgumentNullException(nameof(colors));
            // Fewer than four colours is an error; a fifth or later colour is ignored.
            if (list.Count < 4)
                throw new ArgumentException("Four colours are needed.", nameof(colors));
            FatherFather = list[0];
            FatherMother = list[1];
            MotherFather = list[2];
            MotherMother = list[3];
        }

        public Color FatherFather { get; }
        public Color FatherMother { get; }
        public Color MotherFather { get; }
        public Color MotherMother { get; }

        /// <summary>
        /// Comparing ToArgb values makes a named colour equal to an unnamed one with the same ARGB,
        /// which Color's own equality does not.
        /// </summary>
        public bool Equals(QuadColor other) => FatherFather.ToArgb() == other.FatherFather.ToArgb() && FatherMother.ToArgb() == other.FatherMother.ToArgb()
            && MotherFather.ToArgb() == other.MotherFather.ToArgb() && MotherMother.ToArgb() == other.MotherMother.ToArgb();
        public override bool Equals(object obj) => obj is QuadColor other && Equals(other);
        /// <summary>
        /// Combines the four ARGB values with multiplier 31, so equal quads always give equal
        /// hashes.
        /// </summary>
        public override int GetHashCode() => ((FatherFather.ToArgb() * 31 + FatherMother.ToArgb()) * 31 + MotherFather.ToArgb()) * 31 + MotherMother.ToArgb();
    }
}
