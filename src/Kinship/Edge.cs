/*
 * Lists three edge kinds: spouse, parent and child.
 */
namespace FTM.Data.Kinship
{
    public enum Edge
    {
        Spouse,
        Parent,
        Child,
    }
}
