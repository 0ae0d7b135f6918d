/*
 * Holds two SDNDate points with a Between or FromTo kind. Its year, sort position and stored form
 * come from those points, and the stored form matches the BET and FROM forms that Date.Parse
 * reads.
 */
namespace TaldaTor.Shared
{
    /// <summary>A date range: between two dates, or from one date to another.</summary>
    public class DateRange : Date
    {
        public enum RangeKind
        {
            Between,
            FromTo,
        }

        public DateRange(RangeKind kind, SDNDate start, SDNDate end)
        {
            Kind = kind;
            Start = start;
            End = end;
        }

        public RangeKind Kind { get; }
        public SDNDate Start { get; }
        public SDNDate End { get; }

        /// <summary>
        /// Year and sort position come from Start, so ranges sort by where they begin; Start must
        /// be non-null for these and for Encode.
        /// </summary>
        public override int? Year => Start.Year;

        internal override long SortKey => Start.SortKey;

        public override string Encode()
        {
            return Kind == RangeKind.Between
                ? "BET " + Start.EncodePoint() + " AND " + End.EncodePoint()
                : "FROM " + Start.EncodePoint() + " TO " + End.EncodePoint();
        }
    }
}
