/*
 * Node-kind marker: Unknown is 0 and therefore the default, and SubNodes is 1.
 */
namespace FTM.Data.CommandDescription.FormatInfo
{
    internal enum NodesType
    {
        Unknown = 0,
        SubNodes
    }
}
