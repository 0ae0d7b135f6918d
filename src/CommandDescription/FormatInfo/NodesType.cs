/*
 * Two internal node kinds; Unknown is zero and so the default.
 */
namespace FTM.Data.CommandDescription.FormatInfo
{
    internal enum NodesType
    {
        Unknown,        
        SubNodes        
    }
}
