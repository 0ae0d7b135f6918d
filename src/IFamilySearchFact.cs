/*
 * Exposes a readable and writable status string for a fact.
 */
namespace FTM.Data
{
	public interface IFamilySearchFact
	{
		string Status { get; set; }

	}
}
