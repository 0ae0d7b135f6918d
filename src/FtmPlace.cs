/*
 * Wraps a database place record as an IPlace, keeping the record's encoded name string alongside a
 * lazily decoded place-name object. Reads of the name, latitude, longitude and code all go through
 * GetName, which decodes once and keeps the result until OnRecordSaved clears it. The name and
 * display name setters do nothing when the managers provider reports read-only; otherwise they
 * write to the record and save it. Equality and hashing rest on the record ID, ordering on the
 * name text, and string output on a replaceable formatter.
 */
using System;
using System.Dynamic;
using FTM.Data.DB;
using FTM.Shared;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    internal class FtmPlace : BaseManaged23<IDbPlace>, IPlace
    {
        /// <summary>
        /// Starts as the shared default formatter for places; it can be swapped per instance
        /// through IFormattableEx.Formatter, and every ToString overload passes its arguments to
        /// it.
        /// </summary>
        private TaldaTor.Shared.FormatInfo _formatter = TaldaTor.Shared.FormatInfo.GetDefault<IPlace, PlaceFormatInfo>();
        /// <summary>
        /// Mirrors Record.Name so the name setter can detect an unchanged name without reading the
        /// record.
        /// </summary>
        private string _encodedName = null;
        private IPlaceName _name = null;
        private IManagersProvider _managersProvider = null;

        internal FtmPlace(IManagersProvider managersProvider, IDbPlace dbPlace)
            : base(dbPlace)
        {
            _managersProvider = managersProvider;
            _encodedName = Record.Name;
        }

        private IPlaceName GetName()
        {
            // Decodes only on first use after construction or a save; a name set through
            // IPlace.Name is stored directly, so no decode follows it.
            return _name ?? (_name = _encodedName.DecodePlaceName());
        }

        internal override void OnRecordSaved(DataEventArgs e)
        {
            // Resyncing from the saved record and dropping the decoded name forces the next
            // GetName to decode the stored text; a null record leaves an empty encoded name.
            _encodedName = Record != null ? Record.Name : string.Empty;
            _name = null;

            base.OnRecordSaved(e);
        }

        public override IDbPlace Record
        {
            get
            {
                return base.Record;
            }
        }

        PlaceID IIdentifiable<PlaceID>.ID
        {
            get
            {
                return (PlaceID)Record.ID;
            }
        }

        IPlaceName IPlace.Name
        {
            get
            {
                return GetName();
            }
            set
            {
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                string encodedName = value.EncodePlaceName();
                // Comparing encoded strings means a value that encodes to the current text causes
                // no write and no save.
                if (_encodedName != encodedName)
                {
                    _encodedName = Record.Name = encodedName;
                    _name = value;
                    Record.Save();
                }
            }
        }

        string IPlace.DisplayName
        {
            get
            {
                return Record.DisplayName;
            }
            set
            {
                // When the file is read-only, the new display name is ignored without any error.
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                // Otherwise this saves on every set, even when the value has not changed.
                Record.DisplayName = value;
                Record.Save();
            }
        }

        float? IPlace.Latitude
        {
            get
            {
                return GetName().Latitude;
            }
        }

        float? IPlace.Longitude
        {
            get
            {
                return GetName().Longitude;
            }
        }

        int? IPlace.Code
        {
            get
            {
                return GetName().Code;
            }
        }

        int IComparable<IPlace>.CompareTo(IPlace other)
        {
            if (other == null)
            {
                // A null other returns -1, so this place sorts before null; otherwise the two
                // names are compared as strings.
                return -1;
            }
            return ((IPlace)this).Name.ToString().CompareTo(other.Name.ToString());
        }

        public override string ToString()
        {
            return _formatter.Format(null, this, null);
        }

        public string ToString(string format)
        {
            return _formatter.Format(format, this, null);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return _formatter.Format(null, this, formatProvider);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _formatter.Format(format, this, formatProvider);
        }

        FormatInfo IFormattableEx.Formatter
        {
            get
            {
                return _formatter;
            }
            set
            {
                _formatter = value;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FtmPlace);
        }

        public bool Equals(FtmPlace other)
        {
            if (other == null)
            {
                return false;
            }
            return ((IIdentifiable<PlaceID>)this).ID == ((IIdentifiable<PlaceID>)other).ID;
        }

        public override int GetHashCode()
        {
            // Hashes the same record ID that Equals compares, so places that are equal share a
            // hash code.
            return Record.ID.GetHashCode();
        }

        internal static PlaceName GetPlaceNameByRowName(string rowName)
        {
            return rowName.DecodePlaceName();
        }
    }
}
