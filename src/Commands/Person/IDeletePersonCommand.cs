/*
 * Person command exposing a deleted count, a per-person deleted callback and cancellation.
 */
namespace FTM.Data.Commands.Person
{
    public interface IDeletePersonCommand : IPersonCommand
	{
        int DeletedCount { get; }

		void OnPersonDeleted(string personName, int personId); 
		void CancelCommand(); 
	}
}
