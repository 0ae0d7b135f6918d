using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>A citation that is not stored: its data with the master source, formatted like a stored one.</summary>
    public class SourceCitation : ICitation
    {
        public SourceCitation() { }

        /// <summary>A citation from its data; the Text flag is set when the data has citation text. Master is left for the caller.</summary>
        public SourceCitation(CitationData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            PID = data.PID;
            CitationText = data.CitationText;
            Location = data.Location;
            Url = data.Url;
            if (!string.IsNullOrEmpty(CitationText))
                Info |= CitationInfo.Text;
        }

        public SourceID ID { get; set; }
        public SourceID PID { get; set; }
        public IMasterSource Master { get; set; }
        public string CitationText { get; set; }
        public string Location { get; set; }
        public string Url { get; set; }
        /// <summary>Which parts of the citation are set.</summary>
        public CitationInfo Info { get; set; }

        public override string ToString() => CitationFormatInfo.Default.Format(null, this, null);
    }
}
