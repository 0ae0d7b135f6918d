/*
 * Six internal function kinds; Unknown is zero, the default value.
 */
namespace FTM.Data.CommandDescription.FormatInfo
{
    internal enum FunctionType
    {
        Unknown,
        Template,
        Function,
        Owner,
        Constant,
        Collection
    }
}
