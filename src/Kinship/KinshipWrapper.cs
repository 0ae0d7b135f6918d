/*
 * Presents a KinshipBridge result as an IKinship bound to a data service. Objects the bridge
 * describes, such as ego, other, apex, pivot and common relative, are turned into data objects
 * through KinshipManagerExtensions.ObjectFromKinshipInfo. Role, degrees, generation counts and
 * path or step walks are passed straight to the bridge. Every ToString overload formats through
 * one replaceable FormatInfo, and GetRelationshipKind maps a relationship's nature to a display
 * label.
 */
using System;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using FTM.Bridge;
using FTM.Shared;
using FT = FTM.Shared;

namespace FTM.Data.Kinship
{
    internal class KinshipWrapper : IKinship, IFormattableEx
    {
        private IDataService _data;
        KinshipBridge _kinship;

        public KinshipWrapper(KinshipBridge kinship, IDataService ds)
        {
            _data = ds;
            _kinship = kinship;
        }

        object IKinship.Ego
        {
            get
            { return KinshipManagerExtensions.ObjectFromKinshipInfo(_data, _kinship.Ego); }
        }

        object IKinship.Other
        {
            get
            { return KinshipManagerExtensions.ObjectFromKinshipInfo(_data, _kinship.Other); }
        }

        string IKinship.Role
        {
            get { return _kinship.Role; }
        }

        internal KinshipObjectInfo EgoDesc
        {
            get { return _kinship.Ego; }
        }

        /// <summary>
        /// Raw bridge descriptor; KinshipManagerWrapper.CountGenerations reads its objectId to move
        /// ego to the furthest descendant.
        /// </summary>
        internal KinshipObjectInfo OtherDesc
        {
            get { return _kinship.Other; }
        }

        /// <summary>
        /// The lower-cased labels are cached on first use in statics shared by all instances, so
        /// later changes to GlobalStrings.Partner or GlobalStrings.Friend are not picked up.
        /// </summary>
        private static string _partnerStr;
        private static string _friendStr;
        public string GetRelationshipKind(string format, RelationshipID relId)
        {
            // Format "SRN" picks the short label variant; partner and friend have no short form.
            bool shortFmt = format == "SRN";
            // Null comes back for RelationshipID.None, for an unknown ID, or for any nature not
            // listed below.
            if (relId != RelationshipID.None)
            {
                var rt = _data.Relationships.Get(relId);
                if (rt != null)
                    switch (rt.Nature)
                    {
                        case RelationshipNature.HouseholdRelative:
                            return _partnerStr ?? (_partnerStr = FT.GlobalStrings.Partner.ToLower());
                        case RelationshipNature.FriendShip:
                            return _friendStr ?? (_friendStr = FT.GlobalStrings.Friend.ToLower());
                        case RelationshipNature.Unmarried:
                            return shortFmt ? FT.GlobalStrings.SingleOfShort : FT.GlobalStrings.SingleOf;
                        case RelationshipNature.Engaged:
                            return shortFmt ? FT.GlobalStrings.PrivateOfShort : FT.GlobalStrings.PrivateOf;
                        case RelationshipNature.Parents:
                            return shortFmt ? FT.GlobalStrings.UnknownOfShort : FT.GlobalStrings.UnknownOf;
                        case RelationshipNature.Other:
                            return shortFmt ? FT.GlobalStrings.OtherOfShort : FT.GlobalStrings.OtherOf;
                    }
            }
            return null;
        }

        public RelationshipID[] GetRoleRelationshipIds()
        {
            int[] rids = _kinship.GetRoleRelationshipIds();
            // A null or empty bridge array gives null, not an empty array; for example, {12, 40}
            // gives two RelationshipIDs with the same values.
            int count = (rids != null) ? rids.Length : 0;
            if (count == 0)
                return null;
            RelationshipID[] ids = new RelationshipID[count];
            for (int i = 0; i < count; ++i)
            {
                ids[i] = (RelationshipID)rids[i];
            }
            return ids;
        }

        internal void GetKinshipPath(bool includeEgo, IAddKinshipCB cb, object ctx)
        {
            // cb and ctx go to the bridge unchanged; KinshipManagerWrapper supplies its
            // KinshipAdder and a List<IKinship> as ctx.
            _kinship.GetKinshipPath(includeEgo, cb, ctx);
        }

        internal void GetKinshipSteps(bool includeEgo, IAddKinshipCB cb, object ctx)
        {
            _kinship.GetKinshipSteps(includeEgo, cb, ctx);
        }

        internal int CountGenerations()
        {
            return _kinship.CountGenerations();
        }

        internal object Apex()
        {
            return KinshipManagerExtensions.ObjectFromKinshipInfo(_data, _kinship.Apex());
        }

        internal object Pivot()
        {
            return KinshipManagerExtensions.ObjectFromKinshipInfo(_data, _kinship.Pivot());
        }

        internal object CommonRelative()
        {
            return KinshipManagerExtensions.ObjectFromKinshipInfo(_data, _kinship.CommonRelative());
        }

        internal int CanonDegree()
        {
            return _kinship.CanonDegree();
        }

        internal int CivilDegree()
        {
            return _kinship.CivilDegree();
        }

        /// <summary>
        /// Per instance and replaceable through IFormattableEx.Formatter; each ToString overload
        /// below passes null for whichever of format or provider it lacks.
        /// </summary>
        FormatInfo _formatter = KinshipFormatInfo.Default;

        #region override of Object
        public override string ToString()
        {
            return _formatter.Format(null, this, null);
        }
        #endregion

        #region Implementing IFormatProvider

        string IFormattableEx.ToString(string format)
        {
            return _formatter.Format(format, this, null);
        }

        string IFormattableEx.ToString(IFormatProvider formatProvider)
        {
            return _formatter.Format(null, this, formatProvider);
        }

        FormatInfo IFormattableEx.Formatter
        {
            get { return _formatter; }
            set { _formatter = value; }
        }

        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            return _formatter.Format(format, this, formatProvider);
        }

        /// <summary>
        /// Static role tests that KinshipBridge answers from the role string alone, without an
        /// instance.
        /// </summary>
        internal static bool IsAncestor(string role)
        {
            return KinshipBridge.IsAncestor(role);
        }

        internal static bool IsDescendant(string role)
        {
            return KinshipBridge.IsDescendant(role);
        }
        #endregion
    }
}
