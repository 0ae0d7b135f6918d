using TaldaTor.Shared;
using System.Collections.Generic;

namespace FTM.Data
{
    /// <summary>This interface is used to return sorted lists from the Managers. The
    /// lists are implemented as collections of IDs that can be either returned as a List or
    /// enumerated to return its IDs and/or Names.
    /// Sorted lists have two classifications; one is Singular and the other is Paired.
    /// For example, the PersonManager function getSortedPersonIDsByQualifiedName() returns a sorted version of
    /// the list returned earlier by the function getPersonIDsByQualifiedName(). Over the years, a changed in the QualifiedName
    /// that is being sorted produces a a different sorted list. In order to track these sorted lists through code, the following
    /// terms are used:
    ///	- UnsortedList - The original unsorted IDList
    /// - SortedList - The sorted version of that list that can have multiple sort orders
    /// - Singular - a sorted list that uses the same array of Indexes for all sorting operations
    /// - Paired - a sorted list that uses a tandem array of Indexes based on the UnsoretedList that is most
    /// recently sorted. This list must remember the order in which sorting is applied because changing the order
    /// ascending of one will, in inherit behavior, change the order of the last one that held this designation.
    /// Thus, the list returned by getSortedPersonIDsByQualifiedName() is fixed and cannot change no matter
    /// what changes are made to the order ascending.
    /// Currently, Paired sorted lists are returned only for sorted lists that involved First and Last names of Persons objectss.
    /// It is important to understand that the Paired sorted lists are only sorted when the function
    /// that returns that list is called.
    /// </summary>
    public interface IFtmSortedList<T> : IRefCountDisposable
    {
        /// <summary> Get the ID of the indexed object. </summary>
        /// <param name="index">Index to IDList</param>
        int GetObjectIdByIndex(int index);
        /// <summary>Get the index from the IDList from the specified ID.</summary>
        /// <param name="itemId"> The item subject to the search request.</param>
        /// <returns>The index of the specified ID.</returns>
        int IndexOf(int itemId);
        /// <summary>Check to see if a specific ID exists in the ID List.</summary>
        /// <param name="itemId">Item ID</param>
        /// <returns>True if the specified item exists, otherwise false.</returns>
        bool Contains(int itemId);
        /// <summary>Get the number of IDs in the IDList</summary>
        int Count { get; }
        /// <summary>Indexer. </summary>
        /// <param name="index">the index to the item</param>
        T this[int index] { get; }

        /// <summary>
        /// The list is shared through IRefCountDisposable, so a holder should check IsDisposed
        /// before reading from it.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Returns the IDs in the current sort order. As the summary above says, Paired lists are
        /// sorted only when the function that produces them is called. An ID order read earlier can
        /// therefore differ from one read later, so read it again after another sort instead of
        /// reusing an old result.
        /// </summary>
        IList<int> GetOrderedIDs();
    }
}
