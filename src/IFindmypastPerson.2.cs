/*
 * Exposes a single readable and writable string Id and nothing else.
 */
namespace FTM.Data
{
    public interface IFindmypastPerson
    {
        string Id { get; set; }
    }
}
