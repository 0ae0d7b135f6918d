/*
 * Person exposing a single settable string Id.
 */
namespace FTM.Data
{
	public interface IFindmypastPerson
	{
		string Id { get; set; }

	}
}
