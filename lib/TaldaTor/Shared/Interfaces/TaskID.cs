/*
 * Wraps a task's int record number: assigning an int such as 12 needs no cast, while turning the
 * id back into 12 does. Ordering is numeric on that int, and ToString writes it in the invariant
 * culture, so ids sort and print the same under every culture setting.
 */
using System;
using System.Globalization;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Identifies a task by its record number. None is 0 (= default), Any is -1; an int converts implicitly, the id to int explicitly; valid means positive.</summary>
    [Serializable]
    public readonly struct TaskID : IEquatable<TaskID>, IComparable<TaskID>, IComparable
    {
        private readonly int _value;
        private TaskID(int value) { _value = value; }

        public static TaskID None => default(TaskID);
        public static TaskID Any => new TaskID(-1);

        public bool IsValid => _value > 0;

        public static explicit operator int(TaskID id) => id._value;
        public static implicit operator TaskID(int value) => new TaskID(value);

        public static bool operator ==(TaskID a, TaskID b) => a.Equals(b);
        public static bool operator !=(TaskID a, TaskID b) => !a.Equals(b);
        public bool Equals(TaskID other) => _value == other._value;
        public override bool Equals(object obj) => obj is TaskID other && Equals(other);
        public override int GetHashCode() => _value;
        public int CompareTo(TaskID other) => _value.CompareTo(other._value);
        /// <summary>
        /// An argument that is not a TaskID, null included, yields 1, so this id ranks after it.
        /// </summary>
        int IComparable.CompareTo(object obj) => obj is TaskID other ? CompareTo(other) : 1;
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }
}
