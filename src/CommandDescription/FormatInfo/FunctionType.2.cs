/*
 * Format-info function kinds numbered from 0, so a default value reads as Unknown.
 */
namespace FTM.Data.CommandDescription.FormatInfo
{
    internal enum FunctionType
    {
        Unknown = 0,
        Template,
        Function,
        Owner,
        Constant,
        Collection
    }
}
