namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a fact: what creating or editing one needs, or a snapshot of a deleted one.</summary>
    public class FactData
    {
        public FactData() { }

        public FactData(FactTypeData type) { Type = type; }

        public FactData(FactTypeData type, IText text, IDate date, IPlace place)
        {
            Type = type;
            Text = text;
            Date = date;
            Place = place;
        }

        public FactID ID { get; set; }
        public FactTypeData Type { get; set; }
        /// <summary>The description (or value) of the fact.</summary>
        public IText Text { get; set; }
        public IDate Date { get; set; }
        public IPlace Place { get; set; }
        public bool IsPreferred { get; set; }
        public bool IsPrivate { get; set; }
    }
}
