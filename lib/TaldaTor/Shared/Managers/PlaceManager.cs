using System;
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The places of a tree: a hierarchy (a place's parent is the place its name is in).</summary>
    public abstract class PlaceManager : Manager2<PlaceID, IPlace, Place>
    {
        /// <param name="placeProvider">What the storage tells of the places (their number).</param>
        /// <param name="cache">The cache of places, or null for none.</param>
        protected PlaceManager(IPlaceProvider placeProvider, MyCache<IPlace> cache) : base(cache)
        {
            PlaceProvider = placeProvider ?? throw new ArgumentNullException(nameof(placeProvider));
        }

        protected IPlaceProvider PlaceProvider { get; }

        /// <summary>The number of stored places.</summary>
        public override int Count => PlaceProvider.Count;

        /// <summary>Creates a place of this name (or gives the existing one).</summary>
        public IPlace Create(IPlaceName name) => Create(new Place { Name = name });

        /// <summary>The place of this name, or null.</summary>
        public abstract IPlace Find(IPlaceName name);

        /// <summary>The number of objects that name the place.</summary>
        public abstract int GetReferenceCount(IPlace place);

        /// <summary>
        /// The objects (facts) that name the place; with <paramref name="includeChildren"/>, also those
        /// naming the places in it. A copy of a stored place (same id) answers for the stored place;
        /// a place that is not stored is named by nothing.
        /// </summary>
        public virtual IList<object> GetReferences(IPlace place, bool includeChildren = false)
        {
            if (place == null) throw new ArgumentNullException(nameof(place));
            var stored = place.ID.IsValid ? Get(place.ID) : null;
            if (stored != null && !ReferenceEquals(stored, place))
                return GetReferences(stored, includeChildren);
            return new List<object>();
        }

        /// <summary>The places that are in no other place.</summary>
        public abstract ICollection<IPlace> GetRootPlaces();

        /// <summary>The places that are in no other place, as they are read.</summary>
        public abstract IEnumerable<IPlace> EnumerateRootPlaces();

        public abstract bool HasChildren(IPlace place);

        /// <summary>The places directly in the place.</summary>
        public abstract ICollection<IPlace> GetChildren(IPlace place);

        /// <summary>The place the place is in, or null for a root place.</summary>
        public abstract IPlace GetParent(IPlace place);

        /// <summary>The ids of the places named by the person's facts.</summary>
        public abstract IEnumerable<int> GetPlacesAssociatedWithPerson(int personID);

        public abstract bool PersonHasAssociatedPlaces(int personID);
    }
}
