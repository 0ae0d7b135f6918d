using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a citation.</summary>
    public class CitationData
    {
        public CitationData() { }

        /// <summary>A copy of a citation's data; MasterSourceID is 0 without a master source.</summary>
        public CitationData(ICitation citation)
        {
            if (citation == null) throw new ArgumentNullException(nameof(citation));
            PID = citation.PID;
            CitationText = citation.CitationText;
            Location = citation.Location;
            Url = citation.Url;
            MasterSourceID = citation.Master == null ? 0 : (int)citation.Master.ID;
        }

        public SourceID PID { get; set; }
        /// <summary>Record id of the master source; 0 or less for none.</summary>
        public int MasterSourceID { get; set; }
        public string CitationText { get; set; }
        public string Location { get; set; }
        public string Url { get; set; }
    }
}
