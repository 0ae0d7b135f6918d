/*
 * Common base for prepared boxes: Clear with a dispose flag.
 */
namespace FTM.Data
{
    public interface IPreparedBox
    {
        void Clear(bool dispose);
    }
}
