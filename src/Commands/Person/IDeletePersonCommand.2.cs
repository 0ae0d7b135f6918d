using System;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Person
{
    /// <summary>
    /// DeletedCount reflects how many persons OnPersonDeleted has reported; CancelCommand ends the
    /// command without keeping it.
    /// </summary>
    public interface IDeletePersonCommand : IPersonCommand, IDisposable
    {
        int DeletedCount { get; }

        /// <summary>
        /// Called when [person deleted].
        /// </summary>
        /// <param name="personName">Name of the person.</param>
        /// <param name="personId">The person identifier.</param>
        void OnPersonDeleted(string personName, int personId);

        void CancelCommand();
    }
}
