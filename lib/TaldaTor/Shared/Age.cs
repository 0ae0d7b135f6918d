namespace TaldaTor.Shared
{
    /// <summary>The span between two dates.</summary>
    public class Age
    {
        /// <param name="exactOnly">When true, only two exact dates (full day, no qualifier) give a span; otherwise InDays is 0.</param>
        public Age(SDNDate from, SDNDate to, bool exactOnly)
        {
            if (from != null && to != null && (!exactOnly || (from.IsExact && to.IsExact)))
                InDays = to.SDN - from.SDN;
        }

        /// <summary>Days from the first date to the second (negative when the second is earlier).</summary>
        public int InDays { get; }
    }
}
