/*
 * Read-only snapshot of a person group for display, copied from a PersonGroup. The group's dynamic
 * filter type is translated into a GroupType, and a missing group color becomes transparent. The
 * second constructor also builds a display name from the root person's given and family names.
 */
using System;
using System.Linq;
using System.Drawing;
using FTM.Data.DF.DataObjectProvider;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public class PersonGroupInfo : IPersonGroupInfo
    {
        public static GroupType DynamicFilterTypeToGroupType(DynamicFilterType filterType)
        {
            // Any filter type not listed below maps to GroupType.None.
            GroupType ret = GroupType.None;

            switch (filterType)
            {
                case DynamicFilterType.Ancestors:
                    {
                        ret = GroupType.Ancestors;
                        break;
                    }
                case DynamicFilterType.Descendants:
                    {
                        ret = GroupType.Descendants;
                        break;
                    }
                case DynamicFilterType.FamilyGroup:
                    {
                        ret = GroupType.FamilyGroup;
                        break;
                    }
                case DynamicFilterType.KinshipDeep:
                    {
                        ret = GroupType.Kinship;
                        break;
                    }
                case DynamicFilterType.Descendants_DirectLine:
                    {
                        ret = GroupType.DirectDescendants;
                        break;
                    }
                case DynamicFilterType.Ancestors_DirectLine:
                    {
                        ret = GroupType.DirectAncestors;
                        break;
                    }
            }

            return ret;
        }

        public PersonGroupInfo(PersonGroup personGroup)
        {
            GroupID = personGroup.GroupID;
            // A null groupColor becomes Color.Transparent, so GroupColor always has a value.
            GroupColor = personGroup.groupColor ?? Color.Transparent;
            PersonsCount = personGroup.PersonsCount;
            RootPersonID = personGroup.RootPersonID;
            Type = DynamicFilterTypeToGroupType(personGroup.Type);
            CustomGroupName = personGroup.Name;
            ColorIndex = personGroup.ColorIndex;
        }

        public PersonGroupInfo(PersonGroup personGroup, IPerson groupRootPerson) : this(personGroup)
        {
            // Blank parts are dropped and the rest are trimmed. A given name " Ann " with an empty
            // family name gives "Ann", and two blank names give an empty string.
            PersonName = string.Join(" ", new string[] { groupRootPerson.Name.GivenName, groupRootPerson.Name.FamilyName }
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Trim()));
        }

        public int ColorIndex { get; }
        public long GroupID { get; }
        public Color GroupColor { get; }
        public long PersonsCount { get; }
        public long RootPersonID { get; }
        public GroupType Type { get; }
        public string CustomGroupName { get; }
        /// <summary>
        /// Only the second constructor sets this; after the first one it stays null until assigned.
        /// </summary>
        public string PersonName { get; set; }
    }
}
