using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a person: what creating one needs, or a snapshot of a deleted one.</summary>
    public class PersonData
    {
        public PersonData() { }

        /// <summary>A snapshot of a person.</summary>
        public PersonData(IPerson person)
        {
            if (person == null) throw new ArgumentNullException(nameof(person));
            ID = person.ID;
            PID = person.PID;
            Name = person.Name;
            Sex = person.Sex;
        }

        public PersonID ID { get; set; }
        /// <summary>The persistent id; when not valid, a new one is made on create.</summary>
        public PersonID PID { get; set; }
        public IPersonName Name { get; set; }
        public Sex Sex { get; set; }
    }
}
