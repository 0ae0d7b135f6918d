using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Reads the id of an object that may be missing.</summary>
    public static class ID
    {
        /// <summary>The id of the item; the id type's None (its default) when the item is null.</summary>
        public static T Get<T>(IIdentifiable<T> item) => item == null ? default(T) : item.ID;
    }
}
