using System;

namespace FTM.Shared
{
    /// <summary>The submitter of a tree (kept in the user settings, written to exports).</summary>
    [Serializable]
    public class SubmitterInfo
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
