using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats sex facts: their stored text ("1") is shown as the sex ("Male").</summary>
    public class SexFactFormatInfo : FactFormatInfo
    {
        protected override string FormatText(IFact fact)
        {
            return SexFormatInfo.Default.Format(null, SexFormatInfo.Parse(fact.Text), null);
        }
    }
}
