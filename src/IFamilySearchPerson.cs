/*
 * Person with a read-only Id, a settable Status, and Connect and Disconnect operations.
 */
namespace FTM.Data
{
	public interface IFamilySearchPerson
	{
		string Id { get; }

		string Status { get; set; }

		void Connect(string id, string status);

		void Disconnect();
	}
}
